/*
 * Animator parameter and state names shared by the animation code, plus the idle variant count;
 * each string must equal the controller's name exactly.
 */
namespace Assets.Scripts.Entity
{
    public class AnimationConsts
    {
        public const string TriggerDrag = "Drag";
        public const string TriggerDrop = "Drop";
        public const string TriggerSleep = "Sleep";
        public const string TriggerSad = "Sad";
        public const string TriggerWakeUp = "WakeUp";
        public const string ParametreDream = "Dream";
        public const string TriggerHappy = "Happy";
        public const string DennyTrigger = "Denny";
        public const string TapTrigger = "Tap";

        public const string IdleValueName = "RandomIdle";
        public const string StartDragValueName = "StartDragValue";
        public const string IdleState = "Idle";
        public const string DefaultState = "DefaultState";
        /// <summary>
        /// Exclusive upper bound for the random idle index, so picks are 0, 1 or 2.
        /// </summary>
        public const int IdleMaxCount = 3;
    }
}

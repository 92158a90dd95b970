/*
 * Plays or stops all assigned rain particle systems together.
 */
namespace DRARITEC.Effects
{
    using DRARITEC.Generic.Monads;
    using UnityEngine;

    public class RainEffect : BaseEffect
    {
        [SerializeField]
        private ParticleSystem[] _rains;

        /// <summary>
        /// Routes the bool overload to the parameterless play or stop.
        /// </summary>
        public override void PlayEffect(bool play)
        {
            if (play)
                PlayEffect();
            else StopEffect();
        }
        
        public override void PlayEffect()
        {
            _rains.ForEach(rain => rain.Play());
            // Playing also activates the object; stopping leaves it active, so particles already
            // emitted finish on their own.
            gameObject.SetActive(true);
        }
        
        public override void StopEffect()
        {
            _rains.ForEach(rain => rain.Stop());
        }
    }
}

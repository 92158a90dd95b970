/*
 * String keys for tutorial steps; CompleteTutorial passes StepComplete to
 * PlayerProgress.CompleteTutorialStep and then saves progress.
 */
namespace DRARITEC.Cubes.UI
{
    public class TutorialConsts
    {
        public const string StepPrepareDrag = "StepPrepareDrag";
        public const string StepDrag = "StepDrag";
        public const string StepPrepareDelete = "PrepareDelete";
        public const string StepDelete = "StepDelete";
        public const string StepExpansion = "StepExpansion";
        public const string StepComplete = "StepComplete";
    }
}

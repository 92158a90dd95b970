/*
 * Maps each TutorialStepType to its step class and resolves that class from the UnityDI container,
 * so the returned step has its [Dependency] members set; WaitForCellsFilledStep, for one, reads
 * its GroundBorderManager in Setup. TutorialController.InitSteps calls this once per template.
 */
using System;
using UnityDI;

namespace DRARITEC.Cubes.UI
{
    public static class TutorialStepsFactory
    {
        /// <summary>
        /// A new step type needs its own case here; class names do not always match the enum, e.g.
        /// ScaleCamera resolves StepTutorialCameraScale and DeleteObject resolves
        /// DeleteObjectTutorialStep.
        /// </summary>
        public static ITutorialStep GetTutorialStep(TutorialStepType type, Container container)
        {
            switch (type)
            {
                case TutorialStepType.Wait:
                    return container.Resolve<WaitStep>();
                case TutorialStepType.Pull:
                    return container.Resolve<PullStep>();
                case TutorialStepType.BlockPanel:
                    return container.Resolve<BlockPanelStep>();
                case TutorialStepType.ShowBuble:
                    return container.Resolve<ShowBubleStep>();
                case TutorialStepType.ShowRecipeWindow:
                    return container.Resolve<ShowRecipeWindowStep>();
                case TutorialStepType.WaitForClick:
                    return container.Resolve<WaitForClickStep>();
                case TutorialStepType.TutorialMarkerControl:
                    return container.Resolve<TutorialMarkerControlStep>();
                case TutorialStepType.UnlockElements:
                    return container.Resolve<UnlockElementsStep>();
                case TutorialStepType.MarkerSwipe:
                    return container.Resolve<MarkerSwipeStep>();
                case TutorialStepType.ScrollToPanel:
                    return container.Resolve<ScrollToPanelStep>();
                case TutorialStepType.WaitForCellsFilled:
                    return container.Resolve<WaitForCellsFilledStep>();
                case TutorialStepType.CameraMove:
                    return container.Resolve<CameraMoveStep>();
                case TutorialStepType.AllowTutorialExtention:
                    return container.Resolve<AllowTutorialExtentionStep>();
                case TutorialStepType.EnableCameraMove:
                    return container.Resolve<EnableCameraMoveStep>();
                case TutorialStepType.WaitForDrag:
                    return container.Resolve<WaitForDragStep>();
                case TutorialStepType.DeleteObject:
                    return container.Resolve<DeleteObjectTutorialStep>();
                case TutorialStepType.SetTerrain:
                    return container.Resolve<SetTerrainStep>();
                case TutorialStepType.ScaleCamera:
                    return container.Resolve<StepTutorialCameraScale>();
                case TutorialStepType.RotateCamera:
                    return container.Resolve<StepTutorialCameraRotate>();
                case TutorialStepType.ClickJoystick:
                    return container.Resolve<StepTutorialClickJoystick>();
                // An unmapped type throws ArgumentOutOfRangeException; InitSteps is outside
                // StartNextStep's try block, so the exception leaves the controller's Start after
                // input has already been locked and before any step starts.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}

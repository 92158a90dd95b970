/*
 * Finds the camera joystick, unblocks it, turns camera rotation and scaling off and shows a click
 * hint on it. The first joystick click unsubscribes, re-blocks the joystick, closes the hint and
 * completes the step.
 */
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
	public class StepTutorialClickJoystick : TutorialStepBase {
		private CameraControlJoystick _joystick;
		private TutorialWindow _tutorialWindow;

		public override void Start() {
			base.Start();
			
			_joystick = Object.FindObjectOfType<CameraControlJoystick>();
			_joystick.OnClick += OnClickJoystick;
			_joystick.IsBlocked = false;

			CameraGroup.EnableCameraRotatingScaling(false);

			_tutorialWindow = GetTutorialWindow();
			_tutorialWindow.SetAnimationTargetClick(_joystick.transform.position, false);
		}

		private void OnClickJoystick() {
			_joystick.OnClick -= OnClickJoystick;
			_joystick.IsBlocked = true;
			_tutorialWindow.CompleteTarget();
			_tutorialWindow.Close();
			Complete();
		}
	}
}

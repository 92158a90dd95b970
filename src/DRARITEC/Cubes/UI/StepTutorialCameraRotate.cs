/*
 * Teaches camera rotation either by two-finger swipes or with the on-screen joystick, chosen by
 * template flags in Setup. Start allows rotation only, records the starting Y rotation and opens
 * the hint pointers. Update completes the step once no drag is in progress and the rotation has
 * moved past the start in the requested direction. Complete closes the pointers, turns camera
 * control off and re-blocks the joystick in joystick mode.
 */
using DRARITEC.Cubes.InputControl;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
	public class StepTutorialCameraRotate : TutorialStepBase {
		[Dependency]
		public InputController InputController { get; set; }
		public CameraControlJoystick Joystick
		{
			get
			{
				// Searches the scene only while no joystick is cached, then reuses the one it
				// found.
				return _joystick ?? (_joystick =  Object.FindObjectOfType<CameraControlJoystick>());
			}
		}

		private bool _rotateWithTouches;
		private bool _rotateClockWise;
		private bool _completed;
	    private TutorialWindow[] _pointers;
	    private CameraControlJoystick _joystick;
		private float _startVal;

		public override void Setup(string stepId, TutorialStepTemplate data) {
			base.Setup(stepId, data);
			_rotateWithTouches = data.CameraScaleWithTouches;
			_rotateClockWise = data.CameraPositiveMove;
		}

		public override void Start() {
			base.Start();
			
			CameraGroup.EnableCameraRotating(true);
			CameraGroup.EnableCameraScaling(false);
			
			_startVal = CameraGroup.CameraRotationY;

			if (_rotateWithTouches) {
				ShowRotateWithTouches();
			}
			else {
				RotateWithJoystick();
			}
		}
		

		private void ShowRotateWithTouches() {
			// These are integer quarter points: on a 1920x1080 screen they are X 480 and 1440 and
			// Y 270 and 810. The left pointer is mirrored by RevertX, and in clockwise mode it
			// swipes down while the right one swipes up.
			var leftQuartaleX = Screen.width / 4;
			var rightQuartaleX = Screen.width * 3 / 4;
			var bottomQuartaleY = Screen.height / 4;
			var topQuartaleY = Screen.height * 3 / 4;

			var tutorialWindow1 = GetTutorialWindow();
			tutorialWindow1.RevertX();

			var tutorialWindow2 = GetTutorialWindow();

			Vector2 topLeft = new Vector2(leftQuartaleX, topQuartaleY);
			Vector2 bottomLeft = new Vector2(leftQuartaleX, bottomQuartaleY);
			Vector2 topRight = new Vector2(rightQuartaleX, topQuartaleY);
			Vector2 bottomRight = new Vector2(rightQuartaleX, bottomQuartaleY);

			if (_rotateClockWise) {
				tutorialWindow1.SetAnimationTargetSwipe(topLeft, bottomLeft);
				tutorialWindow2.SetAnimationTargetSwipe(bottomRight, topRight);
			}
			else {
				tutorialWindow1.SetAnimationTargetSwipe(bottomLeft, topLeft);
				tutorialWindow2.SetAnimationTargetSwipe(topRight, bottomRight);
			}

			_pointers = new[] { tutorialWindow1, tutorialWindow2 };
		}

		private void RotateWithJoystick() {
			Joystick.IsBlocked = false;
			var tutorialWindow1 = GetTutorialWindow();
			var rect = Joystick.GetComponent<RectTransform>();
			var corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so these are
			// the midpoints of the left and right edges, and touchPoint is the centre.
			var left = (corners[0] + corners[1]) / 2f;
			var right = (corners[2] + corners[3]) / 2f;

			var touchPoint = (corners[0] + corners[2]) / 2f;

			tutorialWindow1.SetAnimationTargetSwipe(touchPoint, _rotateClockWise ? left : right);

			_pointers = new[] { tutorialWindow1 };
		}

		public override void Update() {
			base.Update();
			
			if(_completed )
				return;
			
			// Checking only after the drag ends keeps a gesture in progress from completing the
			// step.
			if (InputController.State == InputStates.CameraControlling || Joystick.IsInDrag) {
				return;
			}

			// Clockwise mode passes once the Y rotation falls below its start value; the other
			// mode passes once it rises above it.
			if (_rotateClockWise ? CameraGroup.CameraRotationY < _startVal : CameraGroup.CameraRotationY > _startVal) {
				Complete();
				_completed = true;
			}
		}

		public override void Complete() {
			foreach (var tutorialWindow in _pointers) {
				tutorialWindow.CompleteTarget();
				tutorialWindow.Close();
			}
			CameraGroup.EnableCameraRotatingScaling(false);
			
			if (_rotateWithTouches == false) {
				Joystick.IsBlocked = true;
				Joystick.ResetKnob();
			}
			
			base.Complete();
		}
	}
}

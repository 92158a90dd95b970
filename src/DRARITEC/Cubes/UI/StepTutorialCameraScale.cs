/*
 * Teaches camera zoom either by pinch swipes or with the joystick, chosen by template flags in
 * Setup. Start allows scaling only, records the starting camera height and shows the hint
 * pointers. Update completes the step once no drag is running and the height has moved past the
 * start in the requested direction. Complete closes the pointers, turns camera control off and
 * re-blocks the joystick in joystick mode.
 */
using DRARITEC.Cubes.InputControl;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
	public class StepTutorialCameraScale : TutorialStepBase
	{
		[Dependency]
		public InputController InputController { get; set; }

		public CameraControlJoystick Joystick
		{
			get
			{
				return _joystick ?? (_joystick = Object.FindObjectOfType<CameraControlJoystick>());
			}
		}

		private bool _scaleWithTouches;
		private bool _scaleDown;
		private bool _completed;
		private TutorialWindow[] _pointers;
		private CameraControlJoystick _joystick;
		private float _startVal;

		public override void Setup(string stepId, TutorialStepTemplate data)
		{
			base.Setup(stepId, data);
			_scaleWithTouches = data.CameraScaleWithTouches;
			_scaleDown = data.CameraPositiveMove;
		}

		public override void Start() {
			base.Start();
			CameraGroup.EnableCameraScaling(true);
			CameraGroup.EnableCameraRotating(false);
			
			// Progress is measured on camera height.
			_startVal = CameraGroup.CameraPositionY; 
			

			if (_scaleWithTouches) {
				ShowScaleWithTouches();
			}
			else {
				ShowScaleWithJoystick();
			}
		}

		private void ShowScaleWithTouches() {
			_pointers = new []{GetTutorialWindow(), GetTutorialWindow()};

			var middleY = Screen.height / 2;
			var width = Screen.width;

			// On a 1920-wide screen the points sit at X 720, 240, 1200 and 1680 on the middle row.
			// With _scaleDown both pointers move outward from the centre; otherwise they move
			// inward.
			var point1 = new Vector2(width * 3 / 8, middleY);
			var point2 = new Vector2(width * 1 / 8, middleY);
			var point3 = new Vector2(width * 5 / 8, middleY);
			var point4 = new Vector2(width * 7 / 8, middleY);

			_pointers[0].RevertX();

			if (_scaleDown) {
				_pointers[0].SetAnimationTargetSwipe(point1, point2);
				_pointers[1].SetAnimationTargetSwipe(point3, point4);
			}
			else {
				_pointers[0].SetAnimationTargetSwipe(point2, point1);
				_pointers[1].SetAnimationTargetSwipe(point4, point3);
			}
		}

		private void ShowScaleWithJoystick()
		{
			Joystick.IsBlocked = false;
			var tutorialWindow = GetTutorialWindow();
			
			var rect = Joystick.GetComponent<RectTransform>();
			var corners = new Vector3[4];
			rect.GetWorldCorners(corners);
			
			// These are the midpoints of the top and bottom edges, given the bottom-left,
			// top-left, top-right, bottom-right corner order.
			var up = (corners[2] + corners[1]) / 2f;
			var down = (corners[0] + corners[3]) / 2f;

			var touchPoint = (corners[0] + corners[2]) / 2f;

			tutorialWindow.SetAnimationTargetSwipe(touchPoint, _scaleDown ? down : up);
			
			_pointers = new[] { tutorialWindow };
		}

		public override void Update()
		{
			base.Update();
			if(_completed )
				return;
			
			if (InputController.State == InputStates.CameraControlling || Joystick.IsInDrag)
			{
				return;
			}

			// _scaleDown passes once the camera is lower than at the start; the other mode passes
			// once it is higher.
			if (_scaleDown ? CameraGroup.CameraPositionY < _startVal : CameraGroup.CameraPositionY > _startVal)
			{
				Complete();
				_completed = true;
			}
		}

		public override void Complete()
		{
			foreach (var tutorialWindow in _pointers)
			{
				tutorialWindow.CompleteTarget();
				tutorialWindow.Close();
			}
			CameraGroup.EnableCameraRotatingScaling(false);
			if (_scaleWithTouches == false)
			{
				Joystick.IsBlocked = true;
				Joystick.ResetKnob();
			}
			
			base.Complete();
		}
	}
}

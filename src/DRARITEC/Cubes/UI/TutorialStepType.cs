/*
 * Kinds of tutorial step a template can name, covering waits, pulls, UI locking, bubbles, camera
 * control, terrain setting and object deletion.
 */
namespace DRARITEC.Cubes.UI
{
	public enum TutorialStepType
	{
		Wait,
		Pull,
		BlockPanel,
		ShowBuble,
		ShowRecipeWindow,
		WaitForClick,
		TutorialMarkerControl,
		UnlockElements,
		MarkerSwipe,
		ScrollToPanel,
		WaitForCellsFilled,
		CameraMove,
		AllowTutorialExtention,
		EnableCameraMove,
		WaitForDrag,
		DeleteObject,
		SetTerrain,
		ScaleCamera,
		RotateCamera,
		ClickJoystick
	}
}

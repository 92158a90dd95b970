/*
 * Opens the "ReceiptWindow" window and fills it with the two ingredient ids and the result id read
 * in Setup. The step completes at once, without waiting for the window to close.
 */
namespace DRARITEC.Cubes.UI
{
	public class ShowRecipeWindowStep : TutorialStepBase
	{
		private string _firstObjectId;
		private string _secondObjectId;
		private string _recipetResultId;

		public override void Setup(string stepId, TutorialStepTemplate data)
		{
			base.Setup(stepId, data);

			_firstObjectId = data.FirstObjectId;
			_secondObjectId = data.SecontObjectId;
			_recipetResultId = data.ResultObjectId;
		}

		public override void Start()
		{
			var window = (RecipeWindow) UIController.OpenWindow("ReceiptWindow");
			window.Init(_firstObjectId, _secondObjectId, _recipetResultId);
			
			Complete();
		}

	}
}

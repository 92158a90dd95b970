/*
 * Registers a single-cube tutorial dream whose callback calls Complete, then calls Complete itself
 * straight away.
 */
using DRARITEC.Cubes.UI.Dreams;

namespace DRARITEC.Cubes.UI
{
	public class ShowBubleStep : TutorialStepBase
	{
		public override void Start()
		{
			DreamsController.AddTutorialDreamForSingleCube(() => Complete());
			Complete();
		}

		public override void Setup(string stepId, TutorialStepTemplate data)
		{
			base.Setup(stepId, data);
		}
	}
}

/*
 * Scrolls the panels to the element type read from the template in Setup, then completes at once
 * in Start.
 */
using DRARITEC.UI.Panel;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
	//Screen scroll panel to element type
	public class ScrollToPanelStep : TutorialStepBase
	{
		private ElementTypes _newPanel;
		
		public override void Start()
		{
			base.Start();
			PanelsController.ScrollToType(_newPanel);
			Complete();
		}

		public override void Setup(string stepId, TutorialStepTemplate data)
		{
			base.Setup(stepId, data);

			_newPanel = data.PanelType;
		}
	}
}

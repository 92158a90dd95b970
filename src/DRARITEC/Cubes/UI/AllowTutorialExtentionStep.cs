/*
 * A tutorial step that, when its template allows it, sets the tutorial extension-step flag and
 * shows the ground border extension marker, then completes at once. The flag stays set after
 * completion until Dispose clears it.
 */
using DRARITEC.Cubes.Game;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class AllowTutorialExtentionStep : TutorialStepBase
    {
        [UnityDI.Dependency] public  GroundBorderManager GroundBorderManager { get; private set; }
        private bool _allow;

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _allow = data.AllowTutorialExtention;
        }

        public override void Dispose()
        {
            TutorialController.IsTutorialExtentionStep = false; 
        }

        public override void Start()
        {
            base.Start();
            TutorialController.IsTutorialExtentionStep = _allow;
            if (_allow)
            {
                GroundBorderManager.ShowExtensionMarker();
            }
            Complete();
        }
    }
}

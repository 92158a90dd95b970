/*
 * Tutorial step that sets the tutorial's marker timer and delete flags from its template and waits
 * for a MarkerController to appear in the scene. It then resets or starts that marker's timer and
 * completes. Dispose clears both flags.
 */
using DRARITEC.Cubes.Marker;
using DRARITEC.UI.Panel;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class TutorialMarkerControlStep : TutorialStepBase
    {
        private bool _enableTimer;
        private bool _enableDelete;
        private MarkerController _marker;

        public override void Start()
        {
            TutorialController.TutorialMarkerTimerControl = _enableTimer;
            TutorialController.TutorialMarkerDeleteControl = _enableDelete;
        }

        public override void Complete()
        {
            if (_enableTimer)
            {
                _marker.ResetTimer();
            }
            else
            {
                _marker.StartTimer();
                
            }
         
            base.Complete();
        }

        public override void Dispose()
        {
            TutorialController.TutorialMarkerTimerControl = false;
            TutorialController.TutorialMarkerDeleteControl = false;
        }

        public override void Update()
        {
            base.Update();
            
            // The search repeats every frame until a marker is found. Completion comes on the next
            // Update, one frame later, and clearing the field afterwards restarts the search if
            // the step keeps updating.
            if (_marker == null)
            {
                _marker = GameObject.FindObjectOfType<MarkerController>();
            }
            else
            {
                Complete();
                _marker = null;
            }
        }

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _enableTimer = data.MarkerControlBlock;
            _enableDelete = data.MarkerEnableDelete;
        }
    }
}

/*
 * A tutorial step that moves the camera to the template's point and finishes only when the camera
 * group invokes the Complete callback passed along with the move.
 */
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class CameraMoveStep : TutorialStepBase
    {
        private Vector3 _movePoint;
        
        public override void Start()
        {
            base.Start();
            
            CameraGroup.CameraMoveToPoint(_movePoint, Complete);
        }

        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _movePoint = data.CameraMovePoint;
        }
    }
}

/*
 * A tutorial step that sets whether the player may move the camera, as its template says, and
 * completes at once. The setting lasts until Dispose re-enables camera movement unconditionally.
 */
using UnityEngine.Events;

namespace DRARITEC.Cubes.UI
{
    public class EnableCameraMoveStep : TutorialStepBase
    {
        private bool _enable;
        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _enable = data.EnableCameraMove;
        }

        public override void Dispose()
        {
            CameraGroup.EnableCameraMoving(true);
        }

        public override void Start()
        {
            base.Start();
            CameraGroup.EnableCameraMoving(_enable);
            Complete();
        }
    }
}

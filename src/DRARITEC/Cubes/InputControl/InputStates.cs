/*
 * Input controller states: idle, UI, aiming, dragging phases, camera control and blocked.
 */
namespace DRARITEC.Cubes.InputControl
{
    public enum InputStates
    {
        Idle,
        Ui,
        AimingBdo,
        AimingClickHandler,
        DraggingObjects,
        DraggingObjectsTimer,
        DraggingEnded,
        CameraControlling,
        Blocked
    }
}

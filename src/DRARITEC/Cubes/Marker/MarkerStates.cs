/*
 * The marker is in one of two states, idle or moving.
 */
namespace DRARITEC.Cubes.Marker
{
    public enum MarkerStates
    {
        Idle,
        Moving,
    }
}

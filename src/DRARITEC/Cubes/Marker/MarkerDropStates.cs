/*
 * Outcomes of dropping a marker: place, craft, delete, or a failed craft.
 */
namespace DRARITEC.Cubes.Marker
{
    public enum MarkerDropStates
    {
        Drop,
        Craft,
        Delete,
        DeleteOutsideBorders,
        UnsuccessfulCraft
    }
}

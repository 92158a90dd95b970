/*
 * Dream entry kinds: unknown cube or object, known object, locked cube.
 */
namespace DRARITEC.Cubes.UI.Dreams
{
    public enum DreamTypes
    {
        UnknownCube,
        UnknownObject,
        KnownObject,
        LockedCube
    }
}

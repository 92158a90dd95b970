/*
 * Names five temper values, Brave through Cheerful, for object configuration.
 */
namespace DRARITEC.Cubes.Config
{
    public enum Tempers
    {
        Brave,
        Clever,
        Coward,
        Quiet,
        Cheerful
    }
}

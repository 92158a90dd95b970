/*
 * Single-method contract for objects that react to a click.
 */
namespace DRARITEC.Cubes.InputControl
{
    public interface IClickHandler
    {
        void Click();
    }
}

/*
 * Covariant provider producing a reference-type T from a Container.
 */
namespace UnityDI.Providers
{
    public interface IObjectProvider<out T> where T : class
    {
        T GetObject(Container container);
    }
}

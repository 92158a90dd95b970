/*
 * Internal non-generic provider returning an object from a given Container.
 */
namespace UnityDI
{
    internal interface IProviderWrapper
    {
        object GetObject(Container container);
    }
}

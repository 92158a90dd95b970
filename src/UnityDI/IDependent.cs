/*
 * Hook called on an object after its dependencies are injected.
 */
namespace UnityDI
{
    public interface IDependent
    {
        void OnInjected();
    }
}

/*
 * Contract with a single parameterless Initialize call.
 */
namespace UnityDI
{
    public interface IInitializable
    {
        void Initialize();
    }
}

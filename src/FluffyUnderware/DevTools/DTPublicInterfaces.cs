/*
 * Contracts for merging singletons, pool push and pop hooks, and group parsing paths.
 */
namespace FluffyUnderware.DevTools
{
    public interface IDTSingleton
    {
        void MergeDoubleLoaded(IDTSingleton newInstance);
    }

    public interface IPoolable
    {
        void OnBeforePush();
        void OnAfterPop();
    }

    public interface IDTGroupParsingAttribute
    {
        string Path { get; }
    }
}

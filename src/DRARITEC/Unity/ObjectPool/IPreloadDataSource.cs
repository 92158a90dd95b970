/*
 * Synchronous pool preloading contract, and a source listing PoolPreloadData entries.
 */
using System.Collections;
using System.Collections.Generic;


namespace DRARITEC.Unity.ObjectPool
{
    public interface IPoolPreloader
    {
        void Preload();
    }

    public interface IPreloadDataSource
    {
        IEnumerable<PoolPreloadData> PoolPreloadData { get; }
    }
}

/*
 * Pool preloading exposed as an IEnumerator so a caller can step through it.
 */
using System.Collections;


namespace DRARITEC.Unity.ObjectPool
{
    public interface IAsyncPoolPreloader
    {
        IEnumerator Preload();
    }
}

/*
 * Object pool keyed by an original prefab: Pop hands out a PoolObject for an original, Push
 * returns a GameObject or PoolObject, PreloadStacks fills stacks ahead of time, and Clear empties
 * the pool, optionally destroying heap objects. IsObjectRegistered tells whether an original is
 * known to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace DRARITEC.Unity.ObjectPool
{
    public interface IPoolManager
    {
        PoolObject Pop(GameObject original, Vector3 localPosition, Transform parent = null, bool activate = true);

        PoolObject Pop(GameObject original);

        PoolObject Pop(GameObject original, bool activate);

        /// <summary>
        /// Массовое заполнение пула объектов.
        /// </summary>
        /// <param name="preloadData">Данные о необходимых стэков.</param>
        void PreloadStacks(IEnumerable<PoolPreloadData> preloadData, bool moveToHeap = true,
            bool addDontDestroyOnLoad = false, bool moveToScrapyardLocation = false);

        /// <summary>
        /// Takes the same optional flags as PreloadStacks but returns an IEnumerator, so preloading
        /// can be stepped through.
        /// </summary>
        IEnumerator PreloadStacksAsync(IEnumerable<PoolPreloadData> preloadData, bool moveToHeap = true,
            bool addDontDestroyOnLoad = false, bool moveToScrapyardLocation = false);

        void Push(GameObject gameObject, bool moveToHeap = true, bool moveToScrapyardLocation = false);

        void Push(PoolObject poolObject, bool moveToHeap = true, bool moveToScrapyardLocation = false);

        void Clear(bool destroyObjectsInHeap = false);

        bool IsObjectRegistered(GameObject original);
    }
}

/*
 * How many copies of an original the pool creates ahead of time.
 */
using System;
using UnityEngine;


namespace DRARITEC.Unity.ObjectPool
{
    [Serializable]
    public class PoolPreloadData
    {
        public GameObject Original;
        public int Count;
    }
}

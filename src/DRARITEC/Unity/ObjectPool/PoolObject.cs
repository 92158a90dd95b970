/*
 * Component on an object handed out by the pool.
 */
using UnityEngine;


namespace DRARITEC.Unity.ObjectPool
{
    public class PoolObject : MonoBehaviour
    {
    }
}

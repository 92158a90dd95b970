/*
 * Looks up a GameObject from a string path for the DI layer.
 */
using UnityEngine;

namespace UnityDI.Finders
{
    public interface IGameObjectFinder
    {
        GameObject Find(string path);
    }
}

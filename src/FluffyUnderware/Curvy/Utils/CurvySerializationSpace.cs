using UnityEngine;
using FluffyUnderware.DevTools.Extensions;

namespace FluffyUnderware.Curvy.Utils
{
    public enum CurvySerializationSpace
    {
        World,
        Self,
        WorldSpline
    }
}

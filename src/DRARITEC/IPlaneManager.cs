/*
 * Exposes detected and active AR planes, plane activation and deactivation, a selection event, and
 * a focus-square pose given through out parameters with a bool result.
 */
using System;
using Assets.Scripts.Ar;
using UnityEngine;

namespace DRARITEC
{

    public interface IPlaneManager
    {
        DetectedPlane DetectedPlane { get; }

        ARPlane ActivePlane { get; }

        event Action<ARPlane> ActivePlaneSelected;

        void UpdateFocus();

        ARPlane ActivatePlane();

        void DeactivatePlane();

        bool GetFocusSquarePlace(out Vector3 pos, out Quaternion rot);
    }
}

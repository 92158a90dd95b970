/*
 * Movement behaviour hooks: a start call receiving the start position, and a matching end call.
 */
using System;
using DRARITEC.Cubes.Environment.Effects;
using UnityEngine;
using UniRx;

namespace DRARITEC.Cubes.Environment.Effects
{
    public interface IMovementBevavior
    {
        void OnStartMovement(Vector3 startPosition);
        void OnEndMovement();
    }
}

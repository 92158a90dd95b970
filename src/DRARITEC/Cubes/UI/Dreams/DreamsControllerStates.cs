/*
 * States of the dreams controller: idle, or showing the dream maps, the dream panel or the dream
 * corner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Generic.Config;
using DRARITEC.Unity;
using DRARITEC.MoveObject;
using UniRx;
using UnityEngine.Video;

namespace DRARITEC.Cubes.UI.Dreams
{
    public enum DreamsControllerStates
    {
        Idle,
        DreamMaps,
        DreamPanel,
        DreamCorner
    }
}

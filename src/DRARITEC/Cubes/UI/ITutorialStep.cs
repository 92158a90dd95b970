/*
 * Contract for one tutorial step: Setup receives its step id and TutorialStepTemplate data, while
 * Start, Update, Complete and Dispose are the lifecycle calls a step driver makes on it.
 */
using System;
using DRARITEC.Generic.Config;
using UnityEngine;
using UnityEngine.UI;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.Marker;
using Object = UnityEngine.Object;
using UniRx;
using DRARITEC.MoveObject;
using DRARITEC.Unity;
using DRARITEC.Generic.Routines;

namespace DRARITEC.Cubes.UI
{
    public interface ITutorialStep
    {
        void Update();

        void Start();

        void Complete();

        void Dispose();

        void Setup(string stepId, TutorialStepTemplate data);
    }
}

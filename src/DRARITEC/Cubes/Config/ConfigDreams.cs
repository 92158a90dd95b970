/*
 * Dream limits, timer durations and the repeat-craft count kept in an asset, plus the order of
 * dream types, which starts as UnknownCube, UnknownObject, KnownObject, LockedCube.
 */
using System.Collections.Generic;
using DRARITEC.Cubes;
using DRARITEC.Cubes.UI.Dreams;
using UnityEngine;

namespace DRARITEC.Cubes.Config
{
    public class ConfigDreams : ScriptableObject
    {
        public int MaxDreamsAtCubesCount = 3;
        public float DurationTimerCraft = 60f;
        public float DurationTimerActions = 60f;
        public float DurationDreams = 300f;
        public int CountSameCraft = 3;
        //Приоритеты сортировки по типу грезы
        public List<DreamTypes> DreamTypesPriorities = new List<DreamTypes>
        {
            DreamTypes.UnknownCube,
            DreamTypes.UnknownObject,
            DreamTypes.KnownObject,
            DreamTypes.LockedCube
        };
    }
}

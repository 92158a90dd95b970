/*
 * Per-element settings edited in the inspector: prefab, icons, search tag, footprint, temper,
 * surface, scene count, allowed surfaces, scaling and sounds. A new entry allows five on the scene
 * and three surface types.
 */
using DRARITEC.Audio;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Marker;
using UnityEngine;

using System;
using System.Collections.Generic;
using DRARITEC.Cubes.Config;

namespace DRARITEC.UI.Panel
{
    [Serializable]
    public class DragElementData
    {
        [Header("Имя префаба")]
        public string PrefabName;

        [Header("Стандартная иконка")]
        public Sprite Icon;

        [Header("Заблокированная иконка")]
        public Sprite LockIcon;

        [Header("Иконка при превышении лимита")]
        public Sprite UnCountIcon;

        [Header("Тег для поиска")]
        public string Tag = string.Empty;

        [Header("Сколько клеток объект занимает на поле")]
        public MarkerTargetSize TargetSize;

        public Tempers Temper;
        public SurfaceType SurfaceType;

        [Header("Количество на сцене")]
        public int Count = 5;

        [Header("На какие поверхности можно поставить")]
        public List<SurfaceType> SurfaceTypes = new List<SurfaceType>
        {
            SurfaceType.Forest,
            SurfaceType.North,
            SurfaceType.Sand
        };

        [Header("Как уменьшается при захвате тарелкой")]
        public Vector3 UfoScale = Vector3.one;

        [Header("Диапазон масштаба на земле")]
        public Vector2 GroundScaleRange = Vector2.one;

        [Header("Настройки привязанных звуков")]
        public List<SoundSetting> SoundSettings = new List<SoundSetting>();

        /// <summary>
        /// MemberwiseClone is shallow. Value fields and vectors are copied, but the original and
        /// the copy share the SurfaceTypes and SoundSettings lists and the sprites, so editing the
        /// copy's list changes both.
        /// </summary>
        public DragElementData Copy()
        {
            return (DragElementData)MemberwiseClone();
        }
    }
}

/*
 * Game tuning values stored as a ScriptableObject asset: compile-time constants for text
 * separators, a counter refresh interval and a scroll step, plus inspector-editable fields for the
 * preset asset, the intro video name, category-scroll snapping and a marker position.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Settings : ScriptableObject
    {
        [Space(10f)]
        public const char LineSeperator = '\n';
        public const char FieldSeperator = ';';
        /// <summary>
        /// These four are consts, so unlike the fields below they are fixed at compile time and
        /// can't be edited per asset.
        /// </summary>
        public const float UpdateCounterTime = 0.5f;
        public const float ScrollDelta = 0.01f;
        
        [Space(10f)]
        [Header("Имя пресета")] 
        public TextAsset PresetName;
        
        [Header("Имя видеозаставки")] 
        public string VideoClip = "VIDEO_LOGO";
        
        [Header("Время докрутки иконки панели категорий")]
        public float ScrollTimeToMove = 0.5f;
        public float DurationNewCategoryOpen = 0.5f;
        [Header("Размер иконки категорий")] 
        public float ScrollIconHeight = 60f;
        [Header("Смещение иконки категорий")]
        public float ScrollIconBias = 50f;
        [Header("Минимальная скорость после которой нужно включать докручивание")]
        public float ScrollMinVelocity = 20f;
        [Header("Количество дубликатов списка категорий")]
        public int ScrollDublicateCount = 3;

        [Space(10f)]
        [Header("Цвет луча в случае возможности кравта объекта")]
        public Vector3 ExtentionMarkerPosition = new Vector3(-1, 0, 3);
    }
}

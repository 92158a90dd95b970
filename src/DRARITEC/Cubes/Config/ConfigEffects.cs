/*
 * Day and night sky and cloud colours, and the duration of the day-night change, which starts at
 * 3.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Config
{
    public class ConfigEffects : ScriptableObject
    {
        public Color ColorSkyDay;
        public Color ColorSkyNight;
        public Color ColorCloudsDay;
        public Color ColorCloudsNight;
        public float DayNightChangeDuration = 3f;
    }
}

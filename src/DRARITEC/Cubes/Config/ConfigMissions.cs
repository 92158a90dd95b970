/*
 * Missions with portal and preset durations kept in an asset. Each mission names a product config
 * and holds parts. Each part carries ids, the available object ids and a preset text asset that is
 * parsed when first needed.
 */
using System.Collections.Generic;
using DRARITEC.Save;
using UnityEngine;
using UnityEngine.Serialization;

namespace DRARITEC.Cubes.Config
{
    public class ConfigMissions : ScriptableObject
    {
        public float DurationBetweenPortalsGlobal;
        public float DurationBetweenPortals;
        public float DurationPortal;
        public float DurationPreset;

        public Sprite SpritePortal;

        public List<DataMission> Missions = new List<DataMission>();
    }

    [System.Serializable]
    public class DataMission
    {
        public string Name;
        public BaseConfigProduct ConfigProduct;
        public List<DataMissionPart> MissionParts = new List<DataMissionPart>();
    }

    [System.Serializable]
    public class DataMissionPart
    {
        public string Name;
        public string Id;
        public string TargetId;
        public TextAsset Preset;

        public List<string> AvailableObjectIds = new List<string>();

        private PresetContainer _presetContainer;

        /// <summary>
        /// Parsed from Preset.text on first read and then cached, so Preset must be assigned by
        /// then and later changes to it are not picked up.
        /// </summary>
        public PresetContainer PresetContainer
        {
            get { return _presetContainer ?? (_presetContainer = new PresetContainer(Preset.text)); }
        }
    }
}

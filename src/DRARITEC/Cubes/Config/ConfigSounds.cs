/*
 * Sets the sound for each game event, grouped under the numbered and UFO comments. Every field
 * starts as Sound.None, so an event whose sound is never set in the asset holds Sound.None.
 */
using DRARITEC.Audio;
using UnityEngine;

namespace DRARITEC.Cubes.Config
{
    public class ConfigSounds : ScriptableObject
    {
        //1
        public Sound ObjectFromPanelToMap = Sound.None;

        //2
        public Sound ObjectFromMapToUfo = Sound.None;
        /// <summary>
        /// Terrain taken by the UFO has its own sound, separate from other objects.
        /// </summary>
        public Sound TerrainFromMapToUfo = Sound.None;

        //3
        public Sound ObjectInDrag = Sound.None;

        //4
        public Sound OnDropObject = Sound.None;
        public Sound OnDropCube = Sound.None;
        public Sound DreamOpened = Sound.None;
        public Sound DreamOnClick = Sound.None;

        //5
        public Sound OnClickButton = Sound.None;
        public Sound OnClickBlocked = Sound.None;
        public Sound OnTap = Sound.None;
        public Sound OnCloseMenu = Sound.None;
        public Sound OnCategoryChange = Sound.None;

        //6
        public Sound OnCraftNew = Sound.None;
        /// <summary>
        /// New crafts, repeat crafts and failed crafts each have a separate sound.
        /// </summary>
        public Sound OnCraft = Sound.None;
        public Sound OnCraftFailed = Sound.None;
        public Sound OnScreenshot = Sound.None;

        //UFO
        public Sound UfoFlying = Sound.None;
        public Sound UfoOnAppear = Sound.None;
        public Sound UfoOnDisappear = Sound.None;
        public Sound UfoAbsorbObject = Sound.None;
        public Sound UfoEjectObject = Sound.None;
    }
}

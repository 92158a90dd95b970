/*
 * Read-only level container for a mission preset, built either from a list of drag-object states
 * and a border level or by overwriting its serialized fields from JSON. GetDragObjects returns a
 * new list, so callers can't add or remove entries in the stored one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Save
{
    public class PresetContainer : ILevelContainer
    {
        [SerializeField]
        private List<DragObjectStateSave> _dragObjects;

        [SerializeField]
        private int _groundBorderLevel;

        public PresetContainer(List<DragObjectStateSave> dragObjects, int borderLevel)
        {
            _dragObjects = dragObjects;
            _groundBorderLevel = borderLevel;
        }
        public PresetContainer(string jsonText)
        {
            JsonUtility.FromJsonOverwrite(jsonText, this);
        }

        public int GroundBorderLevel => _groundBorderLevel;

        public List<DragObjectStateSave> GetDragObjects()
        {
            return new List<DragObjectStateSave>(_dragObjects);
        }
    }
}

/*
 * Persists the player's own scene as a list of drag-object states, each a prefab id with its cell
 * indexes, plus the ground border level and an emptiness flag. It serves as PlayerProgress's
 * default level container, and each change is saved immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Cells;
using DRARITEC.MoveObject;
using UnityEngine;

namespace DRARITEC.Save
{
    public class ProgressScene : BaseProgressSubscription, ILevelContainer
    {
        [SerializeField]
        private List<DragObjectStateSave> _dragObjects = new List<DragObjectStateSave>();

        [SerializeField]
        private int _groundBorderLevel;

        [SerializeField]
        private bool _isEmpty = true;
        
        public ProgressScene(bool isSubscription) : base(isSubscription) {}

        protected override string KeyBase => "ProgressScene";

        protected override void ResetContent()
        {
            _dragObjects = new List<DragObjectStateSave>();
            _groundBorderLevel = 0;
            _isEmpty = true;
        }

        public int GroundBorderLevel
        {
            get => _groundBorderLevel;
            set
            {
                _groundBorderLevel = value;
                Save();
            }
        }

        public bool IsEmpty => _isEmpty;

        public void AddDragObject(BaseDragObject dragObject)
        {
            if (!dragObject.HasCells)
            {
                Debug.LogError($"Can't add dragObject without cells!");
                return;
            }
            
            _dragObjects.Add(new DragObjectStateSave(dragObject.Id, dragObject.Cells.Select(c => c.Index).ToArray()));
            _isEmpty = false;
            Save();
        }

        public void ResetProgressAndSetGround(string groundObjectId, int borderValue)
        {
            _dragObjects.Clear();
            // Fills a square grid of single-cell ground tiles at height 0: borderValue 3 gives 9
            // entries from (0,0,0) to (2,0,2), and zero or a negative value leaves the list empty.
            // The border level and emptiness flag are left as they were.
            for(int x = 0; x < borderValue; x++)
                for (int z = 0; z < borderValue; z++)
                {
                    _dragObjects.Add(new DragObjectStateSave(groundObjectId, new[] { new IntVector3(x, 0, z) }));
                }
            Save();
        }

        public void RemoveDragObject(BaseDragObject dragObject)
        {
            if (!dragObject.HasCells)
            {
                Debug.LogWarning($"Can't remove dragObject without cells!");
                return;
            }
            
            var indexes = dragObject.Cells.Select(c => c.Index).ToArray();
            // Matches by prefab id, same cell count and every saved index present in the object's
            // cells, so index order doesn't matter; every matching entry is removed.
            var removed = _dragObjects.RemoveAll(doss => doss.PrefabID == dragObject.Id
                                          && doss.Indexes.Length == indexes.Length 
                                          && doss.Indexes.All(i => indexes.Contains(i)));
            if (removed == 0)
            {
                Debug.LogWarning($"Can't find dragObject to remove it.");
                return;
            }
            Save();
        }

        public List<DragObjectStateSave> GetDragObjects()
        {
            return new List<DragObjectStateSave>(_dragObjects);
        }

        public override void SetSubscription()
        {
            // Saves the current state with the flag set, then reads it back through Load.
            _isSubscription = true;
            Save();
            Load();
        }
    }
}

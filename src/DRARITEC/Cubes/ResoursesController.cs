/*
 * Loads drag object and terrain prefabs from Resources by name and caches them. Each name is
 * loaded at most once per folder.
 */
using DRARITEC.Cubes.Cells;
using DRARITEC.MoveObject;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using System.Collections.Generic;


namespace DRARITEC.Cubes {
    /// <summary>
    /// Resource manager
    /// </summary>
    public class ResoursesController : UnityDI.SceneObjectBinding.SceneObject {
        /// <summary>
        /// Drag object and terrain caches are kept apart, so one name can map to a different prefab
        /// in each.
        /// </summary>
        private Dictionary<string, BaseDragObject> _drgPrefabs = new Dictionary<string, BaseDragObject>();
        private Dictionary<string, CellGridGranit> _terrainPrefabs = new Dictionary<string, CellGridGranit>();

        public BaseDragObject GetDragObjectPrefab(string prefabName) {
            if (_drgPrefabs.ContainsKey(prefabName)) {
                return _drgPrefabs[prefabName];
            }
            // Resources.Load returns null for a missing path, and that null is cached, so later
            // calls return null without trying again.
            BaseDragObject prefab = Resources.Load<BaseDragObject>(string.Format("DragObjects/{0}",  prefabName));
            _drgPrefabs.Add(prefabName, prefab);
            return _drgPrefabs[prefabName];
        }

        public CellGridGranit GetTerrainObjectPrefab(string prefabName) {
            if (_terrainPrefabs.ContainsKey(prefabName)) {
                return _terrainPrefabs[prefabName];
            }
            // Looks under TerrainCube instead of DragObjects, and the cache keeps this separate
            // from drag objects of the same name.
            CellGridGranit prefab = Resources.Load<CellGridGranit>(string.Format("TerrainCube/{0}",  prefabName));
			_terrainPrefabs.Add(prefabName, prefab);
            return _terrainPrefabs[prefabName];
        }
    }
}

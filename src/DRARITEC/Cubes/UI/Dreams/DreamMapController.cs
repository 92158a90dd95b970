/*
 * Spawns and tracks dream markers on cubes. Each marker is created at the cube, registered to face
 * the camera, bound to the cube and kept in a list. A marker goes away when it is clicked, when
 * its object starts dragging or is destroyed, or in bulk through DestroyDreamMaps. Only the drag
 * and destroy path raises OnAllDreamMapsDestroyed, and only once the list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Environment;
using DRARITEC.MoveObject;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.UI.Dreams
{
    public class DreamMapController : SceneObject
    {
        [Dependency]
        public Camera Camera { get; private set; }
        [Dependency] public FaceCameraController FaceCameraController { get; set; }
        [SerializeField] private DreamMap _prefabDreamMap;

        private readonly List<DreamMap> _dreamMaps = new List<DreamMap>();
        public event System.Action OnAllDreamMapsDestroyed = () => { };

        private float _rotationAngle;

        public bool HasDreams
        {
            get
            {
                return _dreamMaps.Any();
            }
        }

        private void Start()
        {
            BaseDragObject.OnStartDrag += OnDestroyEvent;
            BaseDragObject.OnDestroyDragObject += OnDestroyEvent;
        }

        private void OnDestroy()
        {
            BaseDragObject.OnStartDrag -= OnDestroyEvent;
            BaseDragObject.OnDestroyDragObject -= OnDestroyEvent;
        }
        
        public DreamMap AddDreamMapToCube(CubeEntity cube, Sprite sprite)
        {
            var newDreamMap = Instantiate(_prefabDreamMap, cube.transform.position, Quaternion.identity);
            FaceCameraController.AddObject(newDreamMap.transform);
            newDreamMap.Init(cube, sprite);
            // A click removes the marker from the list and then clears the cube's reference,
            // without raising OnAllDreamMapsDestroyed.
            newDreamMap.OnClick += () =>
            {
                DestroyDreamMap(newDreamMap);
                cube.RemoveDreamMap();
            };
            _dreamMaps.Add(newDreamMap);
            cube.AddDreamMap(newDreamMap.gameObject);
            return newDreamMap;
        }

        public void DestroyDreamMaps()
        {
            foreach (var map in _dreamMaps)
            {
                var baseDragObject = map.BaseDragObject;
                // Only cube-bound markers have a cube reference to clear; every marker is
                // destroyed either way.
                if (baseDragObject is CubeEntity)
                {
                    var cube = baseDragObject as CubeEntity;
                    cube.RemoveDreamMap();
                }
                Destroy(map.gameObject);
            }

            _dreamMaps.Clear();
        }

        private void OnDestroyEvent(BaseDragObject dragObject)
        {
            // Takes only the first marker bound to this object; events for objects without a
            // marker are ignored.
            var dreamMapToDestroy = _dreamMaps.FirstOrDefault(dm => dm.BaseDragObject == dragObject);

            if (dreamMapToDestroy == null)
                return;

            DestroyDreamMap(dreamMapToDestroy);

            if (!_dreamMaps.Any())
            {
                OnAllDreamMapsDestroyed();
            }
        }

        public void DestroyDreamMap(DreamMap dreamMap)
        {
            // Unity defers Destroy to the end of the frame, so the marker is still intact when it
            // is removed from the list.
            Destroy(dreamMap.gameObject);
            _dreamMaps.Remove(dreamMap);
        }
    }
}

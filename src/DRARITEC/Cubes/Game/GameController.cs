/*
 * Keeps the list of pieces on the board, creates new pieces from prefabs by id, and answers count
 * queries used to enforce per-element limits. Pieces join the list through OnCreateDragObject and
 * leave through OnRemoveDragObject, each raising its event. Creating an instance does not register
 * it.
 */
namespace DRARITEC.Cubes.Game
{
    using global::Cubes.prototype;
    using DRARITEC.Generic.Extensions;
    using DRARITEC.Helpers;
    using DRARITEC.MoveObject;
    using DRARITEC.Save;
    using DRARITEC.UI.Panel;
    using FluffyUnderware.DevTools.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public class GameController : SceneObject
    {
        [Dependency]
        public GameSettings GameSettings { get; set; }
        
        [Dependency]
        public PlayerProgress PlayerProgress { get; set; }
        
        [Dependency]
        public DragController DragController { get; set; }
        
        [Dependency]
        public ResoursesController ResoursesController { get; set; }
        
        [Dependency]
        public SceneController SceneController { get; set;}


        /// <summary>
        /// The public field and the DragObjects property expose the same list.
        /// </summary>
        public List<BaseDragObject> _dragObjects = new List<BaseDragObject>();
        public List<BaseDragObject> DragObjects => _dragObjects;

        public event Action<BaseDragObject> OnAddBaseDragObjectEvent = bdo => { };
        public event Action<BaseDragObject> OnRemoveDragObjectEvent = bdo => { };

        public override void Awake()
        {
            base.Awake();
            GameSettings.Init();
        }

        /// <summary>
        /// Picks one piece at random among those whose Data.PrefabName matches the id.
        /// </summary>
        public BaseDragObject GetDragObjectById(string id)
        {
            return DragObjects.Where(drag => drag.Data.PrefabName == id).RandomElement();
        }

        /// <summary>
        /// True once the count has reached the limit: with Count 3 and three matching pieces on the
        /// board, no more may be added.
        /// </summary>
        public bool UnCountDragElement(DragElementData date)
        {
            var drags = DragObjects.Where(drag => drag.Data.PrefabName == date.PrefabName).ToArray();
            Debug.Log("количество объектов данного типа в сцене"+ drags.Length);
            if (drags.Length >= date.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Strict comparison: with Count 3 this returns true only from four matches up, one more
        /// than UnCountDragElement allows.
        /// </summary>
        public bool UnCountDragElementOnDrop(DragElementData date)
        {
            var drags = DragObjects.Where(drag => drag.Data.PrefabName == date.PrefabName).ToArray();
            Debug.Log("количество объектов данного типа в сцене"+ drags.Length);
            if (drags.Length > date.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches on Id rather than on Data.PrefabName, unlike the two checks above.
        /// </summary>
        public int GetCountElementsOnScene(DragElementData data)
        {
            return DragObjects.Where(drag => drag.Id == data.PrefabName).ToArray().Length;
        }

        public void SetDragObjectCollidersEnabled(bool enabled)
        {
            DragObjects.ForEach(drg =>
            {
                if (drg != null)
                    drg.SetColliderEnabled(enabled);
            });
        }

        /// <summary>
        /// Destroys every non-terrain piece found by a scene search rather than from the list, and
        /// takes the non-terrain entries out of the list; the terrain stays registered.
        /// </summary>
        public void ClearAllDragElements()
        {
            var dragObjects = Object.FindObjectsOfType<BaseDragObject>();
            dragObjects = dragObjects.Where(bdo => bdo.ElementType != ElementTypes.Terrain).ToArray();
            dragObjects.ForEach(drag =>
            {
                Destroy(drag.gameObject);
            });
            _dragObjects.RemoveAll(bdo => bdo.ElementType != ElementTypes.Terrain);
        }
        
        public void OnRemoveDragObject(BaseDragObject dragObject)
        {
            _dragObjects.Remove(dragObject);
            OnRemoveDragObjectEvent(dragObject);
        }

        /// <summary>
        /// Duplicate registrations are ignored, so the add event fires once per piece.
        /// </summary>
        public void OnCreateDragObject(BaseDragObject dragObject)
        {
            if (_dragObjects.Contains(dragObject))
                return;

            _dragObjects.Add(dragObject);
            OnAddBaseDragObjectEvent(dragObject);
        }

        /// <summary>
        /// Only instantiates the prefab and tags it with the id and the prefab's name; callers
        /// register it separately. In AR it is placed at local 0.1 on each axis.
        /// </summary>
        public BaseDragObject CreateDragObject(string id)
        {
            var prefab = ResoursesController.GetDragObjectPrefab(id);
            var instance = Object.Instantiate(prefab);
            if (SceneController.IsAr)
                instance.transform.localPosition = new Vector3(0.1f, 0.1f, 0.1f);

            instance.SetId(id);
            instance.name = prefab.name;
            return instance;
        }

        /// <summary>
        /// Destroys every registered piece, terrain included.
        /// </summary>
        public void ClearAllGround()
        {
            foreach (var drag in DragObjects)
                Destroy(drag.gameObject);

            _dragObjects.Clear();
        }
    }
}

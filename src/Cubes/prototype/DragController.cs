/*
 * Runs the life of one carried piece. StartDrag spawns a marker holding the piece, Dragging moves
 * it between cells and StopDrag starts the marker's timer; the marker's callbacks then drop,
 * redeploy or delete the piece. _isStartComplete locks out input from the moment a stop or delete
 * animation begins until the marker reports completion and is destroyed. Dropped terrain is not
 * finished on the first drop: a fresh copy with the same id is loaded into the same marker so
 * placing continues. Effects are shrunk and destroyed after dropping rather than kept.
 */
namespace Cubes.prototype
{
    using DRARITEC;
    using DRARITEC.Audio;
    using DRARITEC.Cubes.Cells;
    using DRARITEC.Cubes.Config;
    using DRARITEC.Cubes.Game;
    using DRARITEC.Cubes.InputControl;
    using DRARITEC.Cubes.Marker;
    using DRARITEC.Cubes.UI;
    using DRARITEC.MoveObject;
    using DRARITEC.Save;
    using DRARITEC.UI.Panel;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using System;
    using UnityEngine;

    using DG.Tweening;
    using Object = UnityEngine.Object;

    public class DragController : SceneObject
    {
        /// <summary>
        /// Parent that dropped pieces are moved under, keeping their world position.
        /// </summary>
        [SerializeField]
        private Transform _dragObjectsRoot;

        private const string TriggerStartDrag = "StartDrag";
        private const string TriggerStartDragIcon = "StartDragOnIcon";
        private const string TriggerDelete = "Delete";
        private const string TriggerStopDrag = "StopDrag";

        /// <summary>
        /// True while the marker plays its stop or delete animation; every entry point returns
        /// early while it is set, and only the completion handlers clear it.
        /// </summary>
        private bool _isStartComplete;
        /// <summary>
        /// Icon handed over by the panel when it moves into the game; the next Dragging call uses
        /// it to create and start dragging a new piece.
        /// </summary>
        private IconController _icon;

        private RecycleBin _recycleBin;
        private BaseDragObject _dragObject;

        [Dependency]
        public MarkerController MarkerPrefab { get; private set; }

        [Dependency]
        public GameController GameController { get; private set; }

        [Dependency]
        public ConfigSounds ConfigSounds { get; private set; }

        [Dependency]
        public InputController InputController {get; private set; }

        [Dependency]
        public SceneController SceneController {get; private set; }

        [Dependency]
        public PlayerProgress PlayerProgress { get; private set; }

        /// <summary>
        /// AR scenes are scaled down, so the marker is shrunk to 5% there.
        /// </summary>
        private Vector3 CurrentScale => SceneController.IsAr ? new Vector3(0.05f,0.05f,0.05f) : Vector3.one;

        public event Action<BaseDragObject> OnDragObjectDropped = bdo => { };
        public static event Action CreateMarker;
        public event Action OnMarkerDestroyed = () => { };

        public BaseDragObject DraggedObject
        {
            get => _dragObject;
            private set
            {
                _dragObject = value;
                Debug.Log(_dragObject);
            }
        }

        public MarkerTargetSize DragObjectSize => DraggedObject.GetSize;
        public bool HasDrag => DraggedObject != null;
        public bool IsDragTerrain => DraggedObject.GetType() == typeof(TerrainEntity);
        public bool IsDraggingBlocked { get; set; }
        public Transform DragObjectsRoot => _dragObjectsRoot;
        public MarkerController InstantiatedMarker { get; private set; }

        /// <summary>
        /// Found lazily on first access, and the click listener is added only then; while no bin
        /// exists the scene search repeats on every access.
        /// </summary>
        public RecycleBin RecycleBin
        {
            get
            {
                if (_recycleBin)
                    return _recycleBin;

                _recycleBin = FindObjectOfType<RecycleBin>();

                if (_recycleBin)
                    _recycleBin.Button.onClick.AddListener(OnClickRecycleBin);

                return _recycleBin;
            }
        }

        private void Start()
        {
            // The panel event only records the icon; creation waits for Dragging so the new piece
            // starts at the pointer's cell and hit point.
            PanelsController.OnIconMoveToGame += OnIconMoveToGame;
        }

        private void OnDestroy()
        {
            PanelsController.OnIconMoveToGame -= OnIconMoveToGame;
        }

        private void OnIconMoveToGame(IconController icon)
        {
            _icon = icon;
        }
        
        public void SetTargetObject(BaseDragObject dragObject)
        {
            DraggedObject = dragObject;
        }

        /// <summary>
        /// While carried, the piece is taken out of saved progress and unlinked from its cells; it
        /// is added back only when dropped. The call is ignored while a stop or delete animation
        /// runs.
        /// </summary>
        public void StartDrag(BaseDragObject dragObject, IntVector3 cellIndex, Vector3 hitPoint, bool iconToGame)
        {
            if (_isStartComplete)
                return;

            DraggedObject = dragObject;
            PlayerProgress.RemoveDragObject(dragObject);
            dragObject.ResetCells();

            Debug.Log("Started to drag object called: " + dragObject.name);

            // A new marker per drag; the three subscriptions route its animation end, button click
            // and timer end back to this controller.
            InstantiatedMarker = Instantiate(MarkerPrefab);
            InstantiatedMarker.transform.localScale = CurrentScale;
            InstantiatedMarker.OnCompleteDragAnimation += OnCompleteDragAnimation;
            InstantiatedMarker.OnMarkerButtonClick += OnMarkerButtonClick;
            InstantiatedMarker.OnCompleteEndDragTimer += OnCompleteEndDragTimer;

            // Collider off so raycasts during the drag hit the grid rather than the carried piece.
            DraggedObject.SetColliderEnabled(false);
            DraggedObject.StartDrag();

            InstantiatedMarker.AddDragObject(DraggedObject);
            InstantiatedMarker.ResetTimer();

            InstantiatedMarker.FromUi = iconToGame;
            InstantiatedMarker.MoveTo(cellIndex, hitPoint, true);
            var triggerName = iconToGame ? TriggerStartDragIcon : TriggerStartDrag;
            InstantiatedMarker.PlayAnimation(triggerName);
            PlaySoundStartDrag(iconToGame, dragObject);
            CreateMarker?.Invoke();

            // The recycle bin is shown only after the tutorial.
            if (PlayerProgress.IsTutorialComplete())
                SetRecycleBinActive(true);
        }

        public void OnClickFloorMarker()
        {
            InstantiatedMarker.OnClickFloorMarker();
        }

        public void OnClickUfoMarker()
        {
            InstantiatedMarker.OnClickMarkerUfo();
        }

        public void DropTerrain()
        {
            InstantiatedMarker.DropTerrain();
        }

        public void ContinueDrag()
        {
            InstantiatedMarker.ResetTimer();
            InstantiatedMarker.DragObjectBackToDrag();
        }

        /// <summary>
        /// Turns the marker's current drag into a delete: the completion callback is swapped to
        /// DeleteDragObject, so when the Delete animation ends the marker is torn down without the
        /// piece being placed.
        /// </summary>
        private void OnMarkerButtonClick()
        {
            if (_isStartComplete)
                return;

            InstantiatedMarker.OnCompleteDragAnimation -= OnCompleteDragAnimation;
            InstantiatedMarker.OnCompleteDragAnimation += DeleteDragObject;
            InstantiatedMarker.PlayAnimation(TriggerDelete);
            _isStartComplete = true;
            ConfigSounds.ObjectInDrag.Stop();
        }

        /// <summary>
        /// Clears DraggedObject only if it is still the piece this animation carried, since terrain
        /// placement may already have swapped in another.
        /// </summary>
        private void DeleteDragObject(BaseDragObject dragObject)
        {
            InstantiatedMarker.OnCompleteDragAnimation -= DeleteDragObject;
            GameController.SetDragObjectCollidersEnabled(true);
            Destroy(InstantiatedMarker.gameObject);
            OnMarkerDestroyed();
            _isStartComplete = false;

            if (DraggedObject == dragObject)
                DraggedObject = null;

            SetRecycleBinActive(false);
        }

        /// <summary>
        /// Blocked during a stop animation or while IsDraggingBlocked is set. A pending panel icon
        /// is turned into a new piece while no marker is up, and StartDrag runs before the move, so
        /// this same call already moves the new marker.
        /// </summary>
        public void Dragging(IntVector3 cellIndex, Vector3 hitPoint)
        {
            if (_isStartComplete || IsDraggingBlocked)
                return;

            if (_icon && !InstantiatedMarker)
            {
                var newBaseDragObject = GameController.CreateDragObject(_icon.DragElementData.PrefabName);
                StartDrag(newBaseDragObject, cellIndex, hitPoint, true);
                _icon = null;
            }
            
            if (InstantiatedMarker != null)
                InstantiatedMarker.MoveTo(cellIndex, hitPoint);
        }

        public void SetRecycleBinActive(bool active)
        {
            if (RecycleBin)
                RecycleBin.SetActive(active);
        }
        
        

        /// <summary>
        /// Runs when the marker's end-drag timer expires and decides what the drop means for each
        /// element type. The timer is reset before the early returns so it does not fire again.
        /// </summary>
        private void OnCompleteEndDragTimer(BaseDragObject dragObject)
        {
            InstantiatedMarker.ResetTimer();

            if (_isStartComplete)
                return;

            if (InstantiatedMarker == null)
            {
                Debug.LogError("Market has destroyed");
                return;
            }

            dragObject.SetColliderEnabled(true);
            dragObject.OnDropObject();

            // Effects are not kept: they leave the game's list, lose their collider and shrink to
            // zero over one second before being destroyed, then the marker stops normally below.
            if (dragObject.ElementType == ElementTypes.Effects)
            {
                GameController.OnRemoveDragObject(dragObject);
                dragObject.SetColliderEnabled(false);
                dragObject.transform.DOScale(Vector3.zero, 1f).OnComplete(() =>
                {
                    Destroy(dragObject.gameObject);
                    if (DraggedObject == dragObject)
                        DraggedObject = null;
                });
            }
            else if (dragObject.ElementType == ElementTypes.Terrain)
            {
                // Terrain is placed like any dropped piece, then a new copy with the same id
                // replaces it in the marker and the timer restarts. The marker therefore stays up
                // and keeps laying the same terrain; the early return skips the stop animation.
                dragObject.CompleteDrag();
                dragObject.transform.SetParent(_dragObjectsRoot, true);
                OnDragObjectDropped(dragObject);
                PlayerProgress.AddDragObject(dragObject);
                DraggedObject = GameController.CreateDragObject(dragObject.Id);
                DraggedObject.SetColliderEnabled(false);
                InstantiatedMarker.AddDragObject(DraggedObject);
                InstantiatedMarker.MoveAfterCreatingTerrain();
                InstantiatedMarker.StartTimer();
                InputController.ResetFloorMarker();
                return;
            }

            // Reached only for non-terrain pieces.
            SetRecycleBinActive(false);

            // Only pieces standing on cells are saved to progress.
            if (dragObject.HasCells)
                PlayerProgress.AddDragObject(dragObject);

            // Setting the lock here rejects further drag input until OnCompleteDragAnimation tears
            // the marker down.
            InstantiatedMarker.PlayAnimation(TriggerStopDrag);
            _isStartComplete = true;
            ConfigSounds.ObjectInDrag.Stop();
        }

        /// <summary>
        /// Only starts the countdown; the drop itself happens in OnCompleteEndDragTimer when it
        /// expires.
        /// </summary>
        public void StopDrag()
        {
            if (HasDrag)
            {
                InstantiatedMarker.StartTimer();
                Debug.Log("Started Timer");
            }
        }

        /// <summary>
        /// While carrying terrain, a panel click on a different terrain swaps the carried piece in
        /// place: the old one is unregistered and destroyed, a new one is created and the timer
        /// restarts. Clicks with the same id, on non-terrain pieces or during a stop animation are
        /// ignored.
        /// </summary>
        public void OnElementIconClick(DragElementData data)
        {
            if (_isStartComplete || !DraggedObject || DraggedObject.ElementType != ElementTypes.Terrain || DraggedObject.Id == data.PrefabName)
                return;

            GameController.OnRemoveDragObject(DraggedObject);
            Destroy(DraggedObject.gameObject);
            DraggedObject = GameController.CreateDragObject(data.PrefabName);
            DraggedObject.SetColliderEnabled(false);
            InstantiatedMarker.AddDragObject(DraggedObject);
            InstantiatedMarker.StartTimer();
        }

        /// <summary>
        /// Final step of a normal drop: unsubscribes, finalises and reparents the piece, destroys
        /// the marker, clears the lock and ends input dragging.
        /// </summary>
        private void OnCompleteDragAnimation(BaseDragObject dragObject)
        {
            InstantiatedMarker.OnCompleteDragAnimation -= OnCompleteDragAnimation;
            InstantiatedMarker.OnMarkerButtonClick -= OnMarkerButtonClick;
            dragObject.CompleteDrag();
            dragObject.transform.SetParent(_dragObjectsRoot, true);
            OnDragObjectDropped(dragObject);
            // Re-enables colliders on every registered piece, not only this one.
            GameController.SetDragObjectCollidersEnabled(true);
            Destroy(InstantiatedMarker.gameObject);
            OnMarkerDestroyed();
            _isStartComplete = false;

            if (dragObject == DraggedObject)
                DraggedObject = null;

            InputController.EndDrag();
        }

        /// <summary>
        /// A drag from the panel always plays the panel sound; from the map, terrain and other
        /// pieces get separate sounds. The appear sound plays in every case.
        /// </summary>
        private void PlaySoundStartDrag(bool fromUi, BaseDragObject dragObject)
        {
            var sound = fromUi ? ConfigSounds.ObjectFromPanelToMap : dragObject.ElementType == ElementTypes.Terrain ? ConfigSounds.TerrainFromMapToUfo : ConfigSounds.ObjectFromMapToUfo;
            sound.Play();
            ConfigSounds.UfoOnAppear.Play();
        }

        /// <summary>
        /// A bin click takes the same path as the marker's own button, then ends input dragging.
        /// </summary>
        private void OnClickRecycleBin()
        {
            OnClickUfoMarker();
            InputController.EndDrag();
        }
    }
}

/*
 * Drives a hovering marker that carries one dragged object above a grid of cells, previews where
 * and how that object would land, and then resolves the drag as a drop, a craft or a delete.
 * AddDragObject takes the object in, and MoveTo or MoveAfterCreatingTerrain recompute the target
 * cells through SetCells. Each recompute chooses a MarkerDropStates value in SetDropState and then
 * recolours and moves the floor markers, beam and marker. StartTimer or the click handlers then
 * play a fall or absorb tween and end in CompleteTimer, which sets _isTimerCompleted and
 * dispatches on the drop state. Nearly every public method becomes a no-op once _isTimerCompleted
 * is set, and in this class only Craft clears it again.
 */
using System;
using System.Linq;
using Cubes.Craft;
using Cubes.prototype;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.InputControl;
using DRARITEC.Cubes.UI;
using DRARITEC.MoveObject;
using DRARITEC.Save;
using DRARITEC.UI.Panel;
using DRARITEC.Unity.Extensions;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UniRx;
using Observable = UniRx.Observable;
using Random = UnityEngine.Random;

namespace DRARITEC.Cubes.Marker
{
    /// <summary>
    /// Tween handles are stored through setters that kill the previous tween if it is still
    /// playing, so a new animation on the same channel replaces the old one instead of fighting it.
    /// </summary>
    public class MarkerController : SceneObject
    {
        /// <summary>
        /// Parent that holds the carried object in its carrying pose under the marker.
        /// </summary>
        [SerializeField] private Transform _container;
        /// <summary>
        /// Separate parent that is moved vertically to lower the object to the ground or raise it
        /// into the UFO; the object is re-parented into it before those tweens start.
        /// </summary>
        [SerializeField] private Transform _containerFallAscend;
        [SerializeField] private Transform _ufo;
        [SerializeField] private MeshRenderer _markerMesh;
        [SerializeField] public MarkerButton MarkerButton;

        [Space]
        [SerializeField] private GameObject _beamDrop;
        [SerializeField] private GameObject _beamCraft;
        [SerializeField] private GameObject _beamError;
        /// <summary>
        /// Cell indicators: index 0 alone is used for small objects, and up to four are used for
        /// larger footprints, matched by position to _targetCellsIndexes.
        /// </summary>
        [SerializeField] private MeshRenderer[] _floorMarkers;

        [Dependency] public RecipiesContainer RecipiesContainer { get; private set; }
        [Dependency] public GameController GameController { get; private set; }
        [Dependency] public DragController DragController { get; private set; }
        [Dependency] public PanelsController PanelsController { get; private set; }
        [Dependency] public TutorialController TutorialController { get; private set; }
        [Dependency] public ConfigSounds ConfigSounds { get; private set; }
        [Dependency] public ConfigMarker ConfigMarker { get; private set; }
        [Dependency] public CellsContainer CellsContainer { get; private set; }
        [Dependency] public InputController InputController { get; private set; }
        [Dependency] public GroundBorderManager GroundBorderManager { get; private set; }
        [Dependency] public PlayerProgress PlayerProgress { get; set; }

        public bool FromUi { get; set; }
        public IntVector3 LastCellIndex => _lastCellIndex;
        public MarkerDropStates DropState => _dropState;
        public Transform Ufo => _ufo;

        /// <summary>
        /// Lifts each floor marker 0.05 units above its cell position.
        /// </summary>
        private readonly Vector3 FloorMarkerOffset = new Vector3(0f, 0.05f, 0f);
        private Animator _markerAnimator;
        /// <summary>
        /// The object being carried; most methods read it without a null check, so AddDragObject
        /// must run before them.
        /// </summary>
        private BaseDragObject _currentDragObject;
        /// <summary>
        /// The single object found under the target cells by SetDropState; it is the second
        /// ingredient for Craft and is returned to its place by DragObjectBackToDrag.
        /// </summary>
        private BaseDragObject _currentDragObject2;
        /// <summary>
        /// World position of _currentDragObject2 before it is pulled toward the UFO, used to put it
        /// back.
        /// </summary>
        private Vector3 _currentDragObject2StartPosition;
        /// <summary>
        /// Pending completion timer from StartTimer; null when none is running.
        /// </summary>
        private IDisposable _timer;
        private MarkerUfoAnimator _markerUfoAinmator;
        /// <summary>
        /// Events start with empty handlers, so they can be raised without a subscriber check, as
        /// Drop does for OnCompleteEndDragTimer.
        /// </summary>
        public event Action<BaseDragObject> OnCompleteDragAnimation = _ => { };
        public event Action OnMarkerButtonClick = () => { };
        public event Action<BaseDragObject> OnCompleteEndDragTimer = _ => { };

        private Tweener TweenerMoveMarker
        {
            set
            {
                KillTweenerIfPlaying(_tweenerMoveMarker);
                _tweenerMoveMarker = value;
            }
        }

        /// <summary>
        /// Replacing the main scale tween also kills the secondary one, so a new animation of the
        /// carried object stops any leftover ingredient animation.
        /// </summary>
        private Tweener TweenerScaleDragObject
        {
            set
            {
                KillTweenerIfPlaying(_tweenerScaleDragObject);
                KillTweenerIfPlaying(_tweenerScaleDragObject2);
                _tweenerScaleDragObject = value;
            }
        }

        private Tweener TweenerScaleDragObject2
        {
            set
            {
                KillTweenerIfPlaying(_tweenerScaleDragObject2);
                _tweenerScaleDragObject2 = value;
            }
        }

        /// <summary>
        /// Same pairing as the scale setter: a new main move tween kills the secondary move tween.
        /// </summary>
        private Tweener TweenerMoveDragObject
        {
            set
            {
                KillTweenerIfPlaying(_tweenerMoveDragObject);
                KillTweenerIfPlaying(_tweenerMoveDragObject2);
                _tweenerMoveDragObject = value;
            }
        }
        
        private Tweener TweenerMoveDragObject2
        {
            set
            {
                KillTweenerIfPlaying(_tweenerMoveDragObject2);
                _tweenerMoveDragObject2 = value;
            }
        }

        private const string StartDragTrigger = "StartDragOnIcon";
        /// <summary>
        /// Set by the StartDragOnIcon trigger when the drag began from a UI icon; it selects the UI
        /// durations in StartTimer and suppresses the random rotation in AddDragObject. Only
        /// CraftNewObject resets it.
        /// </summary>
        private bool _iconToGame;
        /// <summary>
        /// Latches the end of a drag: CompleteTimer sets it, and the public entry points return
        /// early while it is set.
        /// </summary>
        private bool _isTimerCompleted;

        /// <summary>
        /// Last cell and hit point passed to MoveTo; the large-footprint branch of SetCells reads
        /// them to choose neighbouring cells.
        /// </summary>
        private IntVector3 _lastCellIndex;
        private Vector3 _lastHitPoint;
        private MarkerStates _state;
        private MarkerTargetSize _size;
        private MarkerDropStates _dropState;
        /// <summary>
        /// Cells the object would occupy, sorted by X then Z for multi-cell footprints; null after
        /// AddDragObject so the next SetCells reports a change.
        /// </summary>
        private IntVector3[] _targetCellsIndexes;

        private Tweener _tweenerMoveMarker;
        private Tweener _tweenerScaleDragObject;
        private Tweener _tweenerScaleDragObject2;
        private Tweener _tweenerMoveDragObject;
        private Tweener _tweenerMoveDragObject2;
        
        private GameObject _beam;

        /// <summary>
        /// The first assignment (while _beam is unset) hides all three beams, and later assignments
        /// hide only the previous one, so exactly the new beam stays visible.
        /// </summary>
        private GameObject Beam
        {
            set
            {
                if (_beam)
                {
                    _beam.SetActive(false);
                }
                else
                {
                    _beamCraft.SetActive(false);
                    _beamDrop.SetActive(false);
                    _beamError.SetActive(false);
                }
                _beam = value;
                _beam.SetActive(true);
            }
        }

        public override void Awake()
        {
            base.Awake();
            // Assigns a new copy of the marker material so later material changes on this renderer
            // do not alter the material it was copied from.
            var clonedMaterial = new Material(_markerMesh.material);
            _markerMesh.material = clonedMaterial;
            _markerUfoAinmator = GetComponentInChildren<MarkerUfoAnimator>();
        }

        /// <summary>
        /// Assigning null through each setter kills any tween still playing so none keep animating
        /// a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            TweenerMoveDragObject = null;
            TweenerMoveDragObject2 = null;
            TweenerMoveMarker = null;
            TweenerScaleDragObject = null;
            TweenerScaleDragObject2 = null;
        }

        /// <summary>
        /// The animator is looked up lazily on the first call and cached.
        /// </summary>
        public void PlayAnimation(string trigger)
        {
            if (trigger == StartDragTrigger)
            {
                _iconToGame = true;
            }

            if (_markerAnimator == null)
            {
                _markerAnimator = GetComponent<Animator>();
            }

            _markerAnimator.SetTrigger(trigger);
        }

        /// <summary>
        /// Ignored once the drag has completed; Craft clears the flag first so a crafted object can
        /// still be taken in here.
        /// </summary>
        public void AddDragObject(BaseDragObject dragObject)
        {
            if (_isTimerCompleted) return;

            _currentDragObject = dragObject;
            _currentDragObject.StartDrag();
            // Clearing the previous footprint forces the next SetCells to report a change, so the
            // first MoveTo after a new object always updates markers and beam.
            _targetCellsIndexes = null;

            TweenerScaleDragObject = _currentDragObject.transform
                                                       .DOScale(_currentDragObject.Data.UfoScale, ConfigMarker.DurationToDrag);

            if (!_iconToGame)
            {
                _currentDragObject.RandomRotate(ConfigMarker.DurationToDrag);
            }

            // Keeps the world transform while re-parenting, then snaps the object to the container
            // origin.
            _currentDragObject.transform.SetParent(_container, true);
            _currentDragObject.transform.localPosition = Vector3.zero;

            // The footprint size must be known before SetFloorMarkersActive and before any
            // SetCells call, which branches on it.
            _size = dragObject.GetSize;
            SetFloorMarkersActive();
            CreateDrag(_currentDragObject);
        }

        public void OpenUfo()
        {
            _markerUfoAinmator.OpenUfo(true);
            ConfigSounds.ObjectInDrag.Play();
        }

        public void CloseUfo()
        {
            _markerUfoAinmator.OpenUfo(false);
            ConfigSounds.UfoOnDisappear.Play();
        }

        /// <summary>
        /// With immediateMove the marker jumps to the target; otherwise it tweens there over
        /// DurationMove and plays the flying sound.
        /// </summary>
        public void MoveTo(IntVector3 cellIndex, Vector3 hitPoint, bool immediateMove = false)
        {
            if (_isTimerCompleted)
            {
                return;
            }

            // Stored before SetCells because its large-footprint branch reads _lastCellIndex and
            // _lastHitPoint rather than its arguments.
            _lastCellIndex = cellIndex;
            _lastHitPoint = hitPoint;

            // SetCells returns false when the footprint is unchanged, which skips the redundant
            // state, marker and tween updates.
            if (!SetCells(cellIndex, hitPoint)) return;

            SetDropState();
            SetFloorMarkers(immediateMove);
            SetBeam();

            if (immediateMove)
            {
                var movePosition = GetMovePosition();
                transform.position = movePosition;
            }
            else
            {
                TweenerMoveMarker = transform.DOMove(GetMovePosition(), ConfigMarker.DurationMove);
                ConfigSounds.UfoFlying.Play();
            }
        }

        /// <summary>
        /// Shifts the target one cell up after terrain has been placed and recomputes the footprint
        /// without checking whether it changed; the marker jumps to the new position instead of
        /// tweening.
        /// </summary>
        public void MoveAfterCreatingTerrain()
        {
            if (_isTimerCompleted) return;

            _lastCellIndex += IntVector3.Up;

            SetCells(_lastCellIndex, _lastHitPoint);
            SetDropState();
            SetFloorMarkers(true);
            SetBeam();

            // Kills any running move tween so it cannot drag the marker away from the position set
            // next.
            TweenerMoveMarker = null;
            transform.position = GetMovePosition();
        }
        
        public void ForciblyCompleteTimer()
        {
            if (_isTimerCompleted) return;

            CompleteTimer();
        }
        
        /// <summary>
        /// Plays a 0.1 second end animation for the current state and then resolves the drag when
        /// the timer fires.
        /// </summary>
        public void OnClickFloorMarker()
        {
            if (_isTimerCompleted) return;

            var duration = 0.1f;
            EndDropAnimation(duration);

            Observable.Timer(TimeSpan.FromSeconds(duration))
                      .DoOnCompleted(() =>
                      {
                          // Terrain in Drop state is placed directly and the latch stays clear, so
                          // the marker keeps carrying and more terrain can be placed; any other
                          // case completes the drag.
                          if (_currentDragObject.ElementType == ElementTypes.Terrain)
                          {
                              if (_dropState == MarkerDropStates.Drop)
                              {
                                  DisposeTimer();

                                  _currentDragObject.transform.position = GetMovePosition();
                                  Drop();
                                  return;
                              }
                          }

                          CompleteTimer();
                      })
                      .Subscribe();
        }
        
        /// <summary>
        /// Forces the Delete state regardless of the target, then completes after 0.1 seconds, so
        /// the object is absorbed and removed.
        /// </summary>
        public void OnClickMarkerUfo()
        {
            if (_isTimerCompleted) return;

            _dropState = MarkerDropStates.Delete;
            var duration = 0.1f;
            EndDropAnimation(duration);

            Observable.Timer(TimeSpan.FromSeconds(0.1))
                      .DoOnCompleted(CompleteTimer)
                      .Subscribe();
        }

        /// <summary>
        /// Only terrain is handled: in Drop state it takes the immediate placement path of
        /// OnClickFloorMarker, and in any other state it starts the timer, which absorbs the
        /// terrain into the UFO.
        /// </summary>
        public void DropTerrain()
        {
            if (_isTimerCompleted) return;
            if (_currentDragObject.ElementType != ElementTypes.Terrain) return;
            
            if (_dropState == MarkerDropStates.Drop)
            {
                OnClickFloorMarker();
                return;
            }
            
            StartTimer();
        }

        /// <summary>
        /// Raises OnCompleteDragAnimation for the carried object and then snaps it to the centre of
        /// the target footprint.
        /// </summary>
        public void CompleteAnimation()
        {
            OnCompleteDragAnimation?.Invoke(_currentDragObject);
            _currentDragObject.transform.position = GetMovePosition();
        }

        /// <summary>
        /// Starts the end-of-drag animation for the current drop state and schedules CompleteTimer
        /// after its duration; the tutorial can block this so it controls the timing itself.
        /// </summary>
        public void StartTimer()
        {
            if (_isTimerCompleted) return;

            if (TutorialController.TutorialMarkerTimerControl)
            {
                return;
            }

            // Cancels any earlier countdown and its tweens before starting a new one.
            DisposeTimer();

            float duration;

            // Terrain is absorbed into the UFO over DurationTerrainDelete in every state except
            // DeleteOutsideBorders, so a timed-out terrain drag ends in Delete, as
            // CompleteDragByDropState handles Drop for terrain.
            if (_currentDragObject.ElementType == ElementTypes.Terrain && _dropState != MarkerDropStates.DeleteOutsideBorders)
            {
                duration = ConfigMarker.DurationTerrainDelete;
                MoveDragObjectToUfo(duration);
            }
            else
            {
                switch (_dropState)
                {
                    case MarkerDropStates.Drop:
                        duration = _iconToGame ? ConfigMarker.DurationFromUiDrop : ConfigMarker.DurationFromWorldDrop;
                        MoveDragObjectToGround(duration);
                        // From a UI icon the drop resolves at once while the fall tween keeps
                        // playing; the earlier DisposeTimer already cleared _timer, so the
                        // DisposeTimer inside CompleteTimer does not kill these tweens.
                        if (_iconToGame)
                        {
                            CompleteTimer();
                            return;
                        }
                        break;
                    case MarkerDropStates.Craft:
                        duration = _iconToGame ? ConfigMarker.DurationFromUiCraft : ConfigMarker.DurationFromWorldCraft;
                        // Records the ingredient's position before MoveIngridientsToUfo moves it,
                        // so DragObjectBackToDrag can return it there.
                        _currentDragObject2StartPosition = _currentDragObject2.transform.position;
                        MoveIngridientsToUfo(duration);
                        break;
                    // Outside the grid the absorb animation starts and the drag resolves
                    // immediately without waiting for it.
                    case MarkerDropStates.DeleteOutsideBorders:
                        MoveDragObjectToUfo(ConfigMarker.DurationOutsideBordersDelete);
                        CompleteTimer();
                        return;
                    case MarkerDropStates.Delete:
                        duration = CalculateAnimationTimeAndMoveDragObjectToUfo();
                        break;
                    case MarkerDropStates.UnsuccessfulCraft:
                        duration = CalculateAnimationTimeAndMoveDragObjectToUfo();
                        break;
                    default: throw new ArgumentOutOfRangeException();
                }
            }

            // The subscription is tied to the game object through AddTo, so it is disposed if the
            // marker is destroyed before it fires.
            var timer = Observable.Timer(TimeSpan.FromSeconds(duration)).AsUnitObservable();

            _timer = timer.Subscribe(_ =>
                                     {
                                         CompleteTimer();
                                     });
            _timer.AddTo(gameObject);
        }

        /// <summary>
        /// Reverses a started end animation: the fall container rises back to the carry height and
        /// the object regains its UFO scale.
        /// </summary>
        public void DragObjectBackToDrag()
        {
            if (_isTimerCompleted) return;

            var duration = ConfigMarker.DurationBackToDrag;
            TweenerMoveDragObject = _containerFallAscend.transform.DOLocalMoveY(_container.transform.localPosition.y, duration);

            // OnComplete and OnKill run the same restore, so the object ends up parented to
            // _container at UfoScale and zero local position whether the tween finishes or is
            // replaced.
            TweenerScaleDragObject = _currentDragObject.transform.DOScale(_currentDragObject.Data.UfoScale, duration)
                                                       .OnStart(() => { })
                                                       .OnComplete(() =>
                                                                   {
                                                                       _currentDragObject.transform.SetParent(_container);
                                                                       _currentDragObject.transform.localScale = _currentDragObject.Data.UfoScale;
                                                                       _currentDragObject.transform.localPosition = Vector3.zero;
                                                                   })
                                                       .OnKill(() =>
                                                               {
                                                                   _currentDragObject.transform.SetParent(_container);
                                                                   _currentDragObject.transform.localScale = _currentDragObject.Data.UfoScale;
                                                                   _currentDragObject.transform.localPosition = Vector3.zero;
                                                               });

            // Only a craft or failed-craft target has a second object to restore.
            if (!_currentDragObject2) return;

            TweenerMoveDragObject2 = _currentDragObject2.transform.DOMove(_currentDragObject2StartPosition, duration);
            TweenerScaleDragObject2 = _currentDragObject2.transform.DOScale(Vector3.one, duration)
                                                         .OnComplete(() => { _currentDragObject2 = null;})
                                                         .OnKill(() => { if (!_currentDragObject2) return;
                                                                         _currentDragObject2.transform.position = _currentDragObject2StartPosition;
                                                                         _currentDragObject2.transform.localScale = Vector3.one;
                                                                         _currentDragObject2 = null; });
        }

        /// <summary>
        /// Cancels a pending countdown and its tweens without resolving the drag.
        /// </summary>
        public void ResetTimer()
        {
            if (_isTimerCompleted) return;

            DisposeTimer();
        }

        /// <summary>
        /// Registers the object with GameController and refreshes the panel's lock/count icon;
        /// RemoveDrag is the reverse and is called for each object that leaves the drag.
        /// </summary>
        private void CreateDrag(BaseDragObject dragObject)
        {
            Debug.LogFormat("Create {0}", dragObject.Data.PrefabName);
            GameController.OnCreateDragObject(dragObject);
            PanelsController.UpdateLockCountIcon(dragObject);
        }

        private void RemoveDrag(BaseDragObject dragObject)
        {
            Debug.LogFormat("Remove {0}", dragObject.Data.PrefabName);
            GameController.OnRemoveDragObject(dragObject);
            PanelsController.UpdateLockCountIcon(dragObject);
        }

        /// <summary>
        /// Snaps the marker over the crafted object's new footprint instead of tweening, because
        /// the object was just placed at the marker.
        /// </summary>
        private void MoveAfterCraft()
        {
            SetCellsAndDropStateAfterCraft();
            SetFloorMarkers(true);
            SetBeam();

            transform.position = GetMovePosition();
        }

        /// <summary>
        /// Tweens are killed only when a timer existed; with no timer the call changes nothing,
        /// which lets already running animations finish.
        /// </summary>
        private void DisposeTimer()
        {
            if (_timer == null) return;
            
            _timer.Dispose();
            _timer = null;

            TweenerMoveDragObject = null;
            TweenerScaleDragObject = null;
        }

        /// <summary>
        /// The latch is set before the drag is resolved, so public calls made during resolution
        /// return early; Craft clears it again to continue with the new object.
        /// </summary>
        private void CompleteTimer()
        {
            _isTimerCompleted = true;
            DisposeTimer();
            CompleteDragByDropState();
        }

        private void CompleteDragByDropState()
        {
            switch (_dropState)
            {
                case MarkerDropStates.Drop:
                    // Terrain whose timer runs out is removed even in Drop state; terrain reaches
                    // the ground only through OnClickFloorMarker or DropTerrain.
                    if (_currentDragObject.ElementType == ElementTypes.Terrain)
                    {
                        Delete();
                    }
                    else
                    {
                        Drop();
                    }
                    break;
                case MarkerDropStates.Craft:
                    Craft();
                    break;
                case MarkerDropStates.Delete:
                case MarkerDropStates.DeleteOutsideBorders:
                    Delete();
                    break;
                case MarkerDropStates.UnsuccessfulCraft:
                    Delete();
                    ConfigSounds.OnCraftFailed.Play();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Destroys both ingredients, removes only the second one (the one that was on the ground)
        /// from PlayerProgress, then spawns the recipe result and starts a fresh drag with it.
        /// </summary>
        private void CraftNewObject(string prefabId)
        {
            _currentDragObject.ResetCells();
            RemoveDrag(_currentDragObject);
            Destroy(_currentDragObject.gameObject);
            PlayerProgress.RemoveDragObject(_currentDragObject2);
            _currentDragObject2.ResetCells();
            RemoveDrag(_currentDragObject2);
            Destroy(_currentDragObject2.gameObject);

            // The new object is made the drag target with its collider off and UFO scale before
            // AddDragObject re-parents it under the marker.
            var dragObject = GameController.CreateDragObject(prefabId);
            dragObject.PlayCraftEffect(true);
            dragObject.OnCraftObject();
            DragController.SetTargetObject(dragObject);
            dragObject.SetColliderEnabled(false);
            dragObject.transform.localScale = dragObject.Data.UfoScale;

            AddDragObject(dragObject);
            dragObject.transform.localPosition = Vector3.zero;
            // Crafted objects use the world timings from here on, even if the original drag
            // started from an icon.
            _iconToGame = false;
            MoveAfterCraft();
            StartTimer();
        }

        /// <summary>
        /// On regaining focus this calls CompleteTimer directly, without the _isTimerCompleted
        /// check that ForciblyCompleteTimer makes.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                CompleteTimer();
            }
        }
        
        /// <summary>
        /// Binds the object to the cell objects at the target indices (effects are not bound), then
        /// reports completion through OnCompleteEndDragTimer.
        /// </summary>
        private void Drop()
        {
            if (_currentDragObject.ElementType != ElementTypes.Effects && _currentDragObject != null)
            {
                _currentDragObject.SetCells(_targetCellsIndexes.Select(tci => CellsContainer[tci]).ToArray());
            }

            OnCompleteEndDragTimer(_currentDragObject);
        }

        private void Craft()
        {
            _isTimerCompleted = false;
            // The Craft state is set only when GetRecipeByIngredients returned a recipe for these
            // two ids, so its Result is read without a check.
            CraftNewObject(RecipiesContainer.GetRecipeByIngredients(_currentDragObject.Id, _currentDragObject2.Id).Result);
        }

        /// <summary>
        /// Delete raises OnMarkerButtonClick, unregisters the object and ends input dragging; the
        /// object itself is not destroyed here.
        /// </summary>
        private void Delete()
        {
            OnMarkerButtonClick?.Invoke();
            RemoveDrag(_currentDragObject);
            InputController.EndDrag();
        }

        /// <summary>
        /// Picks the UI or world delete duration and starts the absorb animation; from a UI icon
        /// the drag is also completed immediately, and the same duration is returned either way.
        /// </summary>
        protected float CalculateAnimationTimeAndMoveDragObjectToUfo()
        {
            var duration = _iconToGame ? ConfigMarker.DurationFromUiDelete : ConfigMarker.DurationFromWorldDelete;
            MoveDragObjectToUfo(duration);
            if (_iconToGame)
            {
                CompleteTimer();
                return duration;
            }

            return duration;
        }

        private void MoveDragObjectToGround(float duration)
        {
            // The fall container is moved to the carry point first, so re-parenting keeps the
            // object where it is and the fall starts from there.
            _containerFallAscend.position = _container.position;
            _currentDragObject.transform.SetParent(_containerFallAscend);

            TweenerMoveDragObject = _containerFallAscend.DOLocalMoveY(0, duration)
                                                        .SetEase(Ease.OutQuint)
                                                        .OnStart(() => { ConfigSounds.UfoEjectObject.Play(); })
                                                        .OnComplete(() =>
                                                                    {
                                                                        // DropObject is called on the object only when the
                                                                        // fall tween completes normally, not when the tween
                                                                        // is killed.
                                                                        _currentDragObject.DropObject();
                                                                    })
                                                        .OnKill(() => { });
            // Target scale is the ratio of ground to current scale on the X axis: GroundScale.x 1
            // with localScale.x 0.5 gives a uniform 2, applied under the fall container.
            var terrainScale = _currentDragObject.GroundScale.x / _currentDragObject.transform.localScale.x;
            TweenerScaleDragObject = _currentDragObject.transform
                                                       .DOScale(terrainScale, duration)
                                                       .SetEase(Ease.OutQuint);
        }

        private void MoveDragObjectToUfo(float duration)
        {
            _containerFallAscend.position = _container.position;
            _currentDragObject.transform.SetParent(_containerFallAscend);

            // Raises the fall container to the UFO's local height while the object shrinks to
            // zero, so it appears to be sucked into the UFO.
            TweenerMoveDragObject = _containerFallAscend.DOLocalMoveY(_ufo.localPosition.y, duration)
                                                        .SetEase(Ease.OutQuint)
                                                        .OnStart(() => { ConfigSounds.UfoAbsorbObject.Play(); })
                                                        .OnComplete(() => { })
                                                        .OnKill(() => { });
            
            TweenerScaleDragObject = _currentDragObject
                                     .transform.DOScale(Vector3.zero, duration)
                                     .SetEase(Ease.OutQuint);
        }

        /// <summary>
        /// The main tweens must be assigned first, because their setters kill the secondary tweens;
        /// the ingredient tweens assigned afterwards survive.
        /// </summary>
        private void MoveIngridientsToUfo(float duration)
        {
            MoveDragObjectToUfo(duration);

            // The ingredient is not re-parented, so it moves in world space to the UFO's world
            // height.
            TweenerMoveDragObject2 = _currentDragObject2.transform
                                                        .DOMoveY(_ufo.position.y, duration)
                                                        .SetEase(Ease.OutQuint);
            TweenerScaleDragObject2 = _currentDragObject2.transform
                                                         .DOScale(Vector3.zero, duration)
                                                         .SetEase(Ease.OutQuint);
        }

        /// <summary>
        /// Tweens that are null, finished or not currently playing are left alone.
        /// </summary>
        private void KillTweenerIfPlaying(Tweener tweener)
        {
            if (!(tweener is null) && tweener.IsPlaying())
            {
                tweener.Kill();
            }
        }

        /// <summary>
        /// Builds the footprint for a target cell and returns whether it differs from the previous
        /// one; _targetCellsIndexes is replaced in either case.
        /// </summary>
        private bool SetCells(IntVector3 cellIndex, Vector3 hitPoint)
        {
            IntVector3[] cells;
            var isChanged = false;
            if (_size == MarkerTargetSize.Small)
            {
                cells = new[]
                        {
                            cellIndex
                        };
            }
            else
            {
                // For a multi-cell object the side of the cell centre that was hit selects the
                // neighbours. For example, a hit right of and behind the centre of (2,0,3) yields
                // the columns (3,_,3), (2,_,2) and (3,_,2), each taken at the index
                // GetNotTerrainCellIndexAbove returns for Y = 0.
                var lastCellPosition = CellsContainer.GetCellPosition(_lastCellIndex);
                var hitPointRelative = _lastHitPoint - lastCellPosition;

                var right = hitPointRelative.x / CellsContainer.CellSize.x > 0 ? IntVector3.Right : IntVector3.Left;
                var forward = hitPointRelative.z / CellsContainer.CellSize.z > 0 ? IntVector3.Forward : IntVector3.Back;
                // Sorting by X then Z gives a fixed order, so the element-by-element comparison
                // below does not report a change just because the same cells were listed
                // differently.
                cells = new[]
                        {
                            cellIndex,
                            CellsContainer.GetNotTerrainCellIndexAbove((cellIndex + right).SetY(0)),
                            CellsContainer.GetNotTerrainCellIndexAbove((cellIndex + forward).SetY(0)),
                            CellsContainer.GetNotTerrainCellIndexAbove((cellIndex + right + forward).SetY(0))
                        }.OrderBy(ci => ci.X)
                         .ThenBy(ci => ci.Z)
                         .ToArray();
            }

            if (_targetCellsIndexes == null) isChanged = true;
            else if (cells.Length != _targetCellsIndexes.Length) isChanged = true;
            else
                for (var i = 0; i < cells.Length; i++)
                {
                    if (cells[i] != _targetCellsIndexes[i]) isChanged = true;
                }

            _targetCellsIndexes = cells;
            return isChanged;
        }

        /// <summary>
        /// Small objects use only the last cell; larger ones try the four diagonal quadrants in
        /// order and keep the first that allows a plain drop.
        /// </summary>
        private void SetCellsAndDropStateAfterCraft()
        {
            if (_size == MarkerTargetSize.Small)
            {
                _targetCellsIndexes = new[]
                                      {
                                          _lastCellIndex
                                      };
                SetDropState();
                return;
            }

            var rightFowardCombinations = new[]
                                          {
                                              new[]
                                              {
                                                  IntVector3.Forward,
                                                  IntVector3.Right
                                              },
                                              new[]
                                              {
                                                  IntVector3.Forward,
                                                  IntVector3.Left
                                              },
                                              new[]
                                              {
                                                  IntVector3.Back,
                                                  IntVector3.Right
                                              },
                                              new[]
                                              {
                                                  IntVector3.Back,
                                                  IntVector3.Left
                                              },
                                          };
            // The check at the top of each pass stops on the state produced by the previous
            // combination; if none yields Drop, the back-left footprint and its state remain.
            for (var i = 0; i < rightFowardCombinations.Length; i++)
            {
                if (_dropState == MarkerDropStates.Drop) return;

                var combination = rightFowardCombinations[i];
                _targetCellsIndexes = new[]
                                      {
                                          _lastCellIndex,
                                          CellsContainer.GetNotTerrainCellIndexAbove((_lastCellIndex + combination[0]).SetY(0)),
                                          CellsContainer.GetNotTerrainCellIndexAbove((_lastCellIndex + combination[1]).SetY(0)),
                                          CellsContainer.GetNotTerrainCellIndexAbove((_lastCellIndex + combination[0] + combination[1]).SetY(0))
                                      }.OrderBy(ci => ci.X)
                                       .ThenBy(ci => ci.Z)
                                       .ToArray();
                SetDropState();
            }
        }

        /// <summary>
        /// Checks run in order and the first match decides the state; effects can be dropped
        /// anywhere.
        /// </summary>
        private void SetDropState()
        {
            if (_currentDragObject.ElementType == ElementTypes.Effects)
            {
                _dropState = MarkerDropStates.Drop;
                return;
            }

            // Indices with no cell give null entries; only a footprint with no cell at all counts
            // as outside the grid here.
            var destinationCells = _targetCellsIndexes.Select(tci => CellsContainer[tci]).ToArray();
            if (destinationCells.All(tc => tc == null))
            {
                _dropState = MarkerDropStates.DeleteOutsideBorders;
                return;
            }

            if (GameController.UnCountDragElementOnDrop(_currentDragObject.Data))
            {
                Debug.Log("Items out of number");
                _dropState = MarkerDropStates.Delete;
                return;
            }

            var maxIndex = GroundBorderManager.CurrentExpanseValue;
            // Counts as outside only if every index has X or Z at or past the expanse limit. With
            // a limit of 5, (5,0,2) and (4,0,6) are both outside, but (4,0,4) in the footprint
            // would keep the state from being set here.
            var isOutsideBorders = _targetCellsIndexes.All(tci => tci.X >= maxIndex || tci.Z >= maxIndex);
            if (isOutsideBorders)
            {
                _dropState = MarkerDropStates.DeleteOutsideBorders;
                return;
            }

            var height = _targetCellsIndexes[0].Y;
            // Cells at different heights mean the footprint spans uneven ground, so the object is
            // rejected.
            var heightIsChanged = _targetCellsIndexes.Any(tci => tci.Y != height);
            if (heightIsChanged)
            {
                _dropState = MarkerDropStates.Delete;
                return;
            }

            // Terrain cannot be placed in the top layer of the grid.
            var isMaxHeight = height == CellsContainer.Dimensions.Y - 1;
            if (isMaxHeight && _currentDragObject.ElementType == ElementTypes.Terrain)
            {
                _dropState = MarkerDropStates.Delete;
                return;
            }

            // Each target is checked against the cell one below it; every surface found must be in
            // the object's allowed SurfaceTypes.
            var desinationTerrains = _targetCellsIndexes.Select(tci => CellsContainer[tci + IntVector3.Down]);
            var surfaceTypes = GetSurfaceForCells(desinationTerrains);
            if (surfaceTypes.Any(st => !_currentDragObject.Data.SurfaceTypes.Contains(st)))
            {
                _dropState = MarkerDropStates.Delete;
                return;
            }

            // Distinct objects already in the target cells; an object spanning several cells is
            // counted once.
            var cellObjects = new System.Collections.Generic.List<CellObject>();
            foreach (var cell in destinationCells)
            {
                var cellObject = cell.CellObject;
                if (cellObject != null && !cellObjects.Contains(cellObject))
                {
                    cellObjects.Add(cellObject);
                }
            }

            if (cellObjects.Count == 0)
            {
                _dropState = MarkerDropStates.Drop;
                return;
            }

            if (cellObjects.Count > 1)
            {
                _dropState = MarkerDropStates.Delete;
                return;
            }

            // Exactly one occupant: it becomes the second ingredient as a side effect of hovering,
            // and its position is recorded for a possible return.
            _currentDragObject2 = cellObjects[0] as BaseDragObject;
            _currentDragObject2StartPosition = _currentDragObject2.transform.position;

            var isCanCraft = RecipiesContainer.GetRecipeByIngredients(_currentDragObject.Id, _currentDragObject2.Id) != null;
            if (isCanCraft)
            {
                _dropState = MarkerDropStates.Craft;
            }
            else
            {
                _dropState = MarkerDropStates.UnsuccessfulCraft;
            }
        }

        /// <summary>
        /// Moves and colours one floor marker per target cell, up to the number of markers, using
        /// the current drop state.
        /// </summary>
        private void SetFloorMarkers(bool immediately)
        {
            var movePosition = GetMovePosition();
            for (int i = 0; i < _targetCellsIndexes.Length && i < _floorMarkers.Length; i++)
            {
                var cellIndex = _targetCellsIndexes[i];
                // The position is relative to the marker's target point, so each floor indicator
                // sits on its cell once the marker arrives there.
                var markerPosition = CellsContainer.GetCellPosition(cellIndex) - movePosition + FloorMarkerOffset;
                switch (_dropState)
                {
                    case MarkerDropStates.Drop:
                        _floorMarkers[i].material.color = ConfigMarker.ColorDrop;
                        break;
                    case MarkerDropStates.Craft:
                        _floorMarkers[i].material.color = ConfigMarker.ColorCraft;
                        break;
                    case MarkerDropStates.Delete:
                    case MarkerDropStates.DeleteOutsideBorders:
                    case MarkerDropStates.UnsuccessfulCraft:
                        _floorMarkers[i].material.color = ConfigMarker.ColorDelete;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // A marker already within 0.025 of its target on every axis is left alone, which
                // avoids restarting tweens on tiny differences.
                var offset = Vector3.one * 0.025f;
                var minPosition = markerPosition - offset;
                var maxPosition = markerPosition + offset;
                var currentPosition = _floorMarkers[i].transform.localPosition;
                if (currentPosition.x >= minPosition.x &&
                    currentPosition.y >= minPosition.y &&
                    currentPosition.z >= minPosition.z &&
                    currentPosition.x <= maxPosition.x &&
                    currentPosition.y <= maxPosition.y &&
                    currentPosition.z <= maxPosition.z)
                {
                    continue;
                }

                if (immediately)
                {
                   _floorMarkers[i].transform.localPosition = markerPosition;
                    continue;
                }
                
                // The animated path moves only the Y coordinate; X and Z are written only in the
                // immediate branch.
                _floorMarkers[i].transform.DOLocalMoveY(markerPosition.y, ConfigMarker.DurationMove);
            }
        }

        private void SetBeam()
        {
            switch (_dropState)
            {
                case MarkerDropStates.Drop:
                    Beam = _beamDrop;
                    break;
                case MarkerDropStates.Craft:
                    Beam = _beamCraft;
                    break;
                case MarkerDropStates.Delete:
                case MarkerDropStates.DeleteOutsideBorders:
                case MarkerDropStates.UnsuccessfulCraft:
                    Beam = _beamError;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Empty or missing cells count as Air, a drag object gives its own SurfaceType, and any
        /// other cell object gives Unknown.
        /// </summary>
        private System.Collections.Generic.IEnumerable<SurfaceType> GetSurfaceForCells(System.Collections.Generic.IEnumerable<Cell> cells)
        {
            return cells.Select(cell => cell == null                    ? SurfaceType.Air
                                     : cell.CellObject == null          ? SurfaceType.Air
                                     : cell.CellObject is BaseDragObject ? ((BaseDragObject)cell.CellObject).Data.SurfaceType
                                     : SurfaceType.Unknown);
        }

        /// <summary>
        /// Averages the target cell positions and lifts the result to the highest cell. For
        /// example, cells at (0,0,0) and (1,1,0) give (0.5,1,0). Requires _targetCellsIndexes to be
        /// set.
        /// </summary>
        private Vector3 GetMovePosition()
        {
            var cellsPositions = _targetCellsIndexes.Select(tci => CellsContainer.GetCellPosition(tci)).ToArray();
            var movePosition = Vector3.zero;
            foreach (var cellPosition in cellsPositions)
            {
                movePosition += cellPosition;
            }

            return (movePosition / cellsPositions.Length).SetY(cellsPositions.Select(cp => cp.y).Max());
        }

        /// <summary>
        /// Uses the same state-to-animation mapping as StartTimer but with a caller-given duration
        /// and without special handling of terrain.
        /// </summary>
        private void EndDropAnimation(float duration)
        {
            switch (_dropState)
            {
                case MarkerDropStates.Drop:
                    MoveDragObjectToGround(duration);
                    break;
                case MarkerDropStates.Craft:
                    MoveIngridientsToUfo(duration);
                    break;
                case MarkerDropStates.Delete:
                case MarkerDropStates.DeleteOutsideBorders:
                case MarkerDropStates.UnsuccessfulCraft:
                    MoveDragObjectToUfo(duration);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Medium and Big both enable every marker, matching SetCells, which gives any size other
        /// than Small a four-cell footprint.
        /// </summary>
        private void SetFloorMarkersActive()
        {
            switch (_size)
            {
                case MarkerTargetSize.Small:
                    _floorMarkers[0].gameObject.SetActive(true);
                    for (var i = 1; i < _floorMarkers.Length; i++)
                    {
                        _floorMarkers[i].gameObject.SetActive(false);
                    }

                    break;
                case MarkerTargetSize.Medium:
                case MarkerTargetSize.Big:
                    foreach (var markerMesh in _floorMarkers)
                    {
                        markerMesh.gameObject.SetActive(true);
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}

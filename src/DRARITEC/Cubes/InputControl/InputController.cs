/*
 * Turns touches into game actions with a per-frame state machine: Update snapshots Input.touches,
 * and UpdateState dispatches on the current InputStates value to a handler that reads the touches,
 * raycasts the scene or event system, and sets the next state. From Idle a touch becomes UI,
 * aiming at a drag object or click handler, dragging, or camera control. Dragging feeds cell
 * indexes and points to DragController; after a release, DraggingObjectsTimer uses 0.25 s UniRx
 * timers to tell a marker tap from a press that resumes dragging. One finger pans the camera, and
 * two fingers scale or rotate it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cubes.prototype;
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;
using DRARITEC.Cubes.UI;
using DRARITEC.MoveObject;
using DRARITEC.UI.Panel;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.Cubes.InputControl
{
    public class InputController : SceneObject
    {
        /// <summary>
        /// Transform names matched against raycast hits in UpdateDraggingObjectsTimer to detect
        /// presses on the floor and UFO markers.
        /// </summary>
        private const string FloorMarkerName = "Target1x1";
        private const string UfoMarkerName = "Ufo";
        /// <summary>
        /// Minimum summed pixel movement of both fingers since the stored positions before a
        /// two-finger gesture scales or rotates the camera.
        /// </summary>
        private const int RotatingScalingDeltaMin = 10;

        /// <summary>
        /// Set when PanelsController reports an icon moving to the game; Idle then goes straight to
        /// DraggingObjects, and the flag is cleared on the first dragging frame or on release.
        /// </summary>
        [HideInInspector] public bool IconToGame = false;
        
        private InputStates _state;

        public event Action<BaseDragObject> OnClickDragObject = (o) => {};
        public event Action OnTerrainDragClick = () => {};
        
        /// <summary>
        /// Pending UniRx timers; a non-null one means a press is being timed to tell a tap from a
        /// hold, and disposing it cancels its completion callback.
        /// </summary>
        private IDisposable _timerFloorMarkerClick;
        private IDisposable _timerUfoMarkerClick;
        private IDisposable _timerTerrainClick;
        /// <summary>
        /// Set once a marker tap has been acted on; UpdateDraggingObjectsTimer ignores input while
        /// either is true, until the State setter or ResetFloorMarker clears them.
        /// </summary>
        private bool _floorMarkerClicked;
        private bool _ufoMarkerClicked;
        /// <summary>
        /// True while a press on dragged terrain is under 0.25 s old, so a quick release drops the
        /// terrain.
        /// </summary>
        private bool _terrainDragClick;

        /// <summary>
        /// Recomputed on every held dragging frame; on release it routes the drop to
        /// DragController.OnClickUfoMarker instead of StopDrag.
        /// </summary>
        private bool _isRecycleBinTouch;
        
        private IDisposable _timerBdoTap;
        /// <summary>
        /// Object pressed in Idle, kept until the tap timer starts its drag or the touch ends as a
        /// click.
        /// </summary>
        private BaseDragObject _bdoTapped;
        private IClickHandler _clickHandler;

        /// <summary>
        /// Ground point under the panning finger at the last move, with that finger's id; null and
        /// -1 mean no anchor is set.
        /// </summary>
        private Vector3? _movePoint;
        /// <summary>
        /// Previous positions of the left and right finger, ordered by x, for scaling and rotating;
        /// null until the first two-finger frame.
        /// </summary>
        private Vector2? _touchPrevious;
        private Vector2? _touchPrevious2;
        /// <summary>
        /// Snapshot taken once per frame; the TouchPosition helpers read indexes 0 and 1, so
        /// callers check HasTouch or HasTouchSecond first.
        /// </summary>
        private Touch[] _touches = new Touch[] { };
        private RecycleBin _recycleBin;
        private int _movefingerId;


        [Dependency] public CellsContainer CellsContainer { get; private set; }
        [Dependency] public Camera Camera { get; private set; }
        [Dependency] public CameraGroup CameraGroup { get; private set; }
        [Dependency] public ConfigCamera ConfigCamera { get; private set; }
        [Dependency] public DragController DragController { get; private set; }
        [Dependency] public GameController GameController { get; private set; }
        [Dependency] public ResoursesController ResoursesController { get; private set; }
        [Dependency] public ConfigMarker ConfigMarker { get; private set; }
        [Dependency] public GroundBorderManager GroundBorderManager { get; private set; }
        [Dependency] public SceneController SceneController { get; private set; }
        [Dependency] public TutorialController TutorialController { get; private set; }

        public event Action<InputStates> OnInputStateChanged;

        private bool HasTouch { get { return _touches.Length > 0; } }
        private bool HasTouchSecond { get { return _touches.Length > 1; } }
        private Vector2 TouchPosition { get { return _touches[0].position; } }
        private Vector2 TouchPosition2 { get { return _touches[1].position; } }

        public InputStates State
        {
            get
            {
                return _state;
            }
            // Every change through the setter logs and raises OnInputStateChanged, and entering
            // DraggingObjectsTimer also clears both marker flags so a new release can be timed.
            // EndDrag and UpdateState write _state directly and skip all of this.
            private set
            {
                _state = value;
                Debug.LogFormat("InputController State = {0}", _state);
                if (OnInputStateChanged != null)
                    OnInputStateChanged (value);
                if (_state == InputStates.DraggingObjectsTimer)
                {
                    _floorMarkerClicked = false;
                    _ufoMarkerClicked = false;
                }
            }
        }

        private RecycleBin RecycleBin { get { return _recycleBin ?? (_recycleBin = FindObjectOfType<RecycleBin>()); } }

        /// <summary>
        /// OnDestroy removes this handler from the static event again.
        /// </summary>
        private void Start()
        {
            PanelsController.OnIconMoveToGame += OnIconMoveToGame;
        }

        private void OnDestroy()
        {
            PanelsController.OnIconMoveToGame -= OnIconMoveToGame;
        }

        private void OnIconMoveToGame(IconController iconController)
        {
            IconToGame = true;
        }

        /// <summary>
        /// Touches are read before the state step, so every handler in one frame sees the same
        /// snapshot.
        /// </summary>
        private void Update()
        {
            _touches = Input.touches;

            UpdateState();
        }

        /// <summary>
        /// Acts only while dragging; DraggingEnded becomes Idle on the next frame, and since the
        /// field is written directly no state event is raised.
        /// </summary>
        public void EndDrag()
        {
            if (State != InputStates.DraggingObjects && State != InputStates.DraggingObjectsTimer)
                return;

            _state = InputStates.DraggingEnded;
            Debug.Log("State " + _state);
        }

        public void ResetFloorMarker()
        {
            _floorMarkerClicked = false;
        }

        /// <summary>
        /// Blocked ignores all input until SetBlockAfterCraft(false) changes the state.
        /// </summary>
        private void UpdateState()
        {
            switch (State)
            {
                case InputStates.DraggingEnded:
                    _state = InputStates.Idle;
                    break;
                
                case InputStates.Idle:
                    UpdateIdle();
                    break;

                case InputStates.AimingBdo:
                    UpdateAimingBdo();
                    break;

                case InputStates.AimingClickHandler:
                    UpdateAimingClickHandler();
                    break;

                case InputStates.Ui:
                    UpdateUi();
                    break;

                case InputStates.DraggingObjects:
                    UpdateDraggingObjects();
                    break;
                case InputStates.DraggingObjectsTimer:
                    UpdateDraggingObjectsTimer();
                    break;

                case InputStates.CameraControlling:
                    UpdateCameraControlling();
                    break;

                case InputStates.Blocked:
                    //do nothing
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void UpdateIdle()
        {
            if (!HasTouch)
                return;

            Vector2 touch = TouchPosition;

            if (IsUiTouch(touch))
            {
                State = InputStates.Ui;
                return;
            }

            if (IconToGame)
            {
                State = InputStates.DraggingObjects;
                return;
            }

            // Hits are sorted nearest first, so the closest drag object or click handler decides
            // the new state; with no such hit the touch controls the camera.
            var hits = GetHits();

            foreach (var hit in hits)
            {
                BaseDragObject bdo = hit.transform.GetComponent<BaseDragObject>();

                // Drag objects are considered when the tutorial exists and is complete, or when it
                // is at its drop step; otherwise the hit falls through to the click-handler check.
                if (TutorialController && TutorialController.IsTutorialComplete || TutorialController.IsDropStep)
                {
                    if (bdo)
                    {
                        // A non-target object during a tutorial leaves the state Idle, so the
                        // touch is checked again next frame.
                        if (TutorialController.TargetDragObject && bdo != TutorialController.TargetDragObject)
                        {
                            return;
                        }
                        var firstCell = bdo.Cells[0];
                        var bdoIndex = firstCell.Index;

                        // Only an object with nothing above its first cell can be picked up; a
                        // covered one turns the touch into camera control.
                        if (CellsContainer.IsEmptyAbove(bdoIndex))
                        {
                            // If the finger stays on the object for DurationTapToDrag seconds, the
                            // timer starts the drag using the index and hit point from this first
                            // frame, both captured by the closure.
                            _timerBdoTap = Observable.Timer(TimeSpan.FromSeconds(ConfigMarker.DurationTapToDrag))
                                .DoOnCompleted(() =>
                                {
                                    _bdoTapped.UpdateAllBottomCells();
                                    DragController.StartDrag(_bdoTapped, bdoIndex, hit.point, false);
                                    _bdoTapped = null;
                                    State = InputStates.DraggingObjects;
                                }).Subscribe();

                            _bdoTapped = bdo;
                            State = InputStates.AimingBdo;
                        }
                        else
                        {
                            State = InputStates.CameraControlling;
                        }

                        return;
                    }
                }

                IClickHandler clickHandler = hit.transform.GetComponent<IClickHandler>();
                if (clickHandler != null)
                {
                    _clickHandler = clickHandler;
                    State = InputStates.AimingClickHandler;
                    return;
                }
            }
            State = InputStates.CameraControlling;
        }
        
        /// <summary>
        /// Releasing before the tap timer fires cancels it and counts as a click on the object.
        /// </summary>
        private void UpdateAimingBdo()
        {
            if (!HasTouch)
            {
                _timerBdoTap.Dispose();

                _bdoTapped.Click();
                OnClickDragObject.Invoke(_bdoTapped);

                _bdoTapped = null;
                State = InputStates.Idle;
                return;
            }

            var hits = GetHits();
            // FirstOrDefault on the RaycastHit struct yields a default hit with a null transform
            // when no drag object is under the finger, which the check below treats as sliding
            // off.
            var bdoHit = hits.FirstOrDefault(h => h.transform.GetComponent<BaseDragObject>() != null);

            var bdoTransform = bdoHit.transform;
            if (!bdoTransform || bdoTransform != _bdoTapped.transform)
            {
                _timerBdoTap.Dispose();

                _bdoTapped = null;
                State = InputStates.CameraControlling;

                return;
            }

            // A second finger cancels the pick-up and hands the gesture to camera control.
            if (HasTouchSecond)
            {
                _timerBdoTap.Dispose();
                
                _bdoTapped = null;
                State = InputStates.CameraControlling;
            }
        }

        /// <summary>
        /// Release over the same handler clicks it; sliding off returns to Idle without a click,
        /// and a second finger switches to camera control.
        /// </summary>
        private void UpdateAimingClickHandler()
        {
            if (!HasTouch)
            {
                _clickHandler.Click();
                _clickHandler = null;
                State = InputStates.Idle;
                return;
            }

            var hits = GetHits();
            bool handlerMissed = hits.All(h => h.transform.GetComponent<IClickHandler>() != _clickHandler);

            if (handlerMissed)
            {
                _clickHandler = null;
                State = InputStates.Idle;
                return;
            }

            if (HasTouchSecond)
            {
                _clickHandler = null;
                State = InputStates.CameraControlling;
            }
        }

        /// <summary>
        /// Stays in Ui while the first touch is over an event-system target; release or moving off
        /// it returns to Idle.
        /// </summary>
        private void UpdateUi()
        {
            if (!HasTouch)
            {
                State = InputStates.Idle;
                return;
            }

            if (!IsUiTouch(TouchPosition))
            {
                State = InputStates.Idle;
            }
        }

        /// <summary>
        /// On release: an icon drag just returns to Idle; a release over the recycle bin goes to
        /// DragController.OnClickUfoMarker; otherwise the drag stops and the state waits for a
        /// marker tap. A terrain press younger than 0.25 s then drops the terrain, unless the
        /// tutorial controls the marker timer, in which case OnTerrainDragClick fires instead.
        /// </summary>
        private void UpdateDraggingObjects()
        {
            if (!HasTouch)
            {
                if (IconToGame)
                {
                    IconToGame = false;
                    State = InputStates.Idle;
                    return;
                }

                if (_isRecycleBinTouch)
                {
                    _isRecycleBinTouch = false;
                    State = InputStates.Idle;
                    DragController.OnClickUfoMarker();
                    return;
                }

                // Setting the state before StopDrag clears the marker flags and notifies listeners
                // first.
                State = InputStates.DraggingObjectsTimer;
                DragController.StopDrag();

                if (!_terrainDragClick)
                {
                    return;
                }

                if (TutorialController.TutorialMarkerTimerControl)
                {
                    OnTerrainDragClick.Invoke();
                    return;
                }

                _terrainDragClick = false;
                _timerTerrainClick.Dispose();
                DragController.DropTerrain();

                return;
            }
            
            IconToGame = false;
            _isRecycleBinTouch = IsRecycleBinTouch(TouchPosition);
            
            var hits = GetHits();

            // The nearest terrain hit wins: the target index is the first non-terrain cell above
            // that terrain's first cell.
            foreach (var hit in hits)
            {
                BaseDragObject dragObject = hit.transform.GetComponent<BaseDragObject>();
                if (dragObject)
                {
                    if (dragObject.ElementType == ElementTypes.Terrain)
                    {
                        Cell anyBottomCell = dragObject.Cells[0];
                        IntVector3 terrainIndex = CellsContainer.GetNotTerrainCellIndexAbove(anyBottomCell.Index);
                        DragController.Dragging(terrainIndex, hit.point);
                        return;
                    }
                }
            }

            //не удалось найти другой объект - по нулевой плоскости
            Vector3 groundPoint = GetZeroYTouchPosition();
            IntVector3 cellIndex = CellsContainer.GetCellIndex(groundPoint);
            DragController.Dragging(cellIndex, groundPoint);
        }

        /// <summary>
        /// After a release the dragged object waits here. A new press on the UFO or floor marker
        /// starts a 0.25 s timer: releasing before it fires is a tap (OnClickUfoMarker or
        /// OnClickFloorMarker), while completion resumes dragging. A press anywhere else resumes
        /// dragging at once.
        /// </summary>
        private void UpdateDraggingObjectsTimer()
        {
            if (_floorMarkerClicked || _ufoMarkerClicked)
                return;

            if (!HasTouch)
            {
                if (_timerFloorMarkerClick != null)
                {
                    _timerFloorMarkerClick.Dispose();
                    _timerFloorMarkerClick = null;
                    // Under tutorial timer control the floor-marker timer is cancelled but the tap
                    // is ignored.
                    if (TutorialController && TutorialController.TutorialMarkerTimerControl)
                    {
                        return;
                    }
                    _floorMarkerClicked = true;
                    DragController.OnClickFloorMarker();
                }
                else if (_timerUfoMarkerClick != null)
                {
                    // Under tutorial delete control the UFO timer is left running, so its
                    // completion resumes dragging instead of deleting.
                    if (TutorialController && TutorialController.TutorialMarkerDeleteControl)
                    {
                        return;
                    }
                    _timerUfoMarkerClick.Dispose();
                    _timerUfoMarkerClick = null;
                    _ufoMarkerClicked = true;
                    DragController.OnClickUfoMarker();
                }
                return;
            }

            if (IsUiTouch(TouchPosition))
                return;

            var hits = GetHits();

            // While a marker timer runs, a held touch just waits for the timer's outcome.
            if (_timerFloorMarkerClick != null || _timerUfoMarkerClick != null)
                return;

            var ufoMarkerHits = hits.Where(h => h.transform.name == UfoMarkerName);
            if (ufoMarkerHits.Any() && !TutorialController.TutorialMarkerDeleteControl)
            {
                const float TIME = 0.25f;
                _timerUfoMarkerClick = Observable.Timer(TimeSpan.FromSeconds(TIME)).DoOnCompleted(() =>
                {
                    _timerUfoMarkerClick = null;
                    ContinueDragging();
                }).Subscribe();

                return;
            }

            // Terrain is checked before the floor marker, so dragged terrain never times a
            // floor-marker tap; instead _terrainDragClick marks the first 0.25 s for a possible
            // drop on release.
            if (DragController.DraggedObject.ElementType == ElementTypes.Terrain)
            {
                _terrainDragClick = true;
                const float TIME = 0.25f;
                _timerTerrainClick = Observable.Timer(TimeSpan.FromSeconds(TIME)).DoOnCompleted(() =>
                {
                    _terrainDragClick = false;
                }).Subscribe();
                ContinueDragging();
                return;
            }

            var floorMarkerHits = hits.Where(h => h.transform.name == FloorMarkerName);
            if (floorMarkerHits.Any())
            {
                const float TIME = 0.25f;
                _timerFloorMarkerClick = Observable.Timer(TimeSpan.FromSeconds(TIME)).DoOnCompleted(() =>
                {
                    _timerFloorMarkerClick = null;
                    ContinueDragging();
                })
                .Subscribe();
                
                return;
            }

            ContinueDragging();
        }

        /// <summary>
        /// In AR mode camera control ends at once; leaving clears both anchors so the next gesture
        /// starts fresh.
        /// </summary>
        private void UpdateCameraControlling()
        {
            if (!HasTouch || SceneController.IsAr)
            {
                State = InputStates.Idle;
                ResetMove();
                ResetRotate();
                return;
            }

            if (HasTouchSecond)
            {
                CameraScaleRotate();
            }
            else
            {
                CameraMove();
            }
        }

        /// <summary>
        /// The axis with more combined finger travel picks the gesture: mostly horizontal scales,
        /// mostly vertical rotates. Example: moves of (8,2) and (-6,1) give 14 horizontal against 3
        /// vertical, and 14 exceeds 10, so the camera scales. Below the threshold the previous
        /// positions are kept, so slow motion adds up across frames.
        /// </summary>
        private void CameraScaleRotate()
        {
            ResetMove();

            Vector2[] orderedByX = GetTwoTouchesOrderedByX();

            if (_touchPrevious == null || _touchPrevious2 == null)
            {
                _touchPrevious = orderedByX[0];
                _touchPrevious2 = orderedByX[1];
                return;
            }

            Vector2 delta0 = orderedByX[0] - (Vector2) _touchPrevious;
            Vector2 delta1 = orderedByX[1] - (Vector2) _touchPrevious2;

            float deltaAbsX = Mathf.Abs(delta0.x) + Mathf.Abs(delta1.x);
            float deltaAbsY = Mathf.Abs(delta0.y) + Mathf.Abs(delta1.y);

            if (deltaAbsX > deltaAbsY)
            {
                if (deltaAbsX > RotatingScalingDeltaMin)
                {
                    CameraScale();
                }
            }
            else
            {
                if (deltaAbsY > RotatingScalingDeltaMin)
                {
                    CameraRotate();
                }
            }
        }

        private void CameraScale()
        {
            if (!HasTouchSecond)
            {
                State = InputStates.CameraControlling;
                return;
            }

            float deltaOldX = Mathf.Abs(_touchPrevious.Value.x - _touchPrevious2.Value.x);
            float deltaNewX = Mathf.Abs(TouchPosition.x - TouchPosition2.x);
            // Positive when the fingers close: going from 160 px apart to 100 px apart gives 60,
            // which is multiplied by SensitivityScaling and passed to AddToCameraPositionY.
            float deltaAbs = deltaOldX - deltaNewX;
            float deltaScaling = deltaAbs*ConfigCamera.SensitivityScaling;
            CameraGroup.AddToCameraPositionY(deltaScaling);
            Vector2[] twoVectors = GetTwoTouchesOrderedByX();
            _touchPrevious = twoVectors[0];
            _touchPrevious2 = twoVectors[1];
        }

        private void CameraRotate()
        {
            if (!HasTouchSecond)
            {
                State = InputStates.CameraControlling;
                return;
            }

            Vector2[] twoVectors = GetTwoTouchesOrderedByX();

            // Each vector spans a fixed 500 in x between the left and right finger heights, so
            // only their y difference sets the angle. Example: old heights 200 and 200 give
            // (500,0), new heights 200 and 300 give (500,100), about 11.3 degrees before
            // sensitivity; the sign of the cross product's z picks the direction.
            Vector2 vectorDeltaOld = new Vector2(500, _touchPrevious2.Value.y) - new Vector2(0, _touchPrevious.Value.y);
            Vector2 vectorDeltaNew = new Vector2(500, twoVectors[1].y) - new Vector2(0, twoVectors[0].y);

            float deltaAngle = Vector2.Angle(vectorDeltaNew, vectorDeltaOld)*ConfigCamera.SensitivityRotating;

            if (Vector3.Cross(vectorDeltaNew, vectorDeltaOld).z > 0)
            {
                deltaAngle *= -1;
            }

            CameraGroup.AddToAngleY(deltaAngle);

            _touchPrevious = twoVectors[0];
            _touchPrevious2 = twoVectors[1];
        }

        private void ResetRotate()
        {
            _touchPrevious = null;
            _touchPrevious2 = null;
        }

        /// <summary>
        /// Index 0 is the leftmost touch, so _touchPrevious follows the left finger even if the
        /// touch order changes.
        /// </summary>
        private Vector2[] GetTwoTouchesOrderedByX()
        {
            return TouchPosition.x < TouchPosition2.x
                ? new Vector2[] {TouchPosition, TouchPosition2}
                : new Vector2[] {TouchPosition2, TouchPosition};
        }

        /// <summary>
        /// The first frame, or a new finger, only stores an anchor. Later frames move CameraGroup
        /// by the anchor minus the current ground point; moves under MovingDeltaMin are skipped
        /// without updating the anchor, so they add up.
        /// </summary>
        private void CameraMove()
        {
            ResetRotate();

            Vector3 point = GetZeroYTouchPosition();

            if (_movePoint == null || _touches[0].fingerId !=_movefingerId)
            {
                _movePoint = point;
                _movefingerId = _touches[0].fingerId;
                return;
            }

            Vector3 delta = (Vector3)_movePoint - point;
            if (Vector3.Distance(delta, Vector3.zero) < ConfigCamera.MovingDeltaMin)
            {
                return;
            }

            CameraGroup.Move(delta);

            // Re-sampled after the move because the camera has moved, so the same screen point now
            // maps to a new ground point.
            _movePoint = GetZeroYTouchPosition();
            _movefingerId = _touches[0].fingerId;
        }

        private void ResetMove()
        {
            _movePoint = null;
            _movefingerId = -1;
        }

        public void SetBlockAfterCraft(bool block)
        {
            // Unblocked, the marker's piece (the craft's result) is handled as after a release.
            State = block
                ? InputStates.Blocked
                : DragController.HasDrag ? InputStates.DraggingObjectsTimer : InputStates.Idle;
        }

        /// <summary>
        /// Any result from the event system's raycasters counts as a UI touch.
        /// </summary>
        private static bool IsUiTouch(Vector2 screenPosition)
        {
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem current = EventSystem.current;
            current.RaycastAll(new PointerEventData(current) { position = screenPosition }, results);
            return results.Count > 0;
        }

        private bool IsRecycleBinTouch(Vector2 screenPoint)
        {
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem current = EventSystem.current;
            current.RaycastAll(new PointerEventData(current) { position = screenPoint }, results);
            return results.Any(rr => rr.gameObject.GetComponent<RecycleBin>() != null);
        }

        /// <summary>
        /// Sorted by distance because Physics.RaycastAll returns hits in no guaranteed order.
        /// </summary>
        private RaycastHit[] GetHits()
        {
            return Physics.RaycastAll(Camera.ScreenPointToRay(TouchPosition)).OrderBy(h => h.distance).ToArray();
        }

        /// <summary>
        /// Intersects the touch ray with the horizontal plane at CellsContainer.StartPosition.y.
        /// Example: a camera at y=10, a plane at 0 and a ray direction y of -0.5 give distance 20,
        /// and 10 + (-0.5 × 20) = 0.
        /// </summary>
        private Vector3 GetZeroYTouchPosition()
        {
            var ray = Camera.ScreenPointToRay(TouchPosition);
            float distance = Mathf.Abs(Camera.transform.position.y - CellsContainer.StartPosition.y)/
                      Mathf.Abs(ray.direction.y);
            return Camera.transform.position + ray.direction*distance;
        }

        /// <summary>
        /// Runs a dragging frame immediately so the resumed drag is positioned in the same frame,
        /// even when called from a timer callback.
        /// </summary>
        private void ContinueDragging()
        {
            DragController.ContinueDrag();
            State = InputStates.DraggingObjects;
            UpdateDraggingObjects();
        }
    }
}

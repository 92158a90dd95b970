// Stand-in for the Unity engine (UnityEngine.EventSystems): headless EventSystem: UI hit test, and pointer events that the host program drives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Hit test: every enabled Graphic with raycastTarget on an active scene object whose screen rect
    /// (RectTransform) holds the point, unless an enabled CanvasGroup above it has blocksRaycasts off or a Canvas
    /// above it is disabled; topmost first (hierarchy draw order: later siblings and deeper children on top).
    /// Pointer events: the host calls Click / PointerDown / PointerUp / BeginDrag / Drag / EndDrag between frames;
    /// events go, as with Unity's ExecuteEvents, to every enabled component of the nearest object (self or a
    /// parent) that handles them; a handler's exception is logged with Debug.LogError. Press: enter, pointer down
    /// (pointerPress = that handler, else the click handler). Move: delta, exit/enter, begin drag once the pointer
    /// has moved DragThreshold pixels (on a drag other than the pressed object, pointer up goes to the pressed one
    /// and the click is off), drag. Release: pointer up; a click when the click handler under the pointer is
    /// pointerPress; else drop on the object under the pointer if dragging; end drag; exit (a lifted touch).
    /// These helpers do not set Input: the host sets Input's touches itself for the world side of the game.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public const float DragThreshold = 10f;

        private static readonly List<EventSystem> EnabledSystems = new List<EventSystem>();
        private static EventSystem _current;

        private PointerEventData _pointer;

        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    EnabledSystems.RemoveAll(s => s == null);
                    _current = EnabledSystems.Count > 0 ? EnabledSystems[EnabledSystems.Count - 1] : null;
                }
                return _current;
            }
            set { _current = value; }
        }

        private void OnEnable()
        {
            EnabledSystems.Remove(this);
            EnabledSystems.Add(this);
            _current = this;
        }

        private void OnDisable()
        {
            EnabledSystems.Remove(this);
            if (_current == this)
            {
                _current = null;
            }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in HitTest(eventData.position))
            {
                raycastResults.Add(new RaycastResult { gameObject = go });
            }
        }

        // ---- Host helpers ----

        /// <summary>The topmost hit-tested UI object at a screen point, or null.</summary>
        public GameObject ObjectAt(Vector2 screenPosition) => HitTest(screenPosition).FirstOrDefault();

        /// <summary>The screen centre of a UI object (its RectTransform's screen rect; else its position's x, y).</summary>
        public static Vector2 ScreenPointOf(GameObject go)
        {
            RectTransform rt = go.transform as RectTransform;
            if (rt != null)
            {
                Rect r = rt.ScreenRect;
                return new Vector2(r.x + r.width / 2f, r.y + r.height / 2f);
            }
            Vector3 p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        /// <summary>Press and release on this object (at its centre, whatever covers it); true if a click handler got the click.</summary>
        public bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            Vector2 p = ScreenPointOf(go);
            Press(p, go);
            bool clicked = _pointer.pointerPress != null && _pointer.pointerPress == GetHandler<IPointerClickHandler>(go);
            Release(p, go);
            return clicked;
        }

        /// <summary>Presses on whatever is topmost at the point (hold it over frames, then PointerUp).</summary>
        public void PointerDown(Vector2 screenPosition) => Press(screenPosition, ObjectAt(screenPosition));

        /// <summary>Presses on this object at its centre, whatever covers it.</summary>
        public void PointerDown(GameObject go) => Press(ScreenPointOf(go), go);

        /// <summary>Moves the pressed pointer here (if it moved), then releases it.</summary>
        public void PointerUp(Vector2 screenPosition) => Release(screenPosition, ObjectAt(screenPosition));

        /// <summary>Releases the pressed pointer where it is.</summary>
        public void PointerUp()
        {
            if (_pointer != null)
            {
                PointerUp(_pointer.position);
            }
        }

        /// <summary>Presses at the point and begins dragging the drag handler there at once (no threshold).</summary>
        public void BeginDrag(Vector2 screenPosition)
        {
            PointerDown(screenPosition);
            if (_pointer != null && _pointer.pointerDrag != null && !_pointer.dragging)
            {
                StartDrag(_pointer);
            }
        }

        /// <summary>Presses on this object at its centre and begins dragging its drag handler at once.</summary>
        public void BeginDrag(GameObject go)
        {
            PointerDown(go);
            if (_pointer != null && _pointer.pointerDrag != null && !_pointer.dragging)
            {
                StartDrag(_pointer);
            }
        }

        /// <summary>Moves the pressed pointer to the point: exit/enter, begin drag past the threshold, drag.</summary>
        public void Drag(Vector2 screenPosition) => Move(screenPosition, ObjectAt(screenPosition));

        /// <summary>Moves to the point, then releases: pointer up, click or drop, end drag.</summary>
        public void EndDrag(Vector2 screenPosition) => PointerUp(screenPosition);

        // ---- Pointer processing ----

        private void Press(Vector2 position, GameObject over)
        {
            if (_pointer != null)
            {
                PointerUp();
            }
            PointerEventData e = new PointerEventData(this)
            {
                position = position,
                pressPosition = position,
                delta = Vector2.zero,
                eligibleForClick = true
            };
            _pointer = e;
            UpdateEnter(e, over);
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(e));
            if (pressed == null)
            {
                pressed = GetHandler<IPointerClickHandler>(over);
            }
            e.pointerPress = pressed;
            e.pointerDrag = GetHandler<IDragHandler>(over);
        }

        private void Move(Vector2 position, GameObject over)
        {
            PointerEventData e = _pointer;
            if (e == null)
            {
                return;
            }
            e.delta = position - e.position;
            e.position = position;
            UpdateEnter(e, over);
            if (e.pointerDrag != null && !e.dragging && (position - e.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                StartDrag(e);
            }
            if (e.dragging && e.pointerDrag != null)
            {
                Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
            }
        }

        private static void StartDrag(PointerEventData e)
        {
            Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
            e.dragging = true;
            if (e.pointerPress != e.pointerDrag)
            {
                Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                e.eligibleForClick = false;
                e.pointerPress = null;
            }
        }

        private void Release(Vector2 position, GameObject over)
        {
            PointerEventData e = _pointer;
            if (e == null)
            {
                return;
            }
            if (position != e.position)
            {
                Move(position, over);
            }
            Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            GameObject clickHandler = GetHandler<IPointerClickHandler>(over);
            if (e.pointerPress != null && e.pointerPress == clickHandler && e.eligibleForClick)
            {
                Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
            }
            else if (e.pointerDrag != null && e.dragging)
            {
                ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(e));
            }
            e.eligibleForClick = false;
            e.pointerPress = null;
            if (e.pointerDrag != null && e.dragging)
            {
                Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            }
            e.dragging = false;
            e.pointerDrag = null;
            UpdateEnter(e, null);
            _pointer = null;
        }

        /// <summary>Exit to the old object and its parents up to the common one, then enter to the new chain.</summary>
        private static void UpdateEnter(PointerEventData e, GameObject newEnter)
        {
            GameObject old = e.pointerEnter;
            if (old == newEnter)
            {
                return;
            }
            Transform common = null;
            if (old != null && newEnter != null)
            {
                for (Transform t = newEnter.transform; t != null && common == null; t = t.parent)
                {
                    for (Transform o = old.transform; o != null; o = o.parent)
                    {
                        if (o == t)
                        {
                            common = t;
                            break;
                        }
                    }
                }
            }
            if (old != null)
            {
                for (Transform t = old.transform; t != null && t != common; t = t.parent)
                {
                    Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(e));
                }
            }
            e.pointerEnter = newEnter;
            if (newEnter != null)
            {
                for (Transform t = newEnter.transform; t != null && t != common; t = t.parent)
                {
                    Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(e));
                }
            }
        }

        // ---- Hit test ----

        private static List<GameObject> HitTest(Vector2 point)
        {
            LayoutGroup.RebuildChanged();
            List<GameObject> roots = Engine.SceneRoots();
            List<KeyValuePair<List<int>, GameObject>> hits = new List<KeyValuePair<List<int>, GameObject>>();
            foreach (Graphic graphic in Object.FindObjectsOfType<Graphic>())
            {
                if (!graphic.IsActive() || !graphic.raycastTarget)
                {
                    continue;
                }
                RectTransform rt = graphic.transform as RectTransform;
                if (rt == null || !Inside(rt.ScreenRect, point) || !ReachesRaycasts(rt))
                {
                    continue;
                }
                hits.Add(new KeyValuePair<List<int>, GameObject>(DrawOrder(rt, roots), graphic.gameObject));
            }
            hits.Sort((a, b) => CompareOrder(b.Key, a.Key));
            return hits.Select(h => h.Value).Distinct().ToList();
        }

        private static bool Inside(Rect r, Vector2 p) =>
            p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height;

        private static bool ReachesRaycasts(Transform t)
        {
            for (Transform p = t; p != null; p = p.parent)
            {
                CanvasGroup group = p.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
                Canvas canvas = p.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Sibling indices from the root down; the root's place is its order among the scene's roots.</summary>
        private static List<int> DrawOrder(Transform t, List<GameObject> roots)
        {
            List<int> order = new List<int>();
            Transform p = t;
            for (; p.parent != null; p = p.parent)
            {
                order.Insert(0, p.GetSiblingIndex());
            }
            order.Insert(0, roots.IndexOf(p.gameObject));
            return order;
        }

        private static int CompareOrder(List<int> a, List<int> b)
        {
            for (int i = 0; i < Math.Min(a.Count, b.Count); i++)
            {
                if (a[i] != b[i])
                {
                    return a[i].CompareTo(b[i]);
                }
            }
            return a.Count.CompareTo(b.Count);
        }

        // ---- Dispatch (Unity's ExecuteEvents) ----

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return list;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour b) || b.enabled))
                {
                    list.Add(handler);
                }
            }
            return list;
        }

        private static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            foreach (T handler in Handlers<T>(go))
            {
                try
                {
                    call(handler);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.ToString());
                }
            }
        }

        private static GameObject GetHandler<T>(GameObject go) where T : class
        {
            if (go == null)
            {
                return null;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject handler = GetHandler<T>(go);
            if (handler != null)
            {
                Execute(handler, call);
            }
            return handler;
        }
    }
}

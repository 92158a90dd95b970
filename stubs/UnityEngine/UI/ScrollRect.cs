// Stand-in for the Unity engine (UnityEngine.UI): headless ScrollRect: drags move the content, then inertia and elastic bounds.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scrolls m_Content inside m_Viewport (or this object's own rect) in screen space. A drag moves the content
    /// by the pointer's offset from where the drag began (on the enabled axes). After the drag, with inertia, the
    /// content keeps its velocity, which decays by m_DecelerationRate per second; with MovementType.Elastic it
    /// springs back inside the viewport, with Clamped it never leaves it. Content no larger than the viewport
    /// rests at its left (horizontal) or top (vertical) edge.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        /// <summary>
        /// Unlike Unity's ScrollRect, there are no scrollbars, no scroll-wheel handling, no
        /// onValueChanged event and no verticalNormalizedPosition here.
        /// </summary>
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;

        private bool _dragging;
        private Vector2 _pointerStart;
        private Vector3 _contentStart;
        private Vector3 _previousContentPosition;
        private Vector2 _velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                if (m_Content == null)
                {
                    return 0f;
                }
                Rect c = m_Content.ScreenRect;
                Rect v = ViewRect;
                if (c.width <= v.width)
                {
                    return v.x > c.x ? 1f : 0f;
                }
                return (v.x - c.x) / (c.width - v.width);
            }
            set
            {
                if (m_Content == null)
                {
                    return;
                }
                Rect c = m_Content.ScreenRect;
                Rect v = ViewRect;
                float targetMin = v.x - value * (c.width - v.width);
                m_Content.position = m_Content.position + new Vector3(targetMin - c.x, 0f, 0f);
                _previousContentPosition = m_Content.position;
            }
        }

        private bool IsActiveHere => IsActive() && m_Content != null;

        private Rect ViewRect
        {
            get
            {
                RectTransform view = m_Viewport != null ? m_Viewport : transform as RectTransform;
                return view != null ? view.ScreenRect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Any pointer button starts a drag here, while Unity ignores drags not made with the
            // left button.
            if (!IsActiveHere)
            {
                return;
            }
            _velocity = Vector2.zero;
            _pointerStart = eventData.position;
            _contentStart = m_Content.position;
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActiveHere)
            {
                return;
            }
            Vector2 offset = eventData.position - _pointerStart;
            // With Elastic the content follows the pointer fully past the bounds, whereas Unity
            // damps the overshoot while dragging.
            m_Content.position = _contentStart + new Vector3(m_Horizontal ? offset.x : 0f, m_Vertical ? offset.y : 0f, 0f);
            if (m_MovementType == MovementType.Clamped)
            {
                m_Content.position = m_Content.position + (Vector3)BoundsOffset();
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }

        private void LateUpdate()
        {
            if (m_Content == null)
            {
                return;
            }
            float dt = Time.unscaledDeltaTime;
            Vector3 pos = m_Content.position;
            if (dt > 0f && !_dragging)
            {
                Vector2 offset = BoundsOffset();
                float x = pos.x;
                float y = pos.y;
                float vx = Settle(ref x, _velocity.x, offset.x, dt);
                float vy = Settle(ref y, _velocity.y, offset.y, dt);
                _velocity = new Vector2(vx, vy);
                pos = new Vector3(x, y, pos.z);
                m_Content.position = pos;
                if (m_MovementType == MovementType.Clamped)
                {
                    pos = pos + (Vector3)BoundsOffset();
                    m_Content.position = pos;
                }
            }
            else if (dt > 0f && m_Inertia)
            {
                Vector2 frameVelocity = new Vector2(pos.x - _previousContentPosition.x, pos.y - _previousContentPosition.y) / dt;
                _velocity = Vector2.Lerp(_velocity, frameVelocity, Math.Min(1f, dt * 10f));
            }
            else if (!m_Inertia)
            {
                _velocity = Vector2.zero;
            }
            _previousContentPosition = pos;
        }

        /// <summary>Moves one axis after a drag: back inside the bounds (elastic), else by the decaying velocity.</summary>
        private float Settle(ref float pos, float velocity, float offset, float dt)
        {
            if (m_MovementType == MovementType.Elastic && offset != 0f)
            {
                // Each frame moves a linear share of the offset, dt over m_Elasticity, rather than
                // Unity's SmoothDamp spring with m_Elasticity as its smooth time.
                float step = offset * Math.Min(1f, dt / Math.Max(m_Elasticity, 0.0001f));
                if (Math.Abs(offset - step) < 0.5f)
                {
                    pos += offset;
                    return 0f;
                }
                pos += step;
                return step / dt;
            }
            if (!m_Inertia)
            {
                return 0f;
            }
            velocity *= (float)Math.Pow(m_DecelerationRate, dt);
            if (Math.Abs(velocity) < 1f)
            {
                return 0f;
            }
            pos += velocity * dt;
            return velocity;
        }

        /// <summary>How far the content must move (screen pixels) to lie inside the viewport.</summary>
        private Vector2 BoundsOffset()
        {
            if (m_MovementType == MovementType.Unrestricted || m_Content == null)
            {
                return Vector2.zero;
            }
            Rect c = m_Content.ScreenRect;
            Rect v = ViewRect;
            float ox = 0f;
            float oy = 0f;
            if (m_Horizontal)
            {
                ox = AxisOffset(c.x, c.x + c.width, v.x, v.x + v.width, false);
            }
            if (m_Vertical)
            {
                oy = AxisOffset(c.y, c.y + c.height, v.y, v.y + v.height, true);
            }
            return new Vector2(ox, oy);
        }

        private static float AxisOffset(float cMin, float cMax, float vMin, float vMax, bool alignMax)
        {
            if (cMax - cMin <= vMax - vMin)
            {
                return alignMax ? vMax - cMax : vMin - cMin;
            }
            if (cMin > vMin)
            {
                return vMin - cMin;
            }
            if (cMax < vMax)
            {
                return vMax - cMax;
            }
            return 0f;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): headless RectTransform, Canvas, CanvasGroup, RectOffset and RectTransformUtility.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A UI transform. The headless UI is a Screen Space Overlay canvas: a RectTransform's world position is
    /// its centre in screen pixels, anchoredPosition is its local x/y, and its screen rect is
    /// sizeDelta * lossyScale around that centre (pivot and anchors are always the centre).
    /// </summary>
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 p = localPosition;
                return new Vector2(p.x, p.y);
            }
            set
            {
                localPosition = new Vector3(value.x, value.y, localPosition.z);
            }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Rect rect => new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y);

        /// <summary>Bottom-left, top-left, top-right, bottom-right, in screen pixels.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = ScreenRect;
            float z = position.z;
            fourCornersArray[0] = new Vector3(r.x, r.y, z);
            fourCornersArray[1] = new Vector3(r.x, r.y + r.height, z);
            fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, z);
            fourCornersArray[3] = new Vector3(r.x + r.width, r.y, z);
        }

        internal Rect ScreenRect
        {
            get
            {
                Vector3 c = position;
                Vector3 s = lossyScale;
                float w = m_SizeDelta.x * Math.Abs(s.x);
                float h = m_SizeDelta.y * Math.Abs(s.y);
                return new Rect(c.x - w / 2f, c.y - h / 2f, w, h);
            }
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    /// <summary>A disabled Canvas hides (and stops hit-testing) every graphic below it.</summary>
    public class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; }
        }
    }

    /// <summary>blocksRaycasts = false takes every graphic below it out of the EventSystem's hit test.</summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Math.Clamp(value, 0f, 1f); }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] private int m_Left;
        [SerializeField] private int m_Right;
        [SerializeField] private int m_Top;
        [SerializeField] private int m_Bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            m_Left = left;
            m_Right = right;
            m_Top = top;
            m_Bottom = bottom;
        }

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
    }

    public static class RectTransformUtility
    {
        /// <summary>The camera's screen point of a world point; with no camera the point's own x/y (overlay canvas).</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }
}

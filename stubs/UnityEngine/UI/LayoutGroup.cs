// Stand-in for the Unity engine (UnityEngine.UI): headless layout groups (vertical, horizontal, grid), ContentSizeFitter and AspectRatioFitter.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Places the active RectTransform children from the upper-left corner inwards (padding, then spacing
    /// between children; children keep their own sizeDelta; no force-expand). The layout is redone in
    /// LateUpdate, and before the EventSystem hit-tests, only when the children, their sizes or the group's
    /// size changed, so tweens on children last until the next change, as in Unity. A ContentSizeFitter on
    /// the same object (fit != Unconstrained) sets the group's own sizeDelta to the laid-out size.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        private int _lastSignature;

        public RectOffset padding
        {
            get { return m_Padding ?? (m_Padding = new RectOffset()); }
            set { m_Padding = value; }
        }

        /// <summary>Lays out every active group in the scenes that changed since its last layout.</summary>
        internal static void RebuildChanged()
        {
            foreach (LayoutGroup group in Object.FindObjectsOfType<LayoutGroup>())
            {
                if (group.IsActive())
                {
                    group.RebuildIfChanged();
                }
            }
        }

        private void LateUpdate()
        {
            RebuildIfChanged();
        }

        private void RebuildIfChanged()
        {
            RectTransform self = transform as RectTransform;
            if (self == null)
            {
                return;
            }
            List<RectTransform> children = ActiveChildren();
            int signature = Signature(self, children);
            if (signature == _lastSignature)
            {
                return;
            }
            Vector2 size = Arrange(self.sizeDelta, children);
            ContentSizeFitter fitter = GetComponent<ContentSizeFitter>();
            if (fitter != null && fitter.enabled)
            {
                Vector2 old = self.sizeDelta;
                self.sizeDelta = new Vector2(fitter.FitsHorizontal ? size.x : old.x, fitter.FitsVertical ? size.y : old.y);
                Arrange(self.sizeDelta, children);
            }
            _lastSignature = Signature(self, children);
        }

        /// <summary>Positions the children inside a group of the given size; returns the size they need.</summary>
        protected abstract Vector2 Arrange(Vector2 size, List<RectTransform> children);

        private List<RectTransform> ActiveChildren()
        {
            List<RectTransform> list = new List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform child = transform.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeSelf)
                {
                    list.Add(child);
                }
            }
            return list;
        }

        private static int Signature(RectTransform self, List<RectTransform> children)
        {
            HashCode hash = new HashCode();
            hash.Add(self.sizeDelta.x);
            hash.Add(self.sizeDelta.y);
            foreach (RectTransform child in children)
            {
                hash.Add(RuntimeHelpers.GetHashCode(child));
                hash.Add(child.sizeDelta.x);
                hash.Add(child.sizeDelta.y);
            }
            return hash.ToHashCode();
        }

        protected static void Place(RectTransform child, float left, float top, Vector2 groupSize, Vector2 childSize)
        {
            child.anchoredPosition = new Vector2(-groupSize.x / 2f + left + childSize.x / 2f, groupSize.y / 2f - top - childSize.y / 2f);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override Vector2 Arrange(Vector2 size, List<RectTransform> children)
        {
            float x = padding.left;
            float height = 0f;
            for (int i = 0; i < children.Count; i++)
            {
                Vector2 childSize = children[i].sizeDelta;
                Place(children[i], x, padding.top, size, childSize);
                x += childSize.x + (i < children.Count - 1 ? m_Spacing : 0f);
                height = Math.Max(height, childSize.y);
            }
            return new Vector2(x + padding.right, padding.top + height + padding.bottom);
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override Vector2 Arrange(Vector2 size, List<RectTransform> children)
        {
            float y = padding.top;
            float width = 0f;
            for (int i = 0; i < children.Count; i++)
            {
                Vector2 childSize = children[i].sizeDelta;
                Place(children[i], padding.left, y, size, childSize);
                y += childSize.y + (i < children.Count - 1 ? m_Spacing : 0f);
                width = Math.Max(width, childSize.x);
            }
            return new Vector2(padding.left + width + padding.right, y + padding.bottom);
        }
    }

    /// <summary>Rows of cellSize cells, as many per row as the group's width holds (at least one); sets each child's size to cellSize.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        protected override Vector2 Arrange(Vector2 size, List<RectTransform> children)
        {
            float inner = size.x - padding.left - padding.right;
            // The column count always comes from the width; Unity's constraint, startCorner and
            // startAxis settings have no counterpart here.
            int columns = Math.Max(1, (int)Math.Floor((inner + m_Spacing.x) / Math.Max(1f, m_CellSize.x + m_Spacing.x)));
            ContentSizeFitter fitter = GetComponent<ContentSizeFitter>();
            if (fitter != null && fitter.enabled && fitter.FitsHorizontal)
            {
                // Here all children go in one row, while Unity's flexible grid takes its preferred
                // width from about the square root of the child count.
                columns = Math.Max(1, children.Count);
            }
            for (int i = 0; i < children.Count; i++)
            {
                children[i].sizeDelta = m_CellSize;
                float left = padding.left + (i % columns) * (m_CellSize.x + m_Spacing.x);
                float top = padding.top + (i / columns) * (m_CellSize.y + m_Spacing.y);
                Place(children[i], left, top, size, m_CellSize);
            }
            int rows = (children.Count + columns - 1) / columns;
            int cols = Math.Min(columns, children.Count);
            return new Vector2(
                padding.left + padding.right + cols * m_CellSize.x + Math.Max(0, cols - 1) * m_Spacing.x,
                padding.top + padding.bottom + rows * m_CellSize.y + Math.Max(0, rows - 1) * m_Spacing.y);
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2
        }

        [SerializeField] private FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] private FitMode m_VerticalFit = FitMode.Unconstrained;

        /// <summary>
        /// MinSize and PreferredSize act alike here and both fit to the laid-out size, while Unity
        /// fits MinSize to the minimum size and PreferredSize to the preferred size; nor are
        /// horizontalFit and verticalFit exposed as in Unity.
        /// </summary>
        internal bool FitsHorizontal => m_HorizontalFit != FitMode.Unconstrained;

        internal bool FitsVertical => m_VerticalFit != FitMode.Unconstrained;
    }

    public class AspectRatioFitter : UIBehaviour
    {
        /// <summary>
        /// Only stores the ratio and never resizes anything, while Unity's fitter sets the rect's
        /// width or height from it according to its aspect mode.
        /// </summary>
        [SerializeField] private float m_AspectRatio = 1f;

        public float aspectRatio
        {
            get { return m_AspectRatio; }
            set { m_AspectRatio = value; }
        }
    }
}

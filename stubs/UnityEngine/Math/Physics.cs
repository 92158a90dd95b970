// Stand-in for the Unity engine (UnityEngine): box colliders and raycasts against their world bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // The box in the collider's local space; a plain collider is a unit cube.
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;

        // The world axis-aligned box that holds the (scaled, rotated) local box.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Quaternion rotation = t.rotation;
                Vector3 center = t.position + rotation * Vector3.Scale(LocalCenter, scale);
                Vector3 half = Vector3.Scale(LocalSize, scale) * 0.5f;
                Matrix4x4 r = Matrix4x4.Rotate(rotation);
                var extents = new Vector3(
                    Math.Abs(r.m00 * half.x) + Math.Abs(r.m01 * half.y) + Math.Abs(r.m02 * half.z),
                    Math.Abs(r.m10 * half.x) + Math.Abs(r.m11 * half.y) + Math.Abs(r.m12 * half.z),
                    Math.Abs(r.m20 * half.x) + Math.Abs(r.m21 * half.y) + Math.Abs(r.m22 * half.z));
                return new Bounds(center, extents * 2f);
            }
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Vector3 LocalCenter => m_Center;
        internal override Vector3 LocalSize => m_Size;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            RaycastHit[] hits = RaycastAll(ray);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        // Every enabled collider of an active scene object that the ray meets, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Bounds b = c.bounds;
                float distance;
                // Unlike Unity, which tests the real collider shape and skips colliders that
                // contain the ray origin, this stub tests the world axis-aligned bounds. A rotated
                // box is therefore hit in the empty corners of its bounds, and an origin inside
                // gives a hit at distance 0.
                if (b.IntersectRay(ray, out distance))
                {
                    Vector3 point = ray.GetPoint(distance);
                    hits.Add(new RaycastHit { point = point, distance = distance, collider = c });
                }
            }
            // Unity's RaycastAll returns hits in no set order; this stub sorts them nearest first.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}

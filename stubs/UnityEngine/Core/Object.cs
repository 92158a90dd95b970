// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object (destroyed == null, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSave = 4,
        NotEditable = 8,
        HideAndDontSave = HideInHierarchy | HideInInspector | DontSave | NotEditable
    }

    /// <summary>
    /// A destroyed object compares equal to null (==, != and the implicit bool), as in Unity.
    /// </summary>
    public class Object
    {
        [NonSerialized] private string m_Name = "";
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal int m_InstanceID;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && IsNull(this));

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        // ---- Instantiate: clones a GameObject tree (a component's: returns the clone's matching component).

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, true, position, rotation);

        // ---- Destroy: at the end of the frame; DestroyImmediate: now.

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.PendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                Engine.DestroyNow(obj);
            }
        }

        /// <summary>Marks the object's root GameObject to survive scene switches.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                Engine.SceneRoot(go).m_DontDestroy = true;
            }
        }

        // ---- Find: components on active GameObjects in the scene (assets are not found).

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T)).Cast<T>().ToArray();

        public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type).ToArray();
    }
}

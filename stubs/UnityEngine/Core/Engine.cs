// Stand-in for the Unity engine (UnityEngine): the object model's inner workings (scene registry, message order, Destroy, Instantiate).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Message order, for MonoBehaviours on GameObjects in a scene (assets get none):
    /// when the object is (or becomes) active in the hierarchy, each component gets Awake once (after its
    /// null serialized Object fields are filled, see FillPlaceholders) and then OnEnable if enabled; Start
    /// comes at the start of the next frame (before its first Update); OnDisable when it is disabled or
    /// deactivated (its coroutines stop on deactivation); OnDestroy (after OnDisable) if it had woken.
    /// An exception in a message is logged (Debug.LogException) and the frame goes on, as in Unity.
    /// </summary>
    internal static class Engine
    {
        internal static readonly Assembly StubAssembly = typeof(Engine).Assembly;
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> Methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static Component CreateComponent(Type type) => (Component)Activator.CreateInstance(type, true);

        internal static void Attach(Component c, GameObject go)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform.GetType() == type ? go.transform : ReplaceTransform(go, type);
            }
            foreach (Type t in type.GetCustomAttributes<RequireComponent>(true).SelectMany(r => r.m_Types).Where(t => go.GetComponent(t) == null))
            {
                AddComponent(go, t);
            }
            Component c = CreateComponent(type);
            Attach(c, go);
            c.OnComponentAdded();
            Refresh(c);
            return c;
        }

        // The new transform takes the old one's place: parent, children, sibling index and local values.
        private static Transform ReplaceTransform(GameObject go, Type type)
        {
            Transform old = go.transform;
            var t = (Transform)CreateComponent(type);
            t.m_GameObject = go;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            }
            t.m_Children.AddRange(old.m_Children);
            t.m_Children.ForEach(c => c.m_Parent = t);
            go.m_Components[go.m_Components.IndexOf(old)] = t;
            go.m_Transform = t;
            old.m_Destroyed = true;
            t.OnComponentAdded();
            return t;
        }

        // ---- Lifecycle

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_IsAsset || go.m_Destroyed)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToList())
            {
                Refresh(c);
            }
            foreach (Transform child in go.transform.m_Children.ToList())
            {
                RefreshTree(child.gameObject);
            }
        }

        /// <summary>Brings a MonoBehaviour's messages in line with its object's state.</summary>
        internal static void Refresh(Component component)
        {
            var mb = component as MonoBehaviour;
            GameObject go = component.gameObject;
            if (mb == null || mb.m_Destroyed || go == null || go.m_IsAsset)
            {
                return;
            }
            if (!go.activeInHierarchy)
            {
                Coroutines.StopAll(mb);
            }
            else if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Behaviours.Add(mb);
                Serial.FillPlaceholders(mb);
                Call(mb, "Awake");
            }
            bool live = mb.m_Awoken && !mb.m_Destroyed && mb.m_Enabled && go.activeInHierarchy;
            if (live != mb.m_EnabledCalled)
            {
                mb.m_EnabledCalled = live;
                Call(mb, live ? "OnEnable" : "OnDisable");
            }
        }

        internal static bool IsLive(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_EnabledCalled && mb.gameObject.activeInHierarchy;

        /// <summary>Start for every live MonoBehaviour not yet started (also those woken by another's Start).</summary>
        internal static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = Behaviours.Where(mb => !mb.m_Started && IsLive(mb)).ToList()).Count > 0)
            {
                foreach (MonoBehaviour mb in pending.Where(mb => !mb.m_Started && IsLive(mb)))
                {
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            }
        }

        /// <summary>Update or LateUpdate to every started, live MonoBehaviour, in the order they woke.</summary>
        internal static void Broadcast(string message)
        {
            Behaviours.RemoveAll(mb => mb.m_Destroyed);
            foreach (MonoBehaviour mb in Behaviours.ToList())
            {
                if (mb.m_Started && IsLive(mb))
                {
                    Call(mb, message);
                }
            }
        }

        /// <summary>OnApplicationPause/Focus/Quit to every woken MonoBehaviour on an active object.</summary>
        internal static void BroadcastApplication(string message, object arg)
        {
            foreach (MonoBehaviour mb in Behaviours.ToList())
            {
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                {
                    Message(mb, message, arg);
                }
            }
        }

        private static void Call(MonoBehaviour mb, string message) => Message(mb, message, null);

        /// <summary>Calls the named method (public or private, the most derived one); false if it has none.</summary>
        internal static bool Message(MonoBehaviour mb, string name, object arg)
        {
            Type type = mb.GetType();
            var key = (type, name, arg != null);
            if (!Methods.TryGetValue(key, out MethodInfo method))
            {
                const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo[] candidates = t.GetMethods(Flags).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                    method = candidates.FirstOrDefault(m => m.GetParameters().Length == (arg != null ? 1 : 0)) ?? candidates.FirstOrDefault();
                }
                Methods[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        /// <summary>Runs each handler; an exception is logged and the others still run.</summary>
        internal static void Raise(Delegate handlers, params object[] args)
        {
            foreach (Delegate d in handlers?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    d.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        // ---- Destroy

        internal static void FlushDestroys()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponents(new List<Component> { c });
                c.gameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        // OnDisable for all, then OnDestroy (only those that woke) and the hooks, then everything is gone.
        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> objects = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            List<Component> components = objects.SelectMany(o => o.m_Components).ToList();
            DestroyComponents(components);
            objects.ForEach(o => o.m_Destroyed = true);
            root.transform.m_Parent?.m_Children.Remove(root.transform);
            root.transform.m_Parent = null;
            SceneObjects.RemoveAll(o => o.m_Destroyed);
        }

        private static void DestroyComponents(List<Component> components)
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().Where(mb => mb.m_EnabledCalled).ToList())
            {
                mb.m_EnabledCalled = false;
                Call(mb, "OnDisable");
            }
            foreach (Component c in components)
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    if (mb.m_Awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                c.OnComponentDestroyed();
            }
            components.ForEach(c => c.m_Destroyed = true);
        }

        /// <summary>The topmost ancestor in the scene (a placeholder asset can be a scene object's parent).</summary>
        internal static GameObject SceneRoot(GameObject go)
        {
            Transform t = go.transform;
            while (t.parent != null && !t.parent.gameObject.m_IsAsset)
            {
                t = t.parent;
            }
            return t.gameObject;
        }

        /// <summary>The scene's top objects, in the order they were made: no parent, or a parent that is an asset.</summary>
        internal static List<GameObject> SceneRoots() => SceneObjects.Where(o => !o.m_Destroyed && (o.transform.parent == null || o.transform.parent.gameObject.m_IsAsset)).ToList();

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in SceneObjects.ToList())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_Components.Where(type.IsInstanceOfType).ToList())
                {
                    yield return c;
                }
            }
        }

        // ---- Instantiate

        /// <summary>
        /// Clones the GameObject tree (of a component: its GameObject's), copying the serialized fields
        /// (Serial.Copy: references into the tree point at the clones); the clone is in the scene and wakes
        /// at once if active. Without a parent or position it takes the original's world position and rotation.
        /// </summary>
        internal static Object Instantiate(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                throw new NotSupportedException("Instantiate: only GameObjects and components are cloned here.");
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                Serial.CopyFields(pair.Key, pair.Value, map);
                if (pair.Key is Behaviour b)
                {
                    ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
                }
            }
            clone.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
            {
                c.OnComponentAdded();
            }
            Transform t = clone.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            else if (!place)
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            if (place)
            {
                t.position = position;
                t.rotation = rotation;
            }
            RefreshTree(clone);
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false, source.transform.GetType());
            go.m_Active = source.m_Active;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components.Where(c => !(c is Transform)))
            {
                Component copy = CreateComponent(c.GetType());
                copy.m_Described = c.m_Described;
                Attach(copy, go);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                Transform t = CloneTree(child.gameObject, map).transform;
                t.m_Parent = go.transform;
                go.transform.m_Children.Add(t);
            }
            return go;
        }

        // ---- Host.Reset

        internal static void Clear()
        {
            Coroutines.Clear();
            foreach (GameObject go in SceneRoots())
            {
                DestroyNow(go);
            }
            SceneObjects.Clear();
            PendingDestroy.Clear();
            Behaviours.Clear();
        }
    }
}

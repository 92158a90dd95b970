// Stand-in for the Unity engine (UnityEngine): Resources (files of the resources folder), prefab descriptions, ScriptableObject and TextAsset.
//
// Resources.Load(path, type) reads, under the folder given to Host.Init (each path loaded once, then cached):
//   TextAsset         <path>.txt | .json | .csv | .bytes | <path> itself
//   ScriptableObject  <path>.json: the asset's fields by name (JsonUtility rules); "$type" names a subclass
//                     (needed when the asked type is abstract). An Object-typed field holds a Resources path:
//                     "DragObjects/X" (or {"asset": "DragObjects/X"}), loaded in turn.
//   GameObject or a component  <path>.prefab.json (below); without one, a blank placeholder GameObject named
//                     after the path's last part, carrying a component of the asked type.
//   anything else (Sprite, Texture2D, Material, VideoClip, ...): there are no files: a blank placeholder.
// Missing TextAsset and ScriptableObject files give null. Everything loaded is an asset: in no scene, no messages.
//
// A prefab description (<path>.prefab.json) is one GameObject, its children nested the same way:
//   {
//     "name": "Marker",                       optional: the root defaults to the path's last part
//     "active": true,                         optional, default true
//     "position": {"x": 0, "y": 0, "z": 0},   optional local position; "rotation" (local Euler angles), "scale"
//     "components": [                         the Transform is implicit; list a RectTransform to have one
//       { "type": "MarkerController",         short or full type name
//         "enabled": true,                    optional (Behaviours)
//         "fields": {                         serialized fields by name, JsonUtility rules, plus Object references:
//           "_speed": 2.5,
//           "_ufo": {"ref": "Ufo", "type": "MarkerUfoAnimator"},   an object of this prefab by path
//           "_root": {"ref": ""},                                   ("" = the root; without "type" the field's type decides)
//           "_bubble": "Bubbles/Happy",                             a Resources path (or {"asset": "Bubbles/Happy"})
//           "_icon": null } },
//       { "type": "Animator", "fields": { "clips": [ {"trigger": "Open", "length": 0.5, "events": ["OnOpened"],
//                                                    "keys": [ {"path": "Ufo/Lid", "position": {"x": 0, "y": 1, "z": 0}} ]} ] } },
//       { "type": "Button", "fields": { "m_OnClick": { "m_PersistentCalls": [ {"target": {"ref": "", "type": "Window"}, "method": "Close"} ] } } }
//     ],
//     "children": [ { "name": "Ufo", "components": [ { "type": "MarkerUfoAnimator" } ] } ]
//   }
// References also work inside nested [Serializable] objects and lists (e.g. a UnityEvent's persistent calls).
// Components required by [RequireComponent] are added when missing. Unknown field names are warned about.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text => new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd();

        public byte[] bytes => m_Bytes;
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".csv", ".bytes", "" };
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            Object found = LoadExisting(path, t);
            if (found != null || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || Serial.IsArt(t)))
            {
                return found;
            }
            if (File.Exists(FilePath(path) + ".prefab.json"))
            {
                return null;
            }
            string key = "blank:" + path;
            if (!Cache.TryGetValue(key, out Object blank))
            {
                blank = Blank(Serial.IsArt(t) ? t : typeof(GameObject), LastPart(path));
                Cache[key] = blank;
            }
            if (!(blank is GameObject go))
            {
                return t.IsInstanceOfType(blank) ? blank : null;
            }
            if (t == typeof(GameObject))
            {
                return go;
            }
            return go.GetComponent(t) ?? (t.IsAbstract ? null : Engine.AddComponent(go, t));
        }

        /// <summary>The asset if its file exists (null otherwise, and for art, which has no files).</summary>
        internal static Object LoadExisting(string path, Type t)
        {
            if (typeof(TextAsset).IsAssignableFrom(t))
            {
                return Cached("text:" + path, () =>
                {
                    string file = TextExtensions.Select(x => FilePath(path) + x).FirstOrDefault(File.Exists);
                    return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = LastPart(path) };
                });
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                Object so = Cached("asset:" + path, () => LoadScriptableObject(path, t));
                return t.IsInstanceOfType(so) ? so : null;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var root = (GameObject)Cached("prefab:" + path, () => LoadPrefab(path));
                return root == null || t == typeof(GameObject) ? root : root.GetComponent(t);
            }
            return null;
        }

        /// <summary>Forgets the loaded assets (destroy: they are destroyed too, so their components let go).</summary>
        internal static void ClearCache(bool destroy)
        {
            foreach (Object o in destroy ? Cache.Values.Where(o => o != null).ToList() : new List<Object>())
            {
                Engine.DestroyNow(o);
            }
            Cache.Clear();
        }

        /// <summary>A blank placeholder asset of the type, named so (null for abstract and base types).</summary>
        internal static Object Blank(Type t, string name)
        {
            if (t.IsAbstract || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
            {
                return null;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(name, true, typeof(Transform).IsAssignableFrom(t) ? t : typeof(Transform));
                return t == typeof(GameObject) ? go : (Object)go.GetComponent(t) ?? Engine.AddComponent(go, t);
            }
            Object blank = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : NewArt(t);
            blank.name = name;
            return blank;
        }

        // The parameterless constructor if there is one, else the shortest one with default arguments.
        private static Object NewArt(Type t)
        {
            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (ConstructorInfo ctor in t.GetConstructors(Flags).OrderBy(c => c.GetParameters().Length))
            {
                try
                {
                    return (Object)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                }
                catch (TargetInvocationException)
                {
                }
            }
            return (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        private static Object Cached(string key, Func<Object> load)
        {
            if (!Cache.TryGetValue(key, out Object o))
            {
                o = load();
                Cache[key] = o;
            }
            return o;
        }

        private static string FilePath(string path)
        {
            if (Host.s_ResourcesPath == null)
            {
                Host.Init();
            }
            return Path.Combine(Host.s_ResourcesPath, path);
        }

        private static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);

        private static JsonDocument Read(string file)
        {
            try
            {
                return Serial.Parse(File.ReadAllText(file));
            }
            catch (JsonException e)
            {
                Debug.LogError(file + ": " + e.Message);
                return null;
            }
        }

        private static Object LoadScriptableObject(string path, Type t)
        {
            string file = FilePath(path) + ".json";
            using (JsonDocument doc = File.Exists(file) ? Read(file) : null)
            {
                if (doc == null)
                {
                    return null;
                }
                JsonElement root = doc.RootElement;
                Type type = root.TryGetProperty("$type", out JsonElement name) ? Serial.FindType(name.GetString()) : t;
                if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    Debug.LogError(file + ": cannot make a " + (type?.Name ?? name.GetString()) + " (name a concrete type in \"$type\")");
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = LastPart(path);
                Cache["asset:" + path] = so;
                Serial.Overwrite(root, so, new ReadContext { Description = true, Source = file }, 0);
                return so;
            }
        }

        private static GameObject LoadPrefab(string path)
        {
            string file = FilePath(path) + ".prefab.json";
            using (JsonDocument doc = File.Exists(file) ? Read(file) : null)
            {
                if (doc == null)
                {
                    return null;
                }
                var fields = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Build(doc.RootElement, LastPart(path), null, fields, file);
                Cache["prefab:" + path] = root;
                var ctx = new ReadContext { Description = true, Source = file, Root = root };
                foreach (KeyValuePair<Component, JsonElement> pair in fields)
                {
                    Serial.Overwrite(pair.Value, pair.Key, ctx, 0);
                }
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                {
                    c.OnComponentAdded();
                }
                return root;
            }
        }

        private static GameObject Build(JsonElement e, string defaultName, Transform parent, List<KeyValuePair<Component, JsonElement>> fields, string file)
        {
            var entries = new List<KeyValuePair<Type, JsonElement>>();
            if (e.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = Serial.FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                    {
                        Debug.LogError(file + ": no component type " + typeName);
                        continue;
                    }
                    entries.Add(new KeyValuePair<Type, JsonElement>(type, c));
                }
            }
            List<Type> required = entries.SelectMany(p => p.Key.GetCustomAttributes<RequireComponent>(true))
                .SelectMany(r => r.m_Types).Distinct().ToList();
            Type transformType = entries.Select(p => p.Key).Concat(required).FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            var go = new GameObject(e.TryGetProperty("name", out JsonElement name) ? name.GetString() : defaultName, true, transformType);
            Transform t = go.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            go.m_Active = !e.TryGetProperty("active", out JsonElement active) || active.GetBoolean();
            var ctx = new ReadContext { Source = file };
            if (e.TryGetProperty("position", out JsonElement position))
            {
                t.localPosition = (Vector3)Serial.Read(position, typeof(Vector3), t.localPosition, ctx, 0);
            }
            if (e.TryGetProperty("rotation", out JsonElement rotation))
            {
                t.localEulerAngles = (Vector3)Serial.Read(rotation, typeof(Vector3), Vector3.zero, ctx, 0);
            }
            if (e.TryGetProperty("scale", out JsonElement scale))
            {
                t.localScale = (Vector3)Serial.Read(scale, typeof(Vector3), t.localScale, ctx, 0);
            }
            foreach (KeyValuePair<Type, JsonElement> entry in entries)
            {
                Component c = typeof(Transform).IsAssignableFrom(entry.Key) ? t : Engine.CreateComponent(entry.Key);
                if (c != t)
                {
                    Engine.Attach(c, go);
                }
                c.m_Described = true;
                if (c is Behaviour b && entry.Value.TryGetProperty("enabled", out JsonElement enabled))
                {
                    b.m_Enabled = enabled.GetBoolean();
                }
                if (entry.Value.TryGetProperty("fields", out JsonElement values))
                {
                    fields.Add(new KeyValuePair<Component, JsonElement>(c, values));
                }
            }
            foreach (Type needed in required.Where(x => go.GetComponent(x) == null))
            {
                Engine.Attach(Engine.CreateComponent(needed), go);
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, "GameObject", t, fields, file);
                }
            }
            return go;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): JsonUtility and the serialization rules that Instantiate and the resource loader share.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity's rules: public and [SerializeField] instance fields (not static, readonly or [NonSerialized]),
    /// base classes' first, of these types: primitives, enums (as ints), string, UnityEngine.Object
    /// references, [Serializable] classes and structs, and one-level arrays and List&lt;T&gt; of them. No
    /// properties, dictionaries, interfaces or abstract classes. A null string is written as "", a null
    /// list as [] and a null [Serializable] object as one with default fields. An Object reference is
    /// written as {"instanceID": n} (valid within the process).
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var stream = new MemoryStream();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var writer = new Utf8JsonWriter(stream, options))
            {
                Serial.WriteObject(writer, obj, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            // Unlike Unity, whose FromJson rejects types derived from UnityEngine.Object and
            // throws, this stub creates and fills a ScriptableObject through CreateInstance, and
            // builds any other Object-derived type like a plain class.
            object target = Serial.Create(type);
            using (JsonDocument doc = Serial.Parse(json))
            {
                Serial.Overwrite(doc.RootElement, target, new ReadContext(), 0);
            }
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            using (JsonDocument doc = Serial.Parse(json))
            {
                Serial.Overwrite(doc.RootElement, objectToOverwrite, new ReadContext(), 0);
            }
        }
    }

    /// <summary>
    /// How Object references are read. JsonUtility: {"instanceID": n}. Descriptions (prefabs, ScriptableObject
    /// files) also: a Resources path ("Sprites/Icon" or {"asset": "Sprites/Icon"}) and, inside a prefab, an
    /// object of the prefab ({"ref": "Child/Grandchild", "type": "Button"}; "" is the root; without "type"
    /// the field's type picks the GameObject or its component). Descriptions warn about unknown field names
    /// and give null art fields (Sprite, Texture2D, Material, ...) a blank placeholder.
    /// </summary>
    internal sealed class ReadContext
    {
        public bool Description;
        public string Source;
        public GameObject Root;
    }

    internal static class Serial
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> TypeCache = new Dictionary<string, Type>();
        private static readonly Dictionary<int, WeakReference<Object>> Ids = new Dictionary<int, WeakReference<Object>>();
        private static int s_NextId;

        internal static JsonDocument Parse(string json) => JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });

        // ---- The rules

        internal static FieldInfo[] Fields(Type type)
        {
            if (!FieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                fields = chain.SelectMany(t => t.GetFields(Flags)).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, true)).ToArray();
                FieldCache[type] = fields;
            }
            return fields;
        }

        internal static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return allowCollection && IsSerializable(element, false);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        /// <summary>The element type of a one-level array or List&lt;T&gt;, else null.</summary>
        internal static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        /// <summary>A new instance; a class without a parameterless constructor is made without running one (as Unity does).</summary>
        internal static object Create(Type t)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                return ScriptableObject.CreateInstance(t);
            }
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>An Object that is neither GameObject, component, ScriptableObject nor TextAsset: art with no file here.</summary>
        internal static bool IsArt(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract && t != typeof(GameObject)
                && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(TextAsset);
        }

        /// <summary>A type by full or short name, from any loaded assembly (a UnityEngine.Object type first).</summary>
        internal static Type FindType(string name)
        {
            if (!TypeCache.TryGetValue(name, out Type type))
            {
                List<Type> all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
                }).Where(x => x.FullName == name || x.Name == name).ToList();
                type = all.FirstOrDefault(x => x.FullName == name)
                    ?? all.FirstOrDefault(x => typeof(Object).IsAssignableFrom(x)) ?? all.FirstOrDefault();
                if (all.Count(x => typeof(Object).IsAssignableFrom(x)) > 1 && type.FullName != name)
                {
                    Debug.LogWarning("Type name '" + name + "' is ambiguous; using " + type.FullName);
                }
                TypeCache[name] = type;
            }
            return type;
        }

        // ---- Instantiate: copy with references into the cloned tree pointed at the clones

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                f.SetValue(target, Copy(f.GetValue(source), map, 0));
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object clone) ? clone : o;
                case string _:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                    }
                    return copy;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > MaxDepth)
            {
                return value;
            }
            if (ElementType(t) != null)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(Copy(item, map, depth + 1));
                }
                return list;
            }
            if (!IsSerializable(t, false))
            {
                return value;
            }
            object result = Create(t);
            foreach (FieldInfo f in Fields(t))
            {
                f.SetValue(result, Copy(f.GetValue(value), map, depth + 1));
            }
            return result;
        }

        // ---- Placeholders (PLAN.md): just before a MonoBehaviour's Awake

        /// <summary>
        /// The game's serialized fields (not the stand-ins' own): a null Object field gets the Resources file
        /// at "ComponentType/field" (the component's type, then the field's declaring type) or else a blank
        /// placeholder; a null array or list becomes empty; a null [Serializable] object a default one.
        /// A component of a prefab description (or its clone) keeps the Object fields that the description
        /// left null, as a prefab does in Unity; only its art gets a blank.
        /// </summary>
        internal static void FillPlaceholders(MonoBehaviour mb)
        {
            foreach (FieldInfo f in Fields(mb.GetType()).Where(f => f.DeclaringType.Assembly != Engine.StubAssembly))
            {
                Type t = f.FieldType;
                // In Unity an unassigned Object field simply stays null. Here only a described
                // component's non-art Object fields are left null; every other null field is
                // filled below from a Resources file or a blank placeholder.
                if (!ReferenceEquals(f.GetValue(mb), null) || (mb.m_Described && typeof(Object).IsAssignableFrom(t) && !IsArt(t)))
                {
                    continue;
                }
                if (typeof(Object).IsAssignableFrom(t))
                {
                    f.SetValue(mb, Resources.LoadExisting(mb.GetType().Name + "/" + f.Name, t)
                        ?? Resources.LoadExisting(f.DeclaringType.Name + "/" + f.Name, t)
                        ?? Resources.Blank(t, f.Name));
                }
                else if (t.IsArray)
                {
                    f.SetValue(mb, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t != typeof(string))
                {
                    f.SetValue(mb, Create(t));
                }
            }
        }

        // ---- Writing

        internal static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            Type element = ElementType(t);
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", IdOf((Object)v));
                w.WriteEndObject();
            }
            else if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
            }
            else if (t == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
            }
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (double.IsFinite(d))
                {
                    if (t == typeof(float))
                    {
                        w.WriteNumberValue((float)v);
                    }
                    else
                    {
                        w.WriteNumberValue(d);
                    }
                }
                else
                {
                    w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (t.IsPrimitive || t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (element != null)
            {
                w.WriteStartArray();
                foreach (object item in (IEnumerable)v ?? new object[0])
                {
                    WriteValue(w, item, element, depth + 1);
                }
                w.WriteEndArray();
            }
            else if (depth > MaxDepth)
            {
                w.WriteNullValue();
            }
            else
            {
                WriteObject(w, v ?? Create(t), depth);
            }
        }

        private static int IdOf(Object o)
        {
            if (o == null)
            {
                return 0;
            }
            if (o.m_InstanceID == 0)
            {
                o.m_InstanceID = ++s_NextId;
                Ids[o.m_InstanceID] = new WeakReference<Object>(o);
            }
            return o.m_InstanceID;
        }

        // ---- Reading

        /// <summary>Sets the fields named in the JSON object; the others keep their values.</summary>
        internal static void Overwrite(JsonElement e, object target, ReadContext ctx, int depth)
        {
            FieldInfo[] fields = Fields(target.GetType());
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = fields.FirstOrDefault(x => x.Name == p.Name);
                if (f != null)
                {
                    f.SetValue(target, Read(p.Value, f.FieldType, f.GetValue(target), ctx, depth + 1));
                }
                else if (ctx.Description && p.Name != "$type")
                {
                    Debug.LogWarning(ctx.Source + ": " + target.GetType().Name + " has no serialized field '" + p.Name + "'");
                }
            }
            if (ctx.Description)
            {
                foreach (FieldInfo f in fields.Where(f => IsArt(f.FieldType) && f.DeclaringType.Assembly != Engine.StubAssembly))
                {
                    // Unity keeps an unassigned art field null. In descriptions this stub puts a
                    // blank into any art field still null after reading, including one the JSON
                    // set to null explicitly, because ReadObjectReference returns null for a JSON
                    // null and the field is then refilled here.
                    if (ReferenceEquals(f.GetValue(target), null))
                    {
                        f.SetValue(target, Resources.Blank(f.FieldType, f.Name));
                    }
                }
            }
        }

        internal static object Read(JsonElement e, Type t, object existing, ReadContext ctx, int depth)
        {
            JsonValueKind kind = e.ValueKind;
            if (typeof(Object).IsAssignableFrom(t))
            {
                return ReadObjectReference(e, t, ctx);
            }
            if (kind == JsonValueKind.Null)
            {
                return t.IsValueType ? existing ?? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return kind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (t == typeof(bool))
            {
                return kind == JsonValueKind.True || (kind == JsonValueKind.Number && e.GetDouble() != 0);
            }
            if (t.IsEnum)
            {
                // Unity's JsonUtility reads enums only as integers. This stub also accepts a
                // string naming the member, matched without regard to case.
                return kind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            }
            if (t.IsPrimitive)
            {
                double d = kind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
                if (t == typeof(float) || t == typeof(double))
                {
                    return Convert.ChangeType(d, t);
                }
                return kind == JsonValueKind.Number && e.TryGetInt64(out long l) ? Convert.ChangeType(l, t) : Convert.ChangeType((long)d, t);
            }
            Type element = ElementType(t);
            if (element != null)
            {
                if (kind != JsonValueKind.Array)
                {
                    return existing;
                }
                List<object> items = e.EnumerateArray().Select(x => Read(x, element, null, ctx, depth + 1)).ToList();
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(t);
                items.ForEach(x => list.Add(x));
                return list;
            }
            if (kind != JsonValueKind.Object || depth > MaxDepth || !IsSerializable(t, false))
            {
                return existing;
            }
            object target = existing ?? Create(t);
            Overwrite(e, target, ctx, depth);
            return target;
        }

        private static Object ReadObjectReference(JsonElement e, Type t, ReadContext ctx)
        {
            Object found = null;
            if (e.ValueKind == JsonValueKind.String && ctx.Description)
            {
                found = e.GetString().Length == 0 ? null : Resources.Load(e.GetString(), t);
            }
            else if (e.ValueKind == JsonValueKind.Object)
            {
                if (e.TryGetProperty("instanceID", out JsonElement id))
                {
                    found = Ids.TryGetValue(id.GetInt32(), out WeakReference<Object> r) && r.TryGetTarget(out Object o) ? o : null;
                }
                else if (ctx.Description && e.TryGetProperty("asset", out JsonElement asset))
                {
                    found = Resources.Load(asset.GetString(), t);
                }
                else if (ctx.Description && ctx.Root != null && e.TryGetProperty("ref", out JsonElement path))
                {
                    Transform at = path.GetString().Length == 0 ? ctx.Root.transform : ctx.Root.transform.Find(path.GetString());
                    Type want = e.TryGetProperty("type", out JsonElement type) ? FindType(type.GetString()) : t;
                    found = at == null || want == null ? null
                        : want == typeof(GameObject) || want == typeof(Object) ? at.gameObject
                        : typeof(Component).IsAssignableFrom(want) ? at.gameObject.GetComponent(want) : null;
                    if (found == null)
                    {
                        Debug.LogWarning(ctx.Source + ": no " + (want?.Name ?? "type") + " at '" + path.GetString() + "'");
                    }
                }
            }
            if (found != null && !t.IsInstanceOfType(found))
            {
                Debug.LogWarning(ctx.Source + ": " + found.GetType().Name + " does not fit a field of type " + t.Name);
                return null;
            }
            return found;
        }
    }
}

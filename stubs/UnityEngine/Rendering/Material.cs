// Stand-in for the Unity engine (UnityEngine): materials, shaders, sprites, render settings and gizmos (no drawing).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        /// <summary>
        /// Ids count up from 1 in the order names are first asked for, and a name keeps its id for
        /// the run; Unity hands out its own ids.
        /// </summary>
        public static int PropertyToID(string name)
        {
            lock (Ids)
            {
                int id;
                if (!Ids.TryGetValue(name ?? string.Empty, out id))
                {
                    id = Ids.Count + 1;
                    Ids[name ?? string.Empty] = id;
                }
                return id;
            }
        }
    }

    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source != null)
            {
                shader = source.shader;
                name = source.name;
                foreach (var pair in source._colors)
                {
                    _colors[pair.Key] = pair.Value;
                }
            }
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public Color GetColor(int nameID)
        {
            Color c;
            return _colors.TryGetValue(nameID, out c) ? c : Color.white;
        }

        public Color GetColor(string propertyName)
        {
            return GetColor(Shader.PropertyToID(propertyName));
        }

        public void SetColor(int nameID, Color value)
        {
            _colors[nameID] = value;
        }

        public void SetColor(string propertyName, Color value)
        {
            SetColor(Shader.PropertyToID(propertyName), value);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}

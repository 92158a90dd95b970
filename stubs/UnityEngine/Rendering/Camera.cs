// Stand-in for the Unity engine (UnityEngine): a perspective camera on the fixed Screen size (projection maths only).
namespace UnityEngine
{
    // Looks along its transform's forward (+z), up is the transform's up; screen (0, 0) is bottom left,
    // viewport runs 0..1; a screen or viewport point's z is the depth along forward.
    public class Camera : Behaviour
    {
        // Vertical, in degrees.
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        // The enabled camera of an active object named "Main Camera", else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    if (c.gameObject.name == "Main Camera")
                    {
                        return c;
                    }
                    if (first == null)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth => targetTexture != null ? targetTexture.width : System.Math.Max(1, Screen.width);
        public int pixelHeight => targetTexture != null ? targetTexture.height : System.Math.Max(1, Screen.height);
        public float aspect => (float)pixelWidth / pixelHeight;

        // Nothing is drawn headless.
        public void Render()
        {
        }

        private float TanHalfFov => System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float depth = local.z;
            float d = System.Math.Abs(depth) < 1e-6f ? 1e-6f : depth;
            float tan = TanHalfFov;
            return new Vector3(0.5f + local.x / (d * tan * aspect) * 0.5f, 0.5f + local.y / (d * tan) * 0.5f, depth);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        private Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        // The world point at depth position.z in front of the viewport point.
        private Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float tan = TanHalfFov;
            float z = position.z;
            var local = new Vector3((position.x - 0.5f) * 2f * tan * aspect * z, (position.y - 0.5f) * 2f * tan * z, z);
            return t.position + t.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // From the near plane through the viewport point (position.z is ignored).
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): renderers and particle systems (state only, nothing drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        [SerializeField] private bool m_Enabled = true;
        [System.NonSerialized] private bool _ownMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // The renderer's own copy of its material, made on first use (blank when none was set).
        public Material material
        {
            get
            {
                if (!_ownMaterial)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material((Shader)null);
                    _ownMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                _ownMaterial = true;
            }
        }

        // The material as it was set, not copied.
        public Material sharedMaterial => m_Material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    // Particles are counted, not simulated: while emitting there are Count of them; after emission
    // stops they live Lifetime more game seconds; Clear removes them at once.
    public class ParticleSystem : Component
    {
        private const int Count = 10;
        private const float Lifetime = 1f;

        [System.NonSerialized] private bool _stopped;
        [System.NonSerialized] private bool _emissionOff;
        [System.NonSerialized] private float _lastEmitting = float.NegativeInfinity;

        private bool Emitting => !_stopped && !_emissionOff;

        public bool enableEmission
        {
            get { return !_emissionOff; }
            set { SetEmitting(ref _emissionOff, !value); }
        }

        public bool isPlaying => Emitting || particleCount > 0;

        public int particleCount
        {
            get
            {
                if (Emitting)
                {
                    return Count;
                }
                return Time.time - _lastEmitting < Lifetime ? Count : 0;
            }
        }

        public void Play()
        {
            SetEmitting(ref _stopped, false);
        }

        public void Stop()
        {
            SetEmitting(ref _stopped, true);
        }

        public void Clear()
        {
            _lastEmitting = float.NegativeInfinity;
        }

        private void SetEmitting(ref bool flag, bool value)
        {
            if (Emitting)
            {
                _lastEmitting = Time.time;
            }
            flag = value;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Video): headless VideoPlayer and VideoClip: a clip "plays" for its length in game time.
namespace UnityEngine.Video
{
    /// <summary>A blank clip; m_Length (seconds) is how long it plays (0 unless a description sets it).</summary>
    public class VideoClip : Object
    {
        [SerializeField] private double m_Length;

        public double length => m_Length;
    }

    /// <summary>
    /// Play() starts the clip; after clip.length seconds of game time (Time.deltaTime summed in Update) the
    /// player stops and raises loopPointReached. With playOnAwake (default) it starts by itself at Start.
    /// </summary>
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private VideoClip m_Clip;

        private double _time;

        public event EventHandler loopPointReached;

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public VideoClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            if (!isPlaying)
            {
                _time = 0;
            }
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            _time = 0;
        }

        private void Start()
        {
            if (m_PlayOnAwake)
            {
                Play();
            }
        }

        private void Update()
        {
            if (!isPlaying)
            {
                return;
            }
            _time += Time.deltaTime;
            if (m_Clip == null || _time >= m_Clip.length)
            {
                Stop();
                loopPointReached?.Invoke(this);
            }
        }
    }
}

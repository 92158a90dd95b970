// Stand-in for the MediaPlayerCtrl video plug-in: the clip starts playing at Start and ends after its length in game time.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();

    public event VideoEnd OnEnd;

    // Length of the clip in game seconds (a prefab description may set it).
    public float Length = 3f;

    private bool _playing;
    private float _played;

    private void Start()
    {
        Debug.Log("MediaPlayerCtrl: play (" + Length + " s)");
        _playing = true;
    }

    private void Update()
    {
        if (!_playing)
        {
            return;
        }

        _played += Time.deltaTime;
        if (_played >= Length)
        {
            _playing = false;
            Debug.Log("MediaPlayerCtrl: end");
            if (OnEnd != null)
            {
                OnEnd();
            }
        }
    }
}

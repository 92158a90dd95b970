// Stand-in for the MasterAudio plug-in (sound device): a sound "plays" for a fixed short time.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        private const float SoundLength = 1f;

        private static MasterAudio _instance;
        private static bool _playlistsMuted;
        // Group -> game time span it plays in (a clock reset by Host.Reset ends it).
        private static readonly Dictionary<string, (float start, float end)> _playing = new Dictionary<string, (float start, float end)>();

        static MasterAudio()
        {
            // A reset world may leave an instance made while it was cleared: the next world makes its own.
            Host.Resetting += () => _instance = null;
        }

        public static MasterAudio SafeInstance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("MasterAudio");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MasterAudio>();
                }
                return _instance;
            }
        }

        public static bool PlaylistsMuted
        {
            get { return _playlistsMuted; }
            set
            {
                _playlistsMuted = value;
                Debug.Log("MasterAudio: playlists " + (value ? "muted" : "unmuted"));
            }
        }

        public static string CurrentPlaylistName { get; private set; }

        public static bool PlaySoundAndForget(string soundGroup)
        {
            Debug.Log("MasterAudio: play " + soundGroup);
            _playing[soundGroup] = (Time.time, Time.time + SoundLength);
            return true;
        }

        public static void StopAllOfSound(string soundGroup)
        {
            if (_playing.Remove(soundGroup))
            {
                Debug.Log("MasterAudio: stop " + soundGroup);
            }
        }

        public static bool IsSoundGroupPlaying(string soundGroup)
        {
            (float start, float end) span;
            return _playing.TryGetValue(soundGroup, out span) && Time.time >= span.start && Time.time < span.end;
        }

        // Sounds played here are not tied to a transform, so there is nothing to stop.
        public static void StopAllSoundsOfTransform(Transform t)
        {
        }

        public static void ChangePlaylistByName(string playlistName)
        {
            CurrentPlaylistName = playlistName;
            Debug.Log("MasterAudio: playlist " + playlistName);
        }
    }
}

/*
 * Plays a named clip, loaded from Resources under the Video folder, on the attached VideoPlayer
 * and runs an optional callback when playback reaches its end.
 */
using System;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.Video;

namespace DRARITEC.Cubes.Video
{
    [RequireComponent(typeof(VideoPlayer))]
    public class MediaPlayerWrapper : SceneObject
    {
        private VideoPlayer _player;

        private const string VideoFolderPath = "Video/{0}";

        Action _onComplete;

        public override void Awake()
        {
            base.Awake();
            _player = GetComponent<VideoPlayer>();
            _player.playOnAwake = false;
        }

        public void PlayClip(string clipName, Action onComplete = null)
        {
            _onComplete = onComplete;
            string path = String.Format(VideoFolderPath, clipName);
            _player.clip = Resources.Load<VideoClip>(path);
            _player.Play();

            // Removing before adding keeps a single handler when PlayClip is called again, and
            // VideoComplete unsubscribes after the first end.
            _player.loopPointReached -= VideoComplete;
            _player.loopPointReached += VideoComplete;
        }

        private void VideoComplete(VideoPlayer source)
        {
            _player.loopPointReached -= VideoComplete;

            if (_onComplete != null)
            {
                _onComplete();
            }
        }
    }
}

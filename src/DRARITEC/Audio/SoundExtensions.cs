/*
 * Plays and stops sounds through MasterAudio, where each sound is the group named after its Sound
 * member. Sound.None plays nothing. PlaySoundAndWaitUntilFinished calls back once the group has
 * stopped playing, polling it every frame from a coroutine on the MasterAudio object.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;

namespace DRARITEC.Audio
{
    public static class SoundExtensions
    {
        public static void Play(this Sound sound)
        {
            if (sound == Sound.None)
                return;
            MasterAudio.PlaySoundAndForget(sound.ToString());
        }

        public static void Stop(this Sound sound)
        {
            MasterAudio.StopAllOfSound(sound.ToString());
        }

        public static bool IsPlaying(this Sound sound)
        {
            return MasterAudio.IsSoundGroupPlaying(sound.ToString());
        }

        public static void PlaySoundAndWaitUntilFinished(this Sound sound, Action onFinished)
        {
            sound.Play();
            MasterAudio.SafeInstance.StartCoroutine(WaitUntilFinished(sound, onFinished));
        }

        private static IEnumerator WaitUntilFinished(Sound sound, Action onFinished)
        {
            while (sound.IsPlaying())
                yield return null;
            onFinished();
        }
    }
}

// Stand-in for the Unity engine (UnityEngine): Host, the player loop that the host program (examples/Play) and the tests drive.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// One frame (Frame): the clock advances by FrameStep; Start for the components not yet started;
    /// Update; Updating; coroutines; LateUpdate; WaitForEndOfFrame coroutines; the Destroy calls of the
    /// frame; a pending scene switch; then the input's one-frame flags are cleared.
    /// </summary>
    public static class Host
    {
        /// <summary>Game seconds per frame (Time.deltaTime).</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>The build list: index -> scene name (SceneManager.LoadScene(int), Scene.buildIndex).</summary>
        public static string[] Scenes;

        /// <summary>Raised once a frame after every MonoBehaviour.Update, before coroutines resume and LateUpdate.</summary>
        public static event Action Updating;

        /// <summary>Raised by Reset, so that the frame loop's own subscribers (tweens, timers) drop the old world's work.</summary>
        internal static event Action Resetting;

        internal static string s_ResourcesPath;

        /// <summary>
        /// Points the engine at the Resources folder (null: Resources next to the program) and the data
        /// folder (null: $CUBES_DATA, else cubes-data in the temp folder); forgets cached assets and prefs.
        /// </summary>
        public static void Init(string resourcesPath = null, string dataPath = null)
        {
            s_ResourcesPath = resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            Application.s_DataFolder = dataPath
                ?? Environment.GetEnvironmentVariable("CUBES_DATA")
                ?? Path.Combine(Path.GetTempPath(), "cubes-data");
            Directory.CreateDirectory(Application.s_DataFolder);
            Resources.ClearCache(false);
            PlayerPrefs.Unload();
        }

        public static void Frame()
        {
            Time.Advance(FrameStep);
            Engine.RunStarts();
            Engine.Broadcast("Update");
            Engine.Raise(Updating);
            Coroutines.Resume(false);
            Engine.Broadcast("LateUpdate");
            Coroutines.Resume(true);
            Engine.FlushDestroys();
            SceneManager.SwitchPending();
            Input.EndFrame();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until at least this many game seconds have passed.</summary>
        public static void RunSeconds(float seconds)
        {
            double end = Time.s_Time + seconds - 1e-5;
            while (Time.s_Time < end)
            {
                Frame();
            }
        }

        /// <summary>For tests: destroys every object (scene and DontDestroyOnLoad), clears input, clock, prefs, asset caches, log listeners and the device settings, and reseeds Random.</summary>
        public static void Reset()
        {
            Engine.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
            Resources.ClearCache(true);
            Application.Reset();
            Random.Source = new System.Random(0);
            Resetting?.Invoke();
        }

        /// <summary>The application quits: OnApplicationQuit to the scene's MonoBehaviours, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            Engine.BroadcastApplication("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>The application goes to the background (true) or comes back: OnApplicationFocus and OnApplicationPause.</summary>
        public static void Pause(bool paused)
        {
            if (paused)
            {
                Engine.BroadcastApplication("OnApplicationFocus", false);
                Engine.BroadcastApplication("OnApplicationPause", true);
            }
            else
            {
                Engine.BroadcastApplication("OnApplicationPause", false);
                Engine.BroadcastApplication("OnApplicationFocus", true);
            }
        }
    }
}

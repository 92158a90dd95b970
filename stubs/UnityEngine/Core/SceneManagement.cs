// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes as names; a switch replaces the scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        public string name => m_Name;

        /// <summary>The scene's index in Host.Scenes, or -1.</summary>
        public int buildIndex => Host.Scenes == null ? -1 : Array.IndexOf(Host.Scenes, m_Name);
    }

    /// <summary>
    /// Scenes have no files: a scene is its name (Host.Scenes maps build indexes). A load takes effect at
    /// the end of the frame: a Single load destroys every object not marked DontDestroyOnLoad, then the
    /// scene becomes the active one and sceneLoaded is raised (the host builds the scene's objects there).
    /// Before any load the active scene is Host.Scenes[0] (or "").
    /// </summary>
    public static class SceneManager
    {
        private static string s_Active;
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_Pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(s_Active ?? (Host.Scenes != null && Host.Scenes.Length > 0 ? Host.Scenes[0] : ""));

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(Host.Scenes[sceneBuildIndex]);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            s_Pending.Add((sceneName, mode, op));
            return op;
        }

        internal static void SwitchPending()
        {
            while (s_Pending.Count > 0)
            {
                var (name, mode, op) = s_Pending[0];
                s_Pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Engine.SceneRoots().Where(g => !g.m_DontDestroy))
                    {
                        Engine.DestroyNow(go);
                    }
                    Engine.FlushDestroys();
                    s_Active = name;
                }
                Debug.Log("Scene loaded: " + name);
                Engine.Raise(sceneLoaded, new Scene(name), mode);
                op.isDone = true;
                Coroutines.ResumeWaitingOn(op);
            }
        }

        internal static void Reset()
        {
            s_Active = null;
            s_Pending.Clear();
            sceneLoaded = null;
        }
    }
}

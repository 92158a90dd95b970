/*
 * Persists across scene loads and loads scenes asynchronously through a coroutine that raises
 * OnSceneLoaded when loading finishes. LoadScene always uses single mode and raises SceneChanging
 * first. LoadMainMenu instead sets IsLevelLoading, which a one-shot sceneLoaded handler clears,
 * and reuses the last chosen load mode without raising SceneChanging.
 */
using System;
using System.Collections;
using Assets.Scripts;
using DRARITEC.Cubes;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DRARITEC
{
    public class SceneController : SceneObject
    {
        public event Action SceneChanging = delegate { };
        public event Action OnSceneLoaded = delegate { };
        
        
        public string CurrentScene => SceneManager.GetActiveScene().name;
        public bool IsGameSceneLoaded => CurrentScene == SceneConsts.SceneGame;
        public bool IsAr => CurrentScene == SceneConsts.SceneGameAr;
        public bool IsLevelLoading => _isLevelLoading;

        [Dependency]
        public Settings Settings { get; private set; }


        private bool _isLevelLoading;
        private LoadSceneMode _loadSceneMode;

        public override void Awake()
        {
            base.Awake();
            // Keeps this controller alive when LoadSceneMode.Single unloads the current scene.
            DontDestroyOnLoad(this);
        }

        public void LoadMainMenu()
        {
            LoadLevel("MainMenu");
        }
        
        public void LoadScene(string scene)
        {
            _loadSceneMode = LoadSceneMode.Single;
            LoadScene(scene, _loadSceneMode);
        }
        
        private void LoadScene(string scene, LoadSceneMode loadSceneMode)
        {
            SceneChanging();
            _loadSceneMode = loadSceneMode;
            StartCoroutine(LoadLevelCoroutine(scene));
        }
        
        private void LoadLevel(string levelToLoad)
        {
            _isLevelLoading = true;
            SceneManager.sceneLoaded += SceneLoaded;
            // Uses _loadSceneMode as last set; before any LoadScene call it holds the enum
            // default, Single.
            StartCoroutine(LoadLevelCoroutine(levelToLoad));
        }

        private void SceneLoaded(Scene loadedScene, LoadSceneMode mode)
        {
            // Unsubscribes itself so it runs once for the load that subscribed it.
            SceneManager.sceneLoaded -= SceneLoaded;
            _isLevelLoading = false;
        }

        public IEnumerator LoadLevelCoroutine(string levelToLoad)
        {
                // Yields until the async load completes, so OnSceneLoaded fires after the new
                // scene is loaded.
                yield return SceneManager.LoadSceneAsync (levelToLoad, _loadSceneMode);
                OnSceneLoaded();
        }
    }
}

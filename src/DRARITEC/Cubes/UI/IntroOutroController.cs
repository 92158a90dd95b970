/*
 * Plays the intro or outro scene and then returns to the scene that was active before it.
 * LaunchScene runs onPrepare, stores onComplete and loads the scene; once loaded, the scene's
 * EndAnimationDetector is hooked to OnCompleteScene, which a skip through CompleteScene can also
 * reach. Completion runs once per launch: it records in PlayerPrefs that the scene was seen,
 * unmutes playlists, calls onComplete and loads the return scene.
 */
using System;
using DarkTonic.MasterAudio;
using DRARITEC.Cubes.DebugConsole;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.UI
{
    public class IntroOutroController : SceneObject
    {
        [Dependency]
        public SceneController SceneController { get; set; }

        private string _comeBackScene;
        private Action _onCompleteAction;

        private bool _isCompleting;

        /// <summary>
        /// True only while the intro or outro is showing and its PlayerPrefs key is still 0, which
        /// ViewIntroOutro uses to refuse skipping on the first viewing.
        /// </summary>
        public bool IsFirstTime
        {
            get
            {
                var isIntroOrOutro = SceneController.CurrentScene == "Intro" || SceneController.CurrentScene == "Outro";
                return isIntroOrOutro && IsAnimationFirstTime(SceneController.CurrentScene);
            }
        }

        public void SetComeBackScene(string sceneName)
        {
            _comeBackScene = sceneName;
        }

        public void LaunchIntro(Action onPrepare = null, Action onComplete = null)
        {
            var sceneName = "Intro";
            LaunchScene(sceneName, onPrepare, onComplete);
        }

        public void LaunchOutro(Action onPrepare = null, Action onComplete = null)
        {
            var sceneName = "Outro";
            LaunchScene(sceneName, onPrepare, onComplete);
        }

        public void CompleteScene()
        {
            OnCompleteScene();
        }

        private void LaunchScene(string sceneName, Action onPrepare, Action onComplete)
        {
            _isCompleting = false;
            if (onPrepare != null)
                onPrepare();
            _onCompleteAction = onComplete;
            OnStartScene(sceneName);
        }

        private void OnStartScene(string scene)
        {
            MasterAudio.PlaylistsMuted = true;

            // A value from SetComeBackScene is kept; otherwise the current scene becomes the
            // return target, and completion clears it for the next launch.
            if (_comeBackScene == null) _comeBackScene = SceneController.CurrentScene;

            new SceneLoader(scene, false, () => {
                var eda = FindObjectOfType<EndAnimationDetector>();
                eda.OnAnimatorEnd = OnCompleteScene;
            });
        }

        private void OnCompleteScene()
        {
            if (_isCompleting)
                return;
            _isCompleting = true;

            SetAnimationSeen(SceneController.CurrentScene);
            MasterAudio.PlaylistsMuted = false;

            if (_onCompleteAction != null)
                _onCompleteAction();

            new SceneLoader(_comeBackScene, true);
            _comeBackScene = null;
        }

        private bool IsAnimationFirstTime(string name)
        {
            var first = PlayerPrefs.GetInt(name, 0);
            return first == 0;
        }

        private void SetAnimationSeen(string name)
        {
            PlayerPrefs.SetInt(name, 1);
            PlayerPrefs.Save();
        }
    }
}

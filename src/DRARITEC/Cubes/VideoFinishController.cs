/*
 * When the attached media player reports that its video has ended, a logo overlay kept across
 * scene loads is shown and the "Start" scene is loaded asynchronously. Once that scene has loaded,
 * the overlay's alpha is tweened from its current value to zero over one second, and the overlay
 * is then destroyed. Both sceneLoaded handlers ignore other scenes and remove themselves after
 * their first "Start" load.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DRARITEC.Cubes
{
    public class VideoFinishController : MonoBehaviour
    {
        private const string SceneNameStart = "Start";
        private const string SceneNameGame = "Game";

        [SerializeField] private CanvasGroup _logoRoot;

        private void Awake()
        {
            _logoRoot.gameObject.SetActive(false);
            // The overlay is hidden until the video ends, and it is detached from this scene's
            // lifetime so it can stay visible while the next scene replaces this one.
            DontDestroyOnLoad(_logoRoot.gameObject);
        }

        private void Start()
        {
            GetComponent<MediaPlayerCtrl>().OnEnd += OnVideoEnd;
        }

        private void OnVideoEnd()
        {
            _logoRoot.gameObject.SetActive(true);
            SceneManager.LoadSceneAsync(SceneNameStart);
            // Subscribing right after the async load call still catches it, because the load
            // finishes on a later frame.
            SceneManager.sceneLoaded += OnSceneLoadedStart;
            SceneManager.sceneLoaded += OnSceneLoadedMenu;
        }

        private void OnSceneLoadedStart(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != SceneNameStart)
            {
                return;
            }

            SceneManager.sceneLoaded -= OnSceneLoadedStart;
        }

        private void OnSceneLoadedMenu(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != SceneNameStart)
            {
                return;
            }

            SceneManager.sceneLoaded -= OnSceneLoadedMenu;
            // DOTween reads and writes alpha through these getter and setter lambdas. The end
            // value is 0 and the duration is 1 second.
            DOTween.To(() => _logoRoot.alpha, a => _logoRoot.alpha = a, 0.0f, 1.0f).OnComplete(() =>
            {
                Destroy(_logoRoot.gameObject);
            });
        }
    }
}

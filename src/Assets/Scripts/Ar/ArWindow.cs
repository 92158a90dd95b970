/*
 * Overlay window for the AR placement step. It shows a tutorial placeholder with pulsing arrows
 * until the focus marker reports a found plane, then swaps in the start button. Pressing start
 * raises OnPlayerStartAr and reveals the reset button. Reset reloads the AR scene and return goes
 * back to the regular game scene; both save the level and player progress first.
 */
using System;
using DG.Tweening;
using DRARITEC;
using DRARITEC.Cubes.DebugConsole;
using DRARITEC.Cubes.UI;
using DRARITEC.Game;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Ar
{
    public class ArWindow : Window
    {
        [SerializeField]
        private Button _startButton;
        [SerializeField]
        private Button _findImmediatelyButton;
        [SerializeField]
        private GameObject TutorialPlaceHolder;
        [SerializeField]
        private Button _returnButton;
        [SerializeField]
        private Button _resetButton;
        [SerializeField]
        private Transform _tutorialArrowHorizontal;
        [SerializeField]
        private Transform _tutorialArrowVertical;

        private Sequence _tutorialTargetTween;

        [Dependency]
        public IPlaneManager IPlaneManager { get; private set; }

        [Dependency]
        public LevelGenerateManager LevelGenerateManager { get; private set; }

        [Dependency]
        public BannerManager BannerManager { get; private set; }

        public event Action OnPlayerStartAr;

        public override void Awake()
        {
            base.Awake();
            _startButton.onClick.AddListener(StartArScene);
            _resetButton.gameObject.SetActive(false);
            EnableStartButton(false);
            _findImmediatelyButton.gameObject.SetActive(false);
            InitTutorialArrow();

            if (_returnButton != null)
                _returnButton.onClick.AddListener(LoadGameScene);

            if (_resetButton != null)
                _resetButton.onClick.AddListener(ReloadArScene);
        }

        /// <summary>
        /// Shows either the placeholder or the start button, never both. Enabling replaces the
        /// arrow sequence with a new one and disabling completes the current one.
        /// </summary>
        public void EnableStartButton(bool enable)
        {
            TutorialPlaceHolder.SetActive(!enable);
            _startButton.gameObject.SetActive(enable);
            if (enable)
            {
                _tutorialTargetTween.Kill();
                InitTutorialArrow();
            }
            else
                _tutorialTargetTween.Complete();
        }

        private void ReloadArScene()
        {
            LevelGenerateManager.SaveScene();
            PlayerProgress.Save();
            new SceneLoader("GameAr", false, null);
        }

        private void LoadGameScene()
        {
            LevelGenerateManager.SaveScene();
            PlayerProgress.Save();
            // The banner is requested from the loader's callback with a 0.2 second delay.
            new SceneLoader("Game", true, () => BannerManager.ShowBannerIfPossibleWithDelay(0.2f));
            Close();
        }

        private void InitTutorialArrow()
        {
            // Each run scales the horizontal arrow up to 1.2 and back, then does the same to the
            // vertical one, in 0.5 second steps for about 2 seconds in all; the final callback
            // builds a new sequence so the pulse repeats.
            _tutorialTargetTween = DOTween.Sequence();
            _tutorialTargetTween.Append(_tutorialArrowHorizontal.DOScale(1.2f, 0.5f));
            _tutorialTargetTween.Append(_tutorialArrowHorizontal.DOScale(1f, 0.5f));
            _tutorialTargetTween.Append(_tutorialArrowVertical.DOScale(1.2f, 0.5f));
            _tutorialTargetTween.Append(_tutorialArrowVertical.DOScale(1f, 0.5f));
            _tutorialTargetTween.AppendCallback(InitTutorialArrow);
        }

        private void StartArScene()
        {
            // Removing the listener means OnPlayerStartAr fires only once, even if the button is
            // shown again.
            _startButton.onClick.RemoveListener(StartArScene);
            OnPlayerStartAr?.Invoke();
            _resetButton.gameObject.SetActive(true);
            _startButton.gameObject.SetActive(false);
        }
    }
}

/*
 * Lets the player skip the intro or outro with a button, except on its first viewing. A press
 * fades a foreground image from transparent to opaque over three seconds and then asks
 * IntroOutroController to complete the scene.
 */
using DG.Tweening;
using DRARITEC.Unity.Extensions;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class ViewIntroOutro : SceneObject
    {
        private const float DurationFadeOut = 3;

        [Dependency]
        public IntroOutroController IntroOutroController { get; private set; }

        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _imageforeground;

        private bool _skipping;

        private void Start()
        {
            _button.onClick.AddListener(SkipIntroOutro);
            _imageforeground.gameObject.SetActive(false);
        }

        private void SkipIntroOutro()
        {
            // _skipping makes later presses do nothing once a fade has started.
            if (_skipping || IntroOutroController.IsFirstTime) return;
            _skipping = true;
            _imageforeground.gameObject.SetActive(true);
            _imageforeground.color = _imageforeground.color.SetAlpha(0);

            DOTween.ToAlpha(() => _imageforeground.color, c => _imageforeground.color = c, 1, DurationFadeOut)
                .OnComplete(() =>
                {
                    IntroOutroController.CompleteScene();
                });
        }
    }
}

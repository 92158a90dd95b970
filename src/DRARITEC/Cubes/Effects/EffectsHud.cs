/*
 * Shows a countdown button whenever an effect starts. The icon flies from the effect's screen
 * position to the button, and a radial fill drains from full to empty over the effect's duration
 * and then hides the button. Clicking the button ends the effect early through EffectsController
 * and hides the countdown.
 */
namespace DRARITEC.Cubes.Effects
{
    using DG.Tweening;
    using DRARITEC.Cubes.Environment.Effects;
    using DRARITEC.MoveObject;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;

    public class EffectsHud : SceneObject
    {
        [SerializeField]
        private Button _buttonEffect;

        [SerializeField]
        private Image _imageFill;

        [SerializeField]
        private Image _imageIcon;

        private EffectEntity _currentEffect;
        private float _duration;
        private float _progress;
        private Tweener _tweenerImageFill;

        [Dependency]
        public Camera Camera { get; set; }

        [Dependency]
        public EffectsController EffectsController { get; set; }

        [Dependency]
        public SceneController SceneController { get; set; }

        public override void Awake()
        {
            base.Awake();
            // Subscribed in Awake so that effects starting later are caught.
            EffectsController.OnEffectPlay += ShowEffectIcon;
            _buttonEffect.onClick.AddListener(StopCurrentEffect);
        }

        private void ShowEffectIcon(EffectEntity effectEntity)
        {
            _buttonEffect.gameObject.SetActive(true);
            _imageIcon.sprite = effectEntity.Data.Icon;

            // The icon jumps to where the effect appears on screen, then tweens back to the
            // button's anchor over one second.
            var iconRect = _imageIcon.GetComponent<RectTransform>();
            iconRect.position = Camera.WorldToScreenPoint(effectEntity.transform.position);
            iconRect.DOAnchorPos(Vector2.zero, 1f);

            // Any running countdown is killed first, so a new effect restarts the fill at 1
            // instead of two tweens driving the same image.
            ResetTweenerImageFill();
            _imageFill.fillAmount = 1;

            _tweenerImageFill = DOTween.To(() => _imageFill.fillAmount, fa => _imageFill.fillAmount = fa, 0, effectEntity.Duration)
                .OnComplete(() => _buttonEffect.gameObject.SetActive(false));
        }

        private void StopCurrentEffect()
        {
            ResetTweenerImageFill();
            _buttonEffect.gameObject.SetActive(false);
            EffectsController.StopCurrentEffect();
        }

        private void ResetTweenerImageFill()
        {
            // Only a tweener that is still playing is killed; a finished or null one is left
            // alone.
            if (_tweenerImageFill != null && _tweenerImageFill.IsPlaying())
                _tweenerImageFill.Kill();
        }
    }
}

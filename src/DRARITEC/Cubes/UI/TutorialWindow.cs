/*
 * Plays looping hint animations that move a pointer over the screen to show where to tap,
 * long-press or swipe. Each public Set* call first stops any running animation with
 * CompleteTarget, places the pointer in screen space (projecting world positions through the
 * injected Camera), and builds a DOTween sequence whose last callback starts the same animation
 * again, so the hint repeats until CompleteTarget runs, from a step or from OnDestroy.
 * CurrentState records the kind of hint, and RevertX mirrors the pointer horizontally for every
 * scale computed afterwards.
 */
using Assets.Scripts.UI;
using DG.Tweening;
using DRARITEC.Unity.Extensions;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.Cubes.UI
{
    public class TutorialWindow : Window
    {
        public enum TutorialTargetState
        {
            Default,
            Complete,
            Click,
            Swipe
        }

        [Dependency]
        public Camera Camera { get; set; }

        public TutorialTargetState CurrentState { get; private set; }

        /// <summary>
        /// Durations are seconds for DOTween. One short-tap loop takes 0.2 press + 0.15 hold + 0.2
        /// release + 0.5 pause = 1.05 s; a long-tap loop replaces the hold with the 1 s fill,
        /// giving 1.9 s.
        /// </summary>
        private const float ScaleMultiplierNormal = 1f;
        private const float ScaleMultiplierClick = 0.9f;
        private const float DurationClick = 0.2f;
        private const float DurationTapShort = 0.15f;
        private const float DurationTapLong = 1f;
        private const float DurationBetweenClicks = 0.5f;
        private const float DurationBetweenSwipes = 0.5f;

        /// <summary>
        /// The long-tap tween drives the fill image's fillAmount from FillAmountEmpty (1) down to
        /// FillAmountFull (0); each animation resets it to 1 first.
        /// </summary>
        private const float FillAmountFull = 0;
        private const float FillAmountEmpty = 1f;

        /// <summary>
        /// With RevertX applied the x component is negated, so ScaleNormal is (-1, 1, 1) and
        /// ScaleClick (-0.9, 0.9, 0.9).
        /// </summary>
        private Vector3 ScaleNormal
        {
            get
            {
                Vector3 scale = Vector3.one * ScaleMultiplierNormal;

                if (_isRevertedX)
                {
                    scale = scale.SetX(-scale.x);
                }

                return scale;
            }
        }

        private Vector3 ScaleClick
        {
            get
            {
                Vector3 scale = Vector3.one * ScaleMultiplierClick;

                if (_isRevertedX)
                {
                    scale = scale.SetX(-scale.x);
                }

                return scale;
            }
        }

        [SerializeField]
        RectTransform _pointer;
        [SerializeField]
        GameObject _gesture;

        [SerializeField]
        GameObject _tapSingle;
        [SerializeField]
        GameObject _tapDouble;
        [SerializeField]
        GameObject _tapLong;

        [SerializeField]
        Image _imageFill;

        /// <summary>
        /// The single running hint loop; each new animation replaces it and CompleteTarget kills
        /// it, which also stops the restart callback.
        /// </summary>
        Sequence _tutorialTargetTween;

        bool _isRevertedX;

        /// <summary>
        /// There is no way back; because every loop iteration reads ScaleNormal and ScaleClick
        /// again, a running hint picks up the mirroring on its next iteration.
        /// </summary>
        public void RevertX()
        {
            _isRevertedX = true;
        }

        /// <summary>
        /// Passes a callback that re-runs this method, so each loop reads tr's position again and
        /// the pointer follows a moving target; RectTransform targets use their position directly,
        /// others are projected to the screen.
        /// </summary>
        public void SetAnimationTargetClickAtTransform(Transform tr, bool longTap = false)
        {
            if (tr.GetComponent<RectTransform>())
                _pointer.transform.position = tr.position;
            else
            {
                Vector2 vec = RectTransformUtility.WorldToScreenPoint(Camera, tr.transform.position);
                _pointer.transform.position = vec;
            }

            SetAnimationTargetClick(longTap, () => SetAnimationTargetClickAtTransform(tr, longTap));
        }

        /// <summary>
        /// Unlike the Transform-following overload, the position is taken once; later loops restart
        /// without moving the pointer.
        /// </summary>
        public void SetAnimationTargetClick(Transform parent, bool longTap = false)
        {
            if (parent.GetComponent<RectTransform>())
                _pointer.transform.position = parent.position;
            else
            {
                Vector2 vec = RectTransformUtility.WorldToScreenPoint(Camera, parent.transform.position);
                _pointer.transform.position = vec;
            }
            SetAnimationTargetClick(longTap);
        }

        public void SetAnimationTargetClick(Vector3 position, bool longTap = false)
        {
            _pointer.transform.position = position;
            SetAnimationTargetClick(longTap);
        }

        /// <summary>
        /// Builds one click cycle: press, hold or long fill, release, fill reset, pause, then
        /// onComplete or a plain restart at the current pointer position.
        /// </summary>
        private void SetAnimationTargetClick(bool longTap = false, System.Action onComplete = null)
        {
            _imageFill.fillAmount = FillAmountEmpty;

            CompleteTarget();
            CurrentState = TutorialTargetState.Click;

            _tutorialTargetTween = DOTween.Sequence();

            // The gesture object appears only for short taps; long taps show the _tapLong object
            // and the draining fill instead.
            if (!longTap)
            {
                _gesture.SetActive(true);
            }

            GetTapObject(longTap).SetActive(true);
            _pointer.gameObject.SetActive(true);

            _pointer.localScale = ScaleNormal;

            _tutorialTargetTween
                .Append(_pointer.DOScale(ScaleClick, DurationClick));


            if (longTap)
            {
                _tutorialTargetTween.Append(DOTween.To(() => _imageFill.fillAmount, fa => _imageFill.fillAmount = fa, FillAmountFull, DurationTapLong));
                _tutorialTargetTween.AppendCallback(() => _tapLong.SetActive(false));
            }
            else
            {
                _tutorialTargetTween.AppendInterval(DurationTapShort);
                _tutorialTargetTween.AppendCallback(() =>
                {
                    _gesture.SetActive(false);
                    _tapSingle.SetActive(false);
                });
            }

            _tutorialTargetTween
                .Append(_pointer.DOScale(ScaleNormal, DurationClick));

            _tutorialTargetTween.AppendCallback(() => _imageFill.fillAmount = FillAmountEmpty);

            _tutorialTargetTween.AppendInterval(DurationBetweenClicks);

            _tutorialTargetTween.AppendCallback(() =>
            {
                if (onComplete == null)
                    SetAnimationTargetClick(longTap);
                else
                    onComplete();
            });
        }

        /// <summary>
        /// Restarts through itself so obj.position is projected anew each loop; targetPosition is a
        /// world position projected the same way.
        /// </summary>
        public void SetAnimationTransformTargetSwipe(Transform obj, Vector3 targetPosition)
        {
            SetAnimationTargetSwipeWorldToScreen(obj.position, targetPosition, () => SetAnimationTransformTargetSwipe(obj, targetPosition));
        }

        /// <summary>
        /// Drops z and passes x and y on as screen coordinates, with no camera projection.
        /// </summary>
        public void SetAnimationTargetSwipe(Vector3 position1, Vector3 position2)
        {
            SetAnimationTargetSwipe(new Vector2(position1.x, position1.y), new Vector2(position2.x, position2.y));
        }

        public void SetAnimationTargetSwipeWorldToScreen(Vector3 firstPos, Vector3 secondPos, System.Action onComlete = null)
        {
            var vec2Pos1 = RectTransformUtility.WorldToScreenPoint(Camera, firstPos);
            var vec2Pos2 = RectTransformUtility.WorldToScreenPoint(Camera, secondPos);
            SetAnimationTargetSwipe(vec2Pos1, vec2Pos2, onComlete);
        }

        /// <summary>
        /// One loop lasts 0.3 wait + 0.2 press + 0.3 wait + 1 s move + 0.2 release + 0.5 pause =
        /// 2.5 s. The gesture and _tapLong appear when the press finishes, the gesture hides before
        /// the move and _tapLong when the move ends; without onComlete the loop restarts with the
        /// same screen positions.
        /// </summary>
        public void SetAnimationTargetSwipe(Vector2 startPosition, Vector2 targetPosition, System.Action onComlete = null)
        {
            _imageFill.fillAmount = FillAmountEmpty;

            CompleteTarget();
            CurrentState = TutorialTargetState.Swipe;

            _gesture.SetActive(false);
            _tapLong.SetActive(false);

            _pointer.transform.position = startPosition;
            _pointer.gameObject.SetActive(true);
            _pointer.transform.localEulerAngles = Vector3.zero;

            _tutorialTargetTween = DOTween.Sequence();

            _pointer.localScale = ScaleNormal;

            _tutorialTargetTween = DOTween.Sequence();

            _tutorialTargetTween.AppendInterval(0.3f);

            _tutorialTargetTween.Append(_pointer.DOScale(ScaleClick, DurationClick).OnComplete(() =>
            {
                _gesture.SetActive(true);
                _tapLong.SetActive(true);
            }));

            _tutorialTargetTween.AppendInterval(0.3f);

            _tutorialTargetTween.AppendCallback(() =>
                {
                    _gesture.SetActive(false);
                });

            _tutorialTargetTween.Append(_pointer.DOMove(targetPosition, DurationTapLong).OnComplete(() =>
            {
                _tapLong.SetActive(false);
            }));

            _tutorialTargetTween
                .Append(_pointer.DOScale(ScaleNormal, DurationClick));

            _tutorialTargetTween.AppendCallback(HideAll);

            _tutorialTargetTween.AppendInterval(DurationBetweenSwipes);

            _tutorialTargetTween.AppendCallback(() =>
            {
                if (onComlete != null)
                    onComlete();
                else
                    SetAnimationTargetSwipe(startPosition, targetPosition);
            }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// The start is parent's position used directly as a screen position, while the end is
        /// position projected through Camera; each loop restarts with the same arguments, so
        /// parent's position is read again every time.
        /// </summary>
        public void SetAnimationTargetSwipe(Transform parent, PanelScroll panel, Vector3 position)
        {
            _imageFill.fillAmount = FillAmountEmpty;

            CompleteTarget();
            CurrentState = TutorialTargetState.Swipe;

            _pointer.transform.position = parent.transform.position;
            _pointer.gameObject.SetActive(true);
            Vector2 vec2Pos = RectTransformUtility.WorldToScreenPoint(Camera, position);

            _pointer.transform.localEulerAngles = Vector3.zero;
            _pointer.localScale = ScaleNormal;

            _tutorialTargetTween = DOTween.Sequence();

            _tutorialTargetTween.AppendInterval(0.3f);

            _tutorialTargetTween.Append(_pointer.DOScale(ScaleClick, DurationClick).OnComplete(() =>
            {
                _gesture.SetActive(true);
                _tapLong.SetActive(true);
            }));

            _tutorialTargetTween.AppendInterval(0.3f);

            _tutorialTargetTween.AppendCallback(() =>
            {
                _gesture.SetActive(false);
            });

            _tutorialTargetTween.Append(_pointer.DOMove(vec2Pos, DurationTapLong).OnComplete(() =>
            {
                _tapLong.SetActive(false);
            }));

            _tutorialTargetTween
                .Append(_pointer.DOScale(ScaleNormal, DurationClick));

            _tutorialTargetTween.AppendCallback(HideAll);

            _tutorialTargetTween.AppendInterval(DurationBetweenSwipes);

            _tutorialTargetTween.AppendCallback(() => SetAnimationTargetSwipe(parent, panel, position));
        }

        private GameObject GetTapObject(bool longTap)
        {
            return longTap ? _tapLong : _tapSingle;
        }

        private void HideAll()
        {
            _pointer.gameObject.SetActive(false);
            _gesture.SetActive(false);

            _tapLong.SetActive(false);
            _tapSingle.SetActive(false);
        }

        /// <summary>
        /// Can be called any number of times: it hides every part, kills the running sequence so no
        /// restart callback fires, and moves the pointer back under this window. It returns at once
        /// when _pointer is null.
        /// </summary>
        public void CompleteTarget()
        {
            if (_pointer == null)
                return;

            HideAll();

            CurrentState = TutorialTargetState.Complete;

            if (_tutorialTargetTween != null)
            {
                _tutorialTargetTween.Kill();
            }

            _pointer.transform.SetParent(transform);
            _pointer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops the loop when the window is destroyed so queued callbacks do not keep driving the
        /// pointer.
        /// </summary>
        private void OnDestroy()
        {
            CompleteTarget();
        }
    }
}

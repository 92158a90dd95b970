// Stand-in for DOTween (DG.Tweening): DOTween.To/ToAlpha/Sequence and the extension methods the game calls.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration, Lerp.Float, Lerp.FloatDistance);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(getter, setter, endValue, duration, Lerp.Vector3, Lerp.Vector3Distance);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new ValueTweener<Color>(getter, setter, endValue, duration, Lerp.Color, Lerp.ColorDistance);
        }

        /// <summary>Tweens only the alpha; red, green and blue are left as they are.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a =>
            {
                var color = getter();
                color.a = a;
                setter(color);
            }, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    internal static class Lerp
    {
        internal static float Float(float a, float b, float k)
        {
            return a + (b - a) * k;
        }

        internal static float FloatDistance(float a, float b)
        {
            return Math.Abs(b - a);
        }

        internal static Vector2 Vector2(Vector2 a, Vector2 b, float k)
        {
            return new Vector2(Float(a.x, b.x, k), Float(a.y, b.y, k));
        }

        internal static float Vector2Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
        }

        internal static Vector3 Vector3(Vector3 a, Vector3 b, float k)
        {
            return new Vector3(Float(a.x, b.x, k), Float(a.y, b.y, k), Float(a.z, b.z, k));
        }

        internal static float Vector3Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) + (b.z - a.z) * (b.z - a.z));
        }

        internal static Color Color(Color a, Color b, float k)
        {
            return new Color(Float(a.r, b.r, k), Float(a.g, b.g, k), Float(a.b, b.b, k), Float(a.a, b.a, k));
        }

        internal static float ColorDistance(Color a, Color b)
        {
            return Math.Max(Math.Max(Math.Abs(b.r - a.r), Math.Abs(b.g - a.g)), Math.Max(Math.Abs(b.b - a.b), Math.Abs(b.a - a.a)));
        }

        internal static Func<Vector2, Vector2, float, Vector2> Snapped(Func<Vector2, Vector2, float, Vector2> lerp, bool snapping)
        {
            if (!snapping)
            {
                return lerp;
            }
            return (a, b, k) =>
            {
                var v = lerp(a, b, k);
                return new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
            };
        }

        internal static Func<Vector3, Vector3, float, Vector3> Snapped(Func<Vector3, Vector3, float, Vector3> lerp, bool snapping)
        {
            if (!snapping)
            {
                return lerp;
            }
            return (a, b, k) =>
            {
                var v = lerp(a, b, k);
                return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            };
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnStart<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnStartCallback = action;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnCompleteCallback = action;
            return tween;
        }

        public static T OnKill<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnKillCallback = action;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.EaseType = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            if (!tween.Started)
            {
                tween.Delay = delay;
            }
            return tween;
        }

        /// <summary>The duration given at creation becomes a speed (units per second).</summary>
        public static T SetSpeedBased<T>(this T tween) where T : Tween
        {
            if (!tween.Started)
            {
                tween.SpeedBased = true;
            }
            return tween;
        }

        /// <summary>Plays this many times in all (-1: forever), each time from the start.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            if (!tween.Started)
            {
                tween.Loops = loops == 0 ? 1 : loops;
            }
            return tween;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Ends the tween (OnKill); with complete, first jumps to its end (OnComplete).</summary>
        public static void Kill(this Tween tween, bool complete = false)
        {
            if (tween != null)
            {
                tween.KillNow(complete);
            }
        }

        public static void Complete(this Tween tween)
        {
            if (tween != null)
            {
                tween.CompleteNow();
            }
        }

        /// <summary>True from creation (also during the delay) until it completes or is killed.</summary>
        public static bool IsPlaying(this Tween tween)
        {
            return tween != null && tween.IsPlaying;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(target, new ValueTweener<Vector3>(() => target.position, v => target.position = v, endValue, duration,
                                                        Lerp.Snapped(Lerp.Vector3, snapping), Lerp.Vector3Distance));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.position.y, y =>
            {
                var position = target.position;
                position.y = y;
                target.position = position;
            }, endValue, duration));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localPosition.y, y =>
            {
                var position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localScale, s => target.localScale = s, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return On(target, new ValueTweener<Vector2>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                                                        Lerp.Snapped(Lerp.Vector2, snapping), Lerp.Vector2Distance));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.anchoredPosition.x, x =>
            {
                var position = target.anchoredPosition;
                position.x = x;
                target.anchoredPosition = position;
            }, endValue, duration));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.anchoredPosition.y, y =>
            {
                var position = target.anchoredPosition;
                position.y = y;
                target.anchoredPosition = position;
            }, endValue, duration));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return On(target, DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration));
        }

        private static Tweener On(UnityEngine.Object target, Tweener tweener)
        {
            tweener.Target = target;
            return tweener;
        }
    }
}

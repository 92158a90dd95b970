// Stand-in for DOTween (DG.Tweening): the tween engine, run on the frame loop (Host.Updating, Time.deltaTime).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three of DOTween's many ease types exist here.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutQuad,
        OutQuint
    }

    /// <summary>
    /// A tween plays from its creation: after the delay it starts (OnStart), then covers its duration
    /// once per loop (-1: forever), completes (OnComplete) and is killed (OnKill). Inside a Sequence
    /// it is driven by the sequence instead. A tween whose target object was destroyed is killed
    /// quietly; a callback that throws is logged as a warning and the tween goes on.
    /// </summary>
    public abstract class Tween
    {
        internal float Delay;
        internal float Duration;
        internal int Loops = 1;
        internal Ease? EaseType;
        internal bool SpeedBased;
        internal UnityEngine.Object Target;
        internal TweenCallback OnStartCallback;
        internal TweenCallback OnCompleteCallback;
        internal TweenCallback OnKillCallback;
        internal bool Started;
        internal bool Completed;
        internal bool Killed;
        internal bool Nested;

        private float _elapsed;
        private float _loopStart;
        private int _loopsDone;

        protected Tween(float duration)
        {
            Duration = duration;
            TweenLoop.Add(this);
        }

        /// <summary>Reads the start values when the tween starts, after its delay.</summary>
        internal abstract void Begin();

        /// <summary>Places the tween at this fraction (0..1) of one loop.</summary>
        internal abstract void Render(float fraction, bool callbacks);

        /// <summary>Before another loop: back to the start (start values are kept).</summary>
        internal virtual void Rewind()
        {
        }

        internal bool TargetGone => !ReferenceEquals(Target, null) && Target == null;

        internal bool IsPlaying => !Killed && !Completed;

        internal void Update(float deltaTime)
        {
            if (Killed || Completed)
            {
                return;
            }
            if (TargetGone)
            {
                Killed = true;
                return;
            }
            _elapsed += deltaTime;
            Step(true);
        }

        /// <summary>Driven by a sequence: localTime counts from where the sequence placed this tween.</summary>
        internal void DriveTo(float localTime, bool callbacks)
        {
            if (Killed || Completed)
            {
                return;
            }
            _elapsed = localTime;
            Step(callbacks);
        }

        internal void Restart()
        {
            Completed = false;
            _elapsed = 0f;
            _loopStart = 0f;
            _loopsDone = 0;
            Rewind();
        }

        private void Step(bool callbacks)
        {
            if (_elapsed < Delay)
            {
                return;
            }
            if (!Started)
            {
                Start(callbacks);
                if (Killed)
                {
                    return;
                }
            }
            if (float.IsPositiveInfinity(_elapsed))
            {
                Render(1f, callbacks);
                Finish(callbacks);
                return;
            }
            while (!Killed)
            {
                float inLoop = _elapsed - Delay - _loopStart;
                if (Duration > 0f && inLoop < Duration)
                {
                    Render(inLoop / Duration, callbacks);
                    return;
                }
                Render(1f, callbacks);
                if (Killed)
                {
                    return;
                }
                _loopsDone++;
                if (Loops >= 0 && _loopsDone >= Loops)
                {
                    Finish(callbacks);
                    return;
                }
                _loopStart += Duration;
                // Each further loop starts again from the start values read in Begin, as DOTween's
                // default LoopType.Restart does; yoyo and incremental loops are not modelled,
                // since no loop type can be set on a tween here.
                Rewind();
                if (Duration <= 0f)
                {
                    return;
                }
            }
        }

        private void Start(bool callbacks)
        {
            Started = true;
            Begin();
            if (callbacks)
            {
                Fire(OnStartCallback);
            }
        }

        private void Finish(bool callbacks)
        {
            Completed = true;
            if (callbacks)
            {
                Fire(OnCompleteCallback);
            }
            if (!Nested)
            {
                KillNow(false);
            }
        }

        /// <summary>Jumps to the end: OnComplete fires; callbacks inside a sequence do not.</summary>
        internal void CompleteNow()
        {
            if (Killed || Completed)
            {
                return;
            }
            if (!Started)
            {
                Start(true);
                if (Killed)
                {
                    return;
                }
            }
            Render(1f, false);
            Finish(true);
        }

        internal virtual void KillNow(bool complete)
        {
            if (Killed)
            {
                return;
            }
            if (complete)
            {
                CompleteNow();
                if (Killed)
                {
                    return;
                }
            }
            Killed = true;
            Fire(OnKillCallback);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e);
            }
        }

        internal static float Evaluate(Ease? ease, float t)
        {
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.OutQuint:
                    return 1f - (float)Math.Pow(1f - t, 5);
                default:
                    // Tweeners not given an ease slow down towards the end (out-quad).
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        protected Tweener(float duration) : base(duration)
        {
        }
    }

    /// <summary>Tweens a value read by a getter and written by a setter.</summary>
    public sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly T _end;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, float> _distance;
        private T _start;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
                              Func<T, T, float, T> lerp, Func<T, T, float> distance) : base(duration)
        {
            _getter = getter;
            _setter = setter;
            _end = endValue;
            _lerp = lerp;
            _distance = distance;
        }

        internal override void Begin()
        {
            _start = _getter();
            if (SpeedBased)
            {
                // The duration given was a speed (units per second).
                Duration = Duration > 0f ? _distance(_start, _end) / Duration : 0f;
            }
        }

        internal override void Render(float fraction, bool callbacks)
        {
            _setter(_lerp(_start, _end, Evaluate(EaseType, fraction)));
        }
    }

    /// <summary>A timeline of tweens, intervals and callbacks, played one after another.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Done;
        }

        private readonly List<Item> _items = new List<Item>();

        internal Sequence() : base(0f)
        {
            EaseType = Ease.Linear;
        }

        /// <summary>
        /// DOTween's Append has no effect once the sequence has started, but this one also adds to
        /// a sequence that is already playing, and AppendInterval and AppendCallback likewise make
        /// no such check.
        /// </summary>
        public Sequence Append(Tween tween)
        {
            tween.Nested = true;
            _items.Add(new Item { At = Duration, Tween = tween });
            // The sequence grows by one pass of the tween whatever its Loops, while DOTween counts
            // all of a nested tween's loops in the sequence length; here a looping tween keeps
            // being driven past its slot and is jumped to its end when the sequence completes.
            Duration += tween.Delay + tween.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            Duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _items.Add(new Item { At = Duration, Callback = callback });
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Render(float fraction, bool callbacks)
        {
            float position = fraction >= 1f ? float.PositiveInfinity : Evaluate(EaseType, fraction) * Duration;
            for (int i = 0; i < _items.Count && !Killed; i++)
            {
                var item = _items[i];
                if (position < item.At)
                {
                    break;
                }
                if (item.Done)
                {
                    continue;
                }
                if (item.Callback != null)
                {
                    item.Done = true;
                    if (callbacks)
                    {
                        Fire(item.Callback);
                    }
                    continue;
                }
                if (item.Tween.Killed || item.Tween.TargetGone)
                {
                    item.Done = true;
                    continue;
                }
                item.Tween.DriveTo(position - item.At, callbacks);
                item.Done = item.Tween.Completed;
            }
        }

        internal override void Rewind()
        {
            foreach (var item in _items)
            {
                item.Done = false;
                if (item.Tween != null)
                {
                    item.Tween.Restart();
                }
            }
        }

        internal override void KillNow(bool complete)
        {
            bool wasKilled = Killed;
            base.KillNow(complete);
            if (wasKilled)
            {
                return;
            }
            foreach (var item in _items)
            {
                if (item.Tween != null)
                {
                    item.Tween.KillNow(false);
                }
            }
        }
    }

    /// <summary>Advances every free-standing tween once per frame by Time.deltaTime.</summary>
    internal static class TweenLoop
    {
        private static readonly List<Tween> Active = new List<Tween>();
        private static bool _hooked;

        internal static void Add(Tween tween)
        {
            if (!_hooked)
            {
                _hooked = true;
                Host.Updating += Tick;
                Host.Resetting += Active.Clear;
            }
            Active.Add(tween);
        }

        private static void Tick()
        {
            float deltaTime = Time.deltaTime;
            foreach (var tween in Active.ToArray())
            {
                if (tween.Killed || tween.Nested)
                {
                    continue;
                }
                try
                {
                    tween.Update(deltaTime);
                }
                catch (Exception e)
                {
                    // A getter or setter that throws (e.g. its object is gone) ends the tween.
                    Debug.LogWarning("DOTween: tween killed after an error: " + e);
                    tween.Killed = true;
                }
            }
            Active.RemoveAll(t => t.Killed || t.Nested);
        }
    }
}

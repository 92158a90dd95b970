// Stand-in for UniRx (UniRx): Unit, the Observable factories on the engine's game clock, Disposable.
using System;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();

        public bool Equals(Unit other)
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is Unit;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return "()";
        }

        public static bool operator ==(Unit left, Unit right)
        {
            return true;
        }

        public static bool operator !=(Unit left, Unit right)
        {
            return false;
        }
    }

    public static class Observable
    {
        // Game time is a float; this absorbs its rounding (e.g. 3 frames of 1/30 s against 0.1 s).
        private const float Epsilon = 1e-4f;

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return Rx.Create(subscribe);
        }

        public static IObservable<T> Empty<T>()
        {
            return Rx.Empty<T>();
        }

        public static IObservable<T> Return<T>(T value)
        {
            return Rx.Return(value);
        }

        public static IObservable<T> Concat<T>(params IObservable<T>[] sources)
        {
            return Rx.Concat(sources);
        }

        /// <summary>
        /// Gives 0 and completes once dueTime of game time (Time.time) has passed since the frame
        /// it was subscribed in; checked once per frame.
        /// </summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Create<long>(observer =>
            {
                float start = Time.time;
                float due = (float)dueTime.TotalSeconds;
                IDisposable ticker = null;
                ticker = FrameLoop.Add(() =>
                {
                    if (Time.time - start < due - Epsilon)
                    {
                        return;
                    }
                    ticker.Dispose();
                    observer.OnNext(0L);
                    observer.OnCompleted();
                });
                return ticker;
            });
        }

        /// <summary>Gives 0 and completes in the dueFrameCount-th frame after the one it was subscribed in.</summary>
        public static IObservable<long> TimerFrame(int dueFrameCount)
        {
            return Create<long>(observer =>
            {
                int startFrame = Time.frameCount;
                IDisposable ticker = null;
                ticker = FrameLoop.Add(() =>
                {
                    if (Time.frameCount - startFrame < dueFrameCount)
                    {
                        return;
                    }
                    ticker.Dispose();
                    observer.OnNext(0L);
                    observer.OnCompleted();
                });
                return ticker;
            });
        }
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;

        public static IDisposable Create(Action dispose)
        {
            return System.Reactive.Disposables.Disposable.Create(dispose);
        }
    }
}

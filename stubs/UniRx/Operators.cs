// Stand-in for UniRx (UniRx): the operators the game calls (forwards to System.Reactive), Delay on the game clock, AddTo.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UniRx.Triggers;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Operators
    {
        public static IObservable<T> Concat<T>(this IEnumerable<IObservable<T>> sources)
        {
            return Rx.Concat(sources);
        }

        public static IObservable<T> Concat<T>(this IObservable<T> first, params IObservable<T>[] seconds)
        {
            var all = new List<IObservable<T>> { first };
            all.AddRange(seconds);
            return Rx.Concat(all);
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.Where(source, predicate);
        }

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source)
        {
            return Rx.Select(source, _ => Unit.Default);
        }

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted)
        {
            return Rx.Do(source, _ => { }, onCompleted);
        }

        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe)
        {
            return Rx.Defer(() =>
            {
                onSubscribe();
                return source;
            });
        }

        /// <summary>Passes each value and the completion on after dueTime of game time (errors at once).</summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Observable.Create<T>(observer =>
            {
                var timers = new CompositeDisposable();
                var subscription = source.Subscribe(
                    value => timers.Add(Observable.Timer(dueTime).Subscribe(_ => observer.OnNext(value))),
                    observer.OnError,
                    () => timers.Add(Observable.Timer(dueTime).Subscribe(_ => observer.OnCompleted())));
                return new CompositeDisposable(subscription, timers);
            });
        }

        // System.ObservableExtensions (namespace System) has these very overloads; a file that imports
        // both System and UniRx must get that one without ambiguity, so these take a trailing params
        // array that no caller passes: C# prefers the normal form, and a file importing only UniRx
        // (e.g. CraftController) still finds these.
        public static IDisposable Subscribe<T>(this IObservable<T> source, params Unit[] none)
        {
            return System.ObservableExtensions.Subscribe(source);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, params Unit[] none)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted, params Unit[] none)
        {
            return System.ObservableExtensions.Subscribe(source, onNext, onCompleted);
        }
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes the subscription when the GameObject is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            // The hook disposes when the object is destroyed; the frame loop also checks each frame.
            if (gameObject.GetComponent<ObservableDestroyTrigger>() == null)
            {
                gameObject.AddComponent<ObservableDestroyTrigger>();
            }
            FrameLoop.Bind(gameObject, disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return disposable.AddTo(component.gameObject);
        }
    }
}

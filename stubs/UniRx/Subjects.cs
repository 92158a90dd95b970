// Stand-in for UniRx (UniRx): Subject and ReactiveProperty, over System.Reactive's subjects.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public sealed class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> _inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value)
        {
            _inner.OnNext(value);
        }

        public void OnError(Exception error)
        {
            _inner.OnError(error);
        }

        public void OnCompleted()
        {
            _inner.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return _inner.Subscribe(observer);
        }

        public void Dispose()
        {
            _inner.Dispose();
        }
    }

    /// <summary>A value whose subscribers get the current value at once, then each change (same value: no notice).</summary>
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        private readonly BehaviorSubject<T> _subject = new BehaviorSubject<T>(default(T));

        public T Value
        {
            get => _subject.Value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_subject.Value, value))
                {
                    return;
                }
                _subject.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            return _subject.Subscribe(observer);
        }

        public void Dispose()
        {
            _subject.OnCompleted();
            _subject.Dispose();
        }

        public override string ToString()
        {
            // A null value gives the text "null" in this stub, while UniRx's ReactiveProperty
            // gives "(null)".
            return Value == null ? "null" : Value.ToString();
        }
    }
}

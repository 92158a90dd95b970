// Stand-in for UniRx (UniRx): the per-frame loop behind the game-clock timers and AddTo.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// One handler on Host.Updating. Each frame it first disposes what was bound (AddTo) to an
    /// object that is gone, then runs the tickers in the order they were added. Tickers added
    /// during a frame's run start with the next frame.
    /// </summary>
    internal static class FrameLoop
    {
        private static readonly List<Ticker> Tickers = new List<Ticker>();
        private static readonly List<KeyValuePair<GameObject, IDisposable>> Bindings = new List<KeyValuePair<GameObject, IDisposable>>();
        private static bool _hooked;

        private sealed class Ticker : IDisposable
        {
            public Action Action;
            public bool Disposed;

            public void Dispose()
            {
                Disposed = true;
            }
        }

        internal static IDisposable Add(Action action)
        {
            Hook();
            var ticker = new Ticker { Action = action };
            Tickers.Add(ticker);
            return ticker;
        }

        internal static void Bind(GameObject owner, IDisposable disposable)
        {
            Hook();
            Bindings.Add(new KeyValuePair<GameObject, IDisposable>(owner, disposable));
        }

        /// <summary>Disposes everything bound to this very object (called when it is destroyed).</summary>
        internal static void Release(GameObject owner)
        {
            var released = new List<IDisposable>();
            for (int i = Bindings.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(Bindings[i].Key, owner))
                {
                    released.Add(Bindings[i].Value);
                    Bindings.RemoveAt(i);
                }
            }
            released.Reverse();
            released.ForEach(d => d.Dispose());
        }

        private static void Hook()
        {
            if (_hooked)
            {
                return;
            }
            _hooked = true;
            Host.Updating += Tick;
            Host.Resetting += () =>
            {
                Tickers.Clear();
                Bindings.Clear();
            };
        }

        private static void Tick()
        {
            var gone = new List<IDisposable>();
            for (int i = 0; i < Bindings.Count; i++)
            {
                if (Bindings[i].Key == null)
                {
                    gone.Add(Bindings[i].Value);
                }
            }
            if (gone.Count > 0)
            {
                Bindings.RemoveAll(b => b.Key == null);
                gone.ForEach(d => Run(d.Dispose));
            }

            foreach (var ticker in Tickers.ToArray())
            {
                if (!ticker.Disposed)
                {
                    Run(ticker.Action);
                }
            }
            Tickers.RemoveAll(t => t.Disposed);
        }

        // As on Unity's main-thread dispatcher, an exception in a subscriber is logged and the frame goes on.
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

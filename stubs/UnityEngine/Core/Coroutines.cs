// Stand-in for the Unity engine (UnityEngine): coroutines and what they can wait for (yield instructions, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A started coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_Frame;
        internal double m_ResumeAt;
        internal bool m_Done;
    }

    /// <summary>Waits this many seconds of game time (Time.time).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Resumes at the end of the frame (after LateUpdate).</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>Waits while keepWaiting is true (checked once a frame); as in Unity it is an IEnumerator.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    /// <summary>Yielding it waits until isDone (a scene load: done once the scene has switched).</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// Runs coroutines: a step runs until the routine yields. null (or any other value) resumes the next
    /// frame after Update; WaitForSeconds once Time.time has reached its end; WaitForEndOfFrame after
    /// LateUpdate; a Coroutine when it has ended; an AsyncOperation when isDone; a nested IEnumerator
    /// (and so a CustomYieldInstruction) runs at once inside the same coroutine.
    /// </summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (owner.m_Destroyed || owner.gameObject.m_IsAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            Running.Add(c);
            Step(c);
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            Running.ForEach(c => c.m_Done |= ReferenceEquals(c.m_Owner, owner));
        }

        internal static void Clear()
        {
            Running.ForEach(c => c.m_Done = true);
            Running.Clear();
        }

        /// <summary>Resumes the coroutines whose wait is over (endOfFrame: those on WaitForEndOfFrame).</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in Running.ToArray())
            {
                if (c.m_Done)
                {
                    continue;
                }
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy)
                {
                    c.m_Done = true;
                }
                else if (Ready(c, endOfFrame))
                {
                    Step(c);
                }
            }
            Running.RemoveAll(c => c.m_Done);
        }

        internal static void ResumeWaitingOn(AsyncOperation op)
        {
            foreach (Coroutine c in Running.ToArray())
            {
                if (!c.m_Done && ReferenceEquals(c.m_Wait, op))
                {
                    Step(c);
                }
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_Wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount <= c.m_Frame)
            {
                return false;
            }
            switch (c.m_Wait)
            {
                case WaitForSeconds _:
                    return Time.s_Time + 1e-5 >= c.m_ResumeAt;
                case Coroutine other:
                    return other.m_Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        private static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Done = true;
                    return;
                }
                if (!more)
                {
                    c.m_Stack.Pop();
                    c.m_Done |= c.m_Stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = top.Current;
                c.m_Frame = Time.frameCount;
                if (top.Current is WaitForSeconds w)
                {
                    c.m_ResumeAt = Time.s_Time + w.m_Seconds;
                }
                return;
            }
        }
    }
}

/*
 * An IEnumerator that also reports started and finished state, can be broken off, and exposes an
 * exit value.
 */
using System.Collections;
using System.Collections.Generic;

namespace DRARITEC.Generic.Routines
{
    public interface IRoutine : IEnumerator
    {
        bool IsStarted { get; }
        bool IsFinished { get; }
        void Break();
        object ExitValue { get; }
    }
}

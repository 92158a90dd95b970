/*
 * Starts routines from an IEnumerator or an IRoutine and stops them by the returned handle.
 */
using System.Collections;


namespace DRARITEC.Generic.Routines
{
    public interface IRoutineExecutor
    {
        IRoutine StartRoutine(IEnumerator routine);

        IRoutine StartRoutine(IRoutine cr);

        void StopRoutine(IRoutine cr);
    }
}

/*
 * Completes after the template's Time in seconds using a UniRx timer; Dispose cancels a pending
 * timer so a disposed step does not complete later.
 */
using System;
using UniRx;

namespace DRARITEC.Cubes.UI
{
    public class WaitStep : TutorialStepBase
    {
        private float _time;
        private IDisposable _timer;

        public override void Dispose()
        {
            _timer?.Dispose();
            base.Dispose();
        }
        public override void Start()
        {
            _timer = Observable.Timer(TimeSpan.FromSeconds(_time)).Subscribe(_ => Complete());
        }
        public override void Setup(string stepId, TutorialStepTemplate data)
        {
            base.Setup(stepId, data);
            _time = data.Time;
        }
    }
}

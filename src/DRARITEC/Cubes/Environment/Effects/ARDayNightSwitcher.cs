/*
 * Day/night switcher for AR that only publishes each requested state to its subject, without
 * touching any sky, cloud, sun, moon or music.
 */
using UniRx;
using UnityDI.SceneObjectBinding;

namespace DRARITEC.Cubes.Environment.Effects
{
    public class ARDayNightSwitcher : SceneObject, IDayNightSwitcher
    {
        private readonly Subject<bool> _subjectIsDay = new Subject<bool>();
        public Subject<bool> SubjectIsDay => _subjectIsDay;

        public void SwitchDayNight(bool day)
        {
            _subjectIsDay.OnNext(day);
        }
    }
}

/*
 * Day and night contract: SwitchDayNight takes a day flag, and SubjectIsDay is a UniRx subject of
 * bool for observers.
 */
using UnityEngine;
using DRARITEC.Audio;
using UniRx;
namespace DRARITEC.Cubes.Environment.Effects
{
    public enum EffectTriggers
    {
        None,
        Day,
        Night
    }

    public interface IDayNightSwitcher
    {
        Subject<bool> SubjectIsDay { get; }

        void SwitchDayNight(bool day);
    }
}

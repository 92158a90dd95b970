/*
 * Keeps at most one effect running and times it. PlayEffect finds the configured effect whose id
 * matches the entity. Replaying the effect that is already playing only restarts its timer.
 * Otherwise the current effect is stopped, the new one plays at the entity's position and its day
 * or night trigger is applied. A timer then ends it after the entity's duration. OnEffectPlay is
 * raised every time a timer starts.
 */
using System;
using System.Linq;
using DRARITEC.MoveObject;
using UniRx;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.Environment.Effects
{
    public class EffectsController : SceneObject
    {
        [SerializeField]
        private EffectBase[] _effects;
        
        [Dependency]
        public IDayNightSwitcher DayNightSwitcher { get; set; }
        
        /// <summary>
        /// Defaults to an empty handler so it can be invoked without a null check.
        /// </summary>
        public Action<EffectEntity> OnEffectPlay = _ => { };
        
        private EffectBase _currentEffect;
        private IDisposable _timer;
        
        public void PlayEffect(EffectEntity entity)
        {
            // Single throws if no configured effect, or more than one, has the entity's id.
            EffectBase newEffect = _effects.Single(e => e.Id == entity.Id);

            if (_currentEffect == newEffect && _currentEffect.IsPlaying)
            {
                _timer.Dispose();
                SetEffectDuration(entity);
                return;
            }
            
            StopCurrentEffect();
            _currentEffect = newEffect;
            _currentEffect.Play(entity.transform.position);

            SetEffectTrigger(_currentEffect.Trigger);

            SetEffectDuration(entity);
        }
        
        public void StopCurrentEffect()
        {
            if(_currentEffect == null)
            {
                return;
            }

            _currentEffect.End();
            _timer.Dispose();
        }

        private void SetEffectDuration(EffectEntity entity)
        {
            // On completion the timer ends whatever effect is current at that moment. AddTo ties
            // the subscription to this object's lifetime.
            _timer = Observable.Timer(TimeSpan.FromSeconds(entity.Duration))
                .DoOnCompleted(() => { _currentEffect.End(); })
                .Subscribe()
                .AddTo(this);

            OnEffectPlay(entity);
        }

        private void SetEffectTrigger(EffectTriggers trigger)
        {
            switch (trigger)
            {
                case EffectTriggers.None:
                    return;
                case EffectTriggers.Day:
                    DayNightSwitcher.SwitchDayNight(true);
                    break;
                case EffectTriggers.Night:
                    DayNightSwitcher.SwitchDayNight(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(trigger), trigger, null);
            }
        }
    }
}

/*
 * Drives a creature's Animator. Callers ask for drag, drop, tap, sleep, dream, sad or happy, and
 * it sets the matching trigger or bool parameter. Paired requests reset the opposite trigger
 * first, so a drag and a drop, or sad and happy, are never both left queued. Awake caches the
 * Animator on the same GameObject, and Start, which runs after it, reads the state machine
 * behaviours from that Animator.
 */
using FluffyUnderware.DevTools.Extensions;
using System;
using UniRx;
using UniRx.Triggers;
using UnityDI;
using UnityEngine;

namespace Assets.Scripts.Entity
{
    public class BaseAnimationsController : MonoBehaviour
    {
        private Animator _animator;
        private ObservableStateMachineTrigger[] _idleTriggers;
        private int _currentIdleState = -1;
        private bool _isDrag;

        /// <summary>
        /// Picks an idle index in [0, IdleMaxCount) that differs from the previous pick, then
        /// stores it. Starting from -1, the first pick may be any value; after a 1, only 0 or 2 can
        /// follow. The retry loop needs IdleMaxCount to be at least 2 to finish.
        /// </summary>
        private int RandomIdle
        {
            get
            {
                int value = UnityEngine.Random.Range(0, AnimationConsts.IdleMaxCount);
                while (value == _currentIdleState)
                {
                    value = UnityEngine.Random.Range(0, AnimationConsts.IdleMaxCount);
                }

                _currentIdleState = value;
                return value;
            }
        }

        /// <summary>
        /// Reads the Sleep and Sad parameters, and returns false when no Animator was found.
        /// </summary>
        public bool IsSleeping => _animator != null && _animator.GetBool(AnimationConsts.TriggerSleep);
        public bool IsSad => _animator != null && _animator.GetBool(AnimationConsts.TriggerSad);

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Start()
        {
            _idleTriggers = _animator.GetBehaviours<ObservableStateMachineTrigger>();
            _idleTriggers.ForEach(trig => trig.OnStateEnterAsObservable().Subscribe(OnStateEnter));
        }

        private void OnStateEnter(ObservableStateMachineTrigger.OnStateInfo stateInfo)
        {
        }

        private void SetTriggerAnimator(string trigger)
        {
            if (_animator == null)
            {
                return;
            }

            // The idle name is an integer parameter, not a trigger, so it gets a fresh random
            // value instead.
            if (trigger == AnimationConsts.IdleValueName)
            {
                _animator.SetInteger(AnimationConsts.IdleValueName, RandomIdle);
            }
            else
            {
                _animator.SetTrigger(trigger);
            }
        }

        private void ResetTrigger(string trigger)
        {
            if (_animator == null)
            {
                return;
            }
            _animator.ResetTrigger(trigger);
        }

        public void SetRandomIdleValue()
        {
        }

        public void StartDragAnimation()
        {
            // An Animator trigger stays set until a transition consumes it, so a pending Drop is
            // cleared before Drag is raised.
            ResetTrigger(AnimationConsts.TriggerDrop);
            SetTriggerAnimator(AnimationConsts.TriggerDrag);
        }

        public void DropAnimation()
        {
            ResetTrigger(AnimationConsts.TriggerDrag);
            SetTriggerAnimator(AnimationConsts.TriggerDrop);
        }

        public void TapAnimation()
        {
            SetTriggerAnimator(AnimationConsts.TapTrigger);
        }

        public void SetAnimationDream(bool dream)
        {
            _animator.SetBool(AnimationConsts.ParametreDream, dream);
        }

        public void SetAnimationSleep(bool sleep)
        {
            _animator.SetBool(AnimationConsts.TriggerSleep, sleep);
        }

        public void SetAnimationSad()
        {
            ResetTrigger(AnimationConsts.TriggerHappy);
            SetTriggerAnimator(AnimationConsts.TriggerSad);
        }

        public void SetAnimationHappy()
        {
            ResetTrigger(AnimationConsts.TriggerSad);
            SetTriggerAnimator(AnimationConsts.TriggerHappy);
        }
    }
}

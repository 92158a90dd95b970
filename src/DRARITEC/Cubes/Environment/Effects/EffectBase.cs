/*
 * Base for scene effects identified by a string id, with a three-state lifecycle driving an
 * optional movement component and the effect's sound. Play starts movement unless the effect is
 * still stopping, plays the OnEffect sound and marks it playing. End acts only while the effect is
 * playing: it ends movement, stops the sound and marks it stopped. The drag-element data holding
 * the sound settings is looked up in the global config by id on first use and then cached.
 */
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.Cubes.Config;
using DRARITEC.UI.Panel;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Cubes.Environment.Effects
{
    public abstract class EffectBase : SceneObject
    {
        /// <summary>
        /// EffectParticle holds InStoppingProccess while its particles fade out.
        /// </summary>
        protected enum EffectState
        {
            Playing,
            Stoped,
            InStoppingProccess
        }
        
        [Dependency]
        public GlobalConfig GlobalConfig { get; private set; }
        
        [SerializeField]
        private string _id;

        public string Id => _id;

        [SerializeField]
        private EffectTriggers _trigger;
        public EffectTriggers Trigger => _trigger;
        
        protected EffectState _state;
        
        public bool IsPlaying => _state == EffectState.Playing;

        private IMovementBevavior _movementBehavior;
        
        private DragElementData _data;
        
        /// <summary>
        /// Resolved on first access, so GlobalConfig must already be injected by then.
        /// </summary>
        public DragElementData Data => _data ?? (_data = GlobalConfig.GetDragElementDataByPrefabName(_id));

        public override void Awake()
        {
            base.Awake();
            // Null when no movement component is attached; the start and end helpers then do
            // nothing.
            _movementBehavior = GetComponent<IMovementBevavior>();
        }

        public virtual void Play(Vector3 ufoDropPosition)
        {
            // An effect still fading out keeps its current movement instead of restarting from the
            // new drop position.
            if (_state != EffectState.InStoppingProccess)
            {
                StartMovement(ufoDropPosition);
            }

            PlayEffectSound();

            _state = EffectState.Playing;
        }

        private void StartMovement(Vector3 ufoDropPosition)
        {
            if (_movementBehavior != null)
            {
                _movementBehavior.OnStartMovement(ufoDropPosition);
            }
        }
        
        public virtual void End()
        {
            if (_state != EffectState.Playing)
            {
                return;
            }
            
            EndMovement();
            StopEffectSound();
            _state = EffectState.Stoped;
        }
        
        private void EndMovement()
        {
            if (_movementBehavior != null)
            {
                _movementBehavior.OnEndMovement();
            }
        }
        
        private void PlayEffectSound()
        {
            var soundSetting = Data.SoundSettings.FirstOrDefault(ss => ss.SoundEvent == SoundEvents.OnEffect);
            if (soundSetting != null)
            {
                soundSetting.Sound.Play();
            }
        }
        
        private void StopEffectSound()
        {
            var soundSetting = Data.SoundSettings.FirstOrDefault(ss => ss.SoundEvent == SoundEvents.OnEffect);
            if (soundSetting != null)
            {
                soundSetting.Sound.Stop();
            }
        }
    }
}

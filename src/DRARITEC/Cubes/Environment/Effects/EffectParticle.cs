/*
 * Particle effect that toggles emission on its particle systems, skipping missing entries. End
 * turns emission off and enters the stopping state. Update then marks the effect stopped once the
 * live particle count across all systems reaches zero, so a replay during the fade keeps its
 * current movement.
 */
using System.Linq;
using UnityEngine;

namespace DRARITEC.Cubes.Environment.Effects
{
    public class EffectParticle : EffectBase
    {
        [SerializeField]
        private ParticleSystem[] _particleSystems;

        private bool Enabled
        {
            set 
            {
                foreach (var ps in _particleSystems)
                {
                    if (!ps)
                    {
                        continue;
                    }
                    
                    ps.enableEmission = value;
                }
            }
        }

        public override void Awake()
        {
            base.Awake();

            foreach (var ps in _particleSystems)
            {
                if (!ps)
                {
                    continue;
                }
                
                ps.Clear();
                ps.enableEmission = false;
            }
        }

        private void Update()
        {
            if (_state == EffectState.InStoppingProccess)
            {
                // Missing systems count as zero: systems with 3 particles, 0 particles and a
                // destroyed entry sum to 3, so the effect keeps stopping.
                int count = _particleSystems.Sum(item => item ? item.particleCount : 0);
                if(count <= 0)
                {
                    _state = EffectState.Stoped;
                }
            }
        }

        public override void Play(Vector3 ufoDropPosition)
        {
            base.Play(ufoDropPosition);
            Enabled = true;
            _state = EffectState.Playing;
        }

        public override void End()
        {
            if (_state != EffectState.Playing)
            {
                return;
            }

            base.End();
            Enabled = false;
            // Replaces the Stoped state that base.End just set.
            _state = EffectState.InStoppingProccess;
        }
    }
}

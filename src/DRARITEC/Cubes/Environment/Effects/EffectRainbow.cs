/*
 * Rainbow effect that activates one animator chosen by the playground's current expanse level and
 * deactivates it on End.
 */
using DRARITEC.Cubes.Game;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Cubes.Environment.Effects
{
    public class EffectRainbow : EffectBase
    {
        [Dependency]
        public GroundBorderManager GroundBorderManager { get; private set; }
        
        [SerializeField]
        private Animator[] _animators;
    
        private Animator _currentAnimator;
        
        private void Start()
        {
            foreach (var item in _animators)
            {
                item.gameObject.SetActive(false);
            }
        }

        public override void Play(Vector3 ufoDropPosition)
        {
            base.Play(ufoDropPosition);

            // Levels are 1-based: level 1 picks _animators[0], so the array needs an entry for
            // each level.
            _currentAnimator = _animators[GroundBorderManager.CurrentExpanseLevel - 1];
            
            _currentAnimator.gameObject.SetActive(true);
        }

        public override void End()
        {
            // Hides the animator chosen at the last Play, whether or not base.End had anything to
            // stop.
            base.End();
            
            _currentAnimator.gameObject.SetActive(false);
        }
    }
}

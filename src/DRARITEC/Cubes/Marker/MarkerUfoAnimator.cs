/*
 * Plays opening or closing animation by firing one of two Animator triggers, chosen by a flag, on
 * the Animator attached to the same object.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Marker
{
    public class MarkerUfoAnimator: MonoBehaviour
    {
        private Animator _animator;
        private const string OpenTrigger = "Open";
        private const string CloseTrigger = "Close";

        
        private void Awake()
        {
            // Cached once in Awake; OpenUfo relies on this being set first.
            _animator = GetComponent<Animator>();
        }

        public void OpenUfo(bool isOpening)
        {
            var triggerString = isOpening ? OpenTrigger : CloseTrigger;
            _animator.SetTrigger(triggerString);
        }
    }
}

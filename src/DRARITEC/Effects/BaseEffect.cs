/*
 * Gives effects virtual play and stop hooks that do nothing unless overridden; two of them can be
 * run from the inspector context menu.
 */
namespace DRARITEC.Effects
{
    using UnityEngine;

    public class BaseEffect : MonoBehaviour
    {
        [ContextMenu("Play")]
        public virtual void PlayEffect()
        {
        }

        [ContextMenu("Stop")]
        public virtual void StopEffect()
        {
        }

        public virtual void PlayEffect(bool play)
        {
        }
    }
}

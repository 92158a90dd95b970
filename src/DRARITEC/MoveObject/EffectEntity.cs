/*
 * Drag object that, once dropped, detaches from its parent and hands itself to the
 * EffectsController; it plays no craft effect and leaves the collider and shadow as they are after
 * a drag.
 */
using DRARITEC.Cubes.Environment.Effects;
using UnityDI;
using UnityEngine;

namespace DRARITEC.MoveObject
{
    public class EffectEntity : BaseDragObject
    {
        [Dependency]
        public EffectsController EffectsController { get; private set; }

        [SerializeField]
        private float _duration = 30f;

        public float Duration
        {
            get { return _duration; }
        }

        public override void OnDropObject()
        {
            base.OnDropObject();
            // Setting parent to null keeps the world position, so the effect stays where it was
            // dropped.
            transform.parent = null;

            EffectsController.PlayEffect(this);
        }


        public override void PlayCraftEffect(bool negative)
        {
        }

        public override void CompleteDrag()
        {
        }
    }
}

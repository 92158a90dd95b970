/*
 * Keeps a shadow object aligned with the animated part of a drag object, copying the animation
 * root's x and z each frame while keeping the shadow's own height. Turning ShadowsEnabled off
 * hides the shadow and stops the tracking.
 */
using UnityEngine;

namespace DRARITEC.MoveObject
{
    public class DragObjectsShadowController: MonoBehaviour
    {
        [SerializeField]
        private Transform _shadowTransform;
        [SerializeField]
        private Transform _animationRootTransform;

        bool _shadowsEnabled = true;

        public bool ShadowsEnabled
        {
            get
            {
                return _shadowsEnabled;
            }
            set
            {
                // The setter needs a shadow transform assigned.
                _shadowsEnabled = value;
                _shadowTransform.gameObject.SetActive(value);
            }
        }

        void Update()
        {
            if (ShadowsEnabled)
            {
                UpdateShadowsPosition();
            }
        }

        void UpdateShadowsPosition()
        {
            if (_animationRootTransform == null || _shadowTransform == null)
            {
                return;
            }

            _shadowTransform.position = new Vector3( _animationRootTransform.position.x, _shadowTransform.position.y, _animationRootTransform.position.z );

        }
    }
}

/*
 * Moves a cloud steadily along its local up axis every frame, and ends it once it passes a far
 * boundary or overlaps a central zone. The end is either an "End" animation or immediate. Init
 * must run with the three boundary transforms before the first Update, because the bounds check
 * reads them. After the end step the cloud is either destroyed, raising OnDestroyCloud, or moved
 * back to the near edge and restarted.
 */
namespace DRARITEC.Cubes.Game
{
    using System;
    using UnityEngine;

    public class Cloud : MonoBehaviour
    {
        private Animator _animator;
        private Transform _max;
        private Transform _min;
        private Transform _center;
        public float speed = 0.1f;
        public float width = 0.75f;
        public bool isStop;
        public bool isDestroyAbroad;
        public event Action<Cloud> OnDestroyCloud;

        public void Init(Transform max, Transform min, Transform center)
        {
            _max = max;
            _min = min;
            _center = center;
            _animator = GetComponent<Animator>();
        }

        public void Update()
        {
            UpdateBorder(false,false);
        }

        /// <summary>
        /// Either removes the cloud, notifying listeners before Destroy so they can drop their
        /// reference, or wraps it back to the z of _min with y reset to 0 and clears isStop so the
        /// bounds check resumes.
        /// </summary>
        public void StopAnimation()
        {
            if (isDestroyAbroad)
            {
                OnDestroyCloud?.Invoke(this);
                Destroy(gameObject);
            }
            else
            {
                transform.position = new Vector3(transform.position.x,0,_min.position.z);
                _animator.SetTrigger("Start");
                isStop = false;
            }
            
        }

        public void DestroyThisCloud(bool destroyAbroad, bool isInstant)
        {
            isDestroyAbroad = destroyAbroad;
            // Blocks the bounds check from triggering the end again on every frame while the End
            // animation plays; an instant restart clears it again.
            isStop = true;
            if (!isInstant)
            {
                _animator.SetTrigger("End");
            }
            else
            {
                StopAnimation();
            }
        }

        public void UpdateBorder(bool destroyAbroad, bool isInstant)
        {
            // Movement runs before the isStop check, so a stopped cloud keeps drifting while its
            // end animation plays.
            transform.Translate(Vector3.up * Time.deltaTime * speed);
            if (isStop)
            {
                return;
            }

            // && binds tighter than ||, so the cloud ends when it is past _max in z, or when both
            // its z and x plus width exceed the center's. Example: with width 0.75 and center x 2,
            // z 2, a cloud at x 1.5, z 1.5 qualifies.
            if (transform.position.z > _max.transform.position.z ||
                transform.position.z + width > _center.transform.position.z &&
                transform.position.x + width > _center.transform.position.x)
            {
                DestroyThisCloud(destroyAbroad, isInstant);
            }
        }
    }
}

/*
 * Implements IPlaneManager with a plane assigned in the inspector. Pressing F or calling
 * FindPlaneNow sets a flag, after which UpdateFocus reports that plane as detected. Until then,
 * the focus square is given a point in front of the camera whenever it looks downward. Activating
 * or deactivating raises ActivePlaneSelected with the plane or with null.
 */
using System;
using DRARITEC;
using UnityEngine;

namespace Assets.Scripts.Ar.DRARITEC
{
    public class EditorPlaneManager : MonoBehaviour, IPlaneManager
    {
        [SerializeField]
        private ARPlane _plane;
        [SerializeField]
        private bool _findNow;
        [SerializeField]
        private float _findingSquareDist = 3f;

        public DetectedPlane DetectedPlane { get; private set; }

        public ARPlane ActivePlane { get; private set; }

        public event Action<ARPlane> ActivePlaneSelected;

        public void Start()
        {
#if !UNITY_EDITOR
            Destroy(gameObject);
#endif
        }

        public void FindPlaneNow()
        {
            _findNow = true;
        }

        public void UpdateFocus()
        {
            if (_findNow)
            {
                if (_plane == null)
                    return;

                GameObject planeObject = _plane.gameObject;
                // The distance is kept squared, so a plane 3 units away yields 9.
                float distance = (planeObject.transform.position - Camera.main.transform.position).sqrMagnitude;
                DetectedPlane = new DetectedPlane(planeObject.transform.position, planeObject.transform.rotation, distance, planeObject);
            }
            else
            {
                DetectedPlane = null;
            }
        }

        public void Update()
        {
            if (_findNow)
                return;

            if (Input.GetKeyDown(KeyCode.F))
                _findNow = true;
        }

        public ARPlane ActivatePlane()
        {
            ActivePlane = _plane;
            ActivePlaneSelected?.Invoke(ActivePlane);
            return ActivePlane;
        }

        public void DeactivatePlane()
        {
            // Returning early avoids raising the event again when the selection is already
            // cleared.
            if (ActivePlane == null)
                return;

            ActivePlane = null;
            ActivePlaneSelected?.Invoke(null);
        }

        public bool GetFocusSquarePlace(out Vector3 pos, out Quaternion rot)
        {
            // The z of the screen point is the depth in front of the camera, so the spot sits
            // _findingSquareDist units out along the center ray.
            Vector3 screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, _findingSquareDist);
            Transform cameraTransform = Camera.main.transform;
            // Only a camera tilted below the horizon gets a spot; level or upward views return
            // false with zero values.
            if (Vector3.Dot(cameraTransform.forward, Vector3.down) > 0f)
            {
                pos = Camera.main.ScreenToWorldPoint(screenCenter);
                Vector3 toPoint = pos - cameraTransform.position;
                // Crossing with up twice gives the reversed horizontal part of toPoint, so the
                // marker stays level and its forward faces back toward the camera.
                Vector3 side = Vector3.Cross(toPoint, Vector3.up);
                Vector3 forward = Vector3.Cross(side, Vector3.up);
                rot = Quaternion.LookRotation(forward, Vector3.up);
                return true;
            }

            pos = Vector3.zero;
            rot = Quaternion.identity;
            return false;
        }
    }
}

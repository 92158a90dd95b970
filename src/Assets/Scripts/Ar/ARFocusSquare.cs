/*
 * Drives the on-screen marker that shows where the board could be placed. Each frame it asks the
 * plane manager for a detected plane, or failing that a fallback spot, eases toward that target,
 * and swaps between the searching and found visuals. It counts as focused only once a real plane
 * has been found and the marker has settled near it, and it raises FocusChanged when that state
 * changes. While the manager reports a selected plane, the marker hides and stops updating its
 * target.
 */
using System;
using DRARITEC;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Assets.Scripts.Ar
{
    public class ARFocusSquare : SceneObject
    {
        [SerializeField]
        private GameObject _findingSquare;
        [SerializeField]
        private GameObject _justFoundSquare;

        private Vector3 _moveVelocity;
        private Vector3 _desiredPos;
        private bool _planeFound;
        private bool _focused;

        private const float TimeToLog = 1f;

        [SerializeField]
        private float DampTime = 0.5f;

        private bool _visible = true;
        private float lastTime = 1f;

        [Dependency]
        public IPlaneManager PlaneManager { get; private set; }

        public event Action<bool> FocusChanged;

        public void Start()
        {
            _findingSquare.SetActive(true);
            _justFoundSquare.SetActive(false);
            PlaneManager.ActivePlaneSelected += OnActivePlaneSelected;
        }

        public void OnDestroy()
        {
            PlaneManager.ActivePlaneSelected -= OnActivePlaneSelected;
        }

        public void Update()
        {
            // Smoothing runs even while hidden, so the marker keeps easing toward the last target
            // it was given.
            transform.position = Vector3.SmoothDamp(transform.position, _desiredPos, ref _moveVelocity, DampTime);
            if (!_visible)
                return;

            DetectedPlane detectedPlane = PlaneManager.DetectedPlane;
            if (detectedPlane != null)
            {
                SetPositionRotation(detectedPlane.Position, detectedPlane.Rotation, true);
            }
            else
            {
                Vector3 position;
                Quaternion rotation;
                if (PlaneManager.GetFocusSquarePlace(out position, out rotation))
                    SetPositionRotation(position, rotation, false);
            }

            // Logs the plane status at most about once per TimeToLog seconds rather than on every
            // frame.
            if (Time.time > lastTime + TimeToLog)
            {
                lastTime = Time.time;
                if (detectedPlane == null)
                    Debug.Log("Plane not found");
                else
                    Debug.LogFormat("Plane detected on {0}", detectedPlane.GameObject.transform.position);
            }

            UpdateFocus();
        }

        private void SetPositionRotation(Vector3 position, Quaternion rotation, bool planeFound)
        {
            _desiredPos = position;
            transform.rotation = rotation;
            _planeFound = planeFound;
            UpdateFocus();
        }

        private void OnActivePlaneSelected(ARPlane plane)
        {
            // A null plane means the selection was cleared, which makes the marker visible again;
            // its visuals come back on the next UpdateFocus.
            _visible = plane == null;
            if (!_visible)
            {
                Debug.Log("[AR] Active plane selected - hiding focus square");
                _findingSquare.SetActive(false);
                _justFoundSquare.SetActive(false);
            }
        }

        private void UpdateFocus()
        {
            // A squared distance under 0.1 means within about 0.32 units, so a marker 0.4 units
            // away gives 0.16 and stays unfocused.
            bool focused = _planeFound && (transform.position - _desiredPos).sqrMagnitude < 0.1f;
            _findingSquare.SetActive(!focused);
            _justFoundSquare.SetActive(focused);
            NotifyFocused(focused);
        }

        private void NotifyFocused(bool value)
        {
            // Only real changes are raised, so listeners are not called on every frame.
            if (_focused == value)
                return;

            _focused = value;
            Debug.Log("[AR] Focus changed: " + _focused);
            FocusChanged?.Invoke(_focused);
        }
    }
}

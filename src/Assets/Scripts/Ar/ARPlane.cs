/*
 * Marks a placeable surface and keeps only the current one shown. A single static CurrentArPlane
 * is shared by all planes. Assigning it a different value fires a shared static event, and every
 * plane subscribed in Start then hides itself unless it is the current plane or the current plane
 * is null.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Ar
{
    public class ARPlane : MonoBehaviour, IPlaceInterface
    {
        private MeshRenderer _meshRenderer;

        private static ARPlane _currentArPlane;
        private static Action _currentPlaneChangedEvent;

        public bool Active { get; set; }

        public event MovableObjectEventHandler OnPlaceEvent;
        public event MovableObjectEventHandler OnReleaseEvent;

        public static ARPlane CurrentArPlane
        {
            get { return _currentArPlane; }
            set
            {
                if (_currentArPlane != value)
                {
                    _currentArPlane = value;
                    _currentPlaneChangedEvent?.Invoke();
                }
            }
        }

        /// <summary>
        /// _meshRenderer is assigned in Start, so this and Activate must not run before it.
        /// </summary>
        public void Deactivate()
        {
            _meshRenderer.enabled = false;
            Active = false;
        }

        public void Activate()
        {
            _meshRenderer.enabled = true;
            Active = true;
        }

        public void Start()
        {
            _meshRenderer = GetComponent<MeshRenderer>();
            _currentPlaneChangedEvent += OnCurrentPlaneChange;
        }

        private void OnDestroy()
        {
            _currentPlaneChangedEvent -= OnCurrentPlaneChange;
        }

        private void OnCurrentPlaneChange()
        {
            if (_currentArPlane != null && _currentArPlane != this)
            {
                // The this check skips objects Unity has already destroyed that are still
                // subscribed to the static event.
                if (this != null)
                    gameObject.SetActive(false);
            }
            else if (this != null)
            {
                gameObject.SetActive(true);
            }
        }
    }
}

/*
 * A tutorial locator placed beside a MarkerController. It exposes the serialized locator transform
 * as the tutorial target and forwards each marker button click to the click action, staying
 * subscribed after every click.
 */
using DRARITEC.Cubes.Marker;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace DRARITEC.Cubes.UI
{
    public class LocatorMarker : TutorialLocatorBase
    {
        [SerializeField] private Transform _locator;
        private MarkerController _marker;


        public override void Awake()
        {
            base.Awake();
            _marker = GetComponent<MarkerController>();
            _marker.OnMarkerButtonClick += OnMarkerButtonClick;
        }
        
        void OnMarkerButtonClick()
        {
            OnClickAction?.Invoke();
        }

        public override Transform LocationTransform => _locator;
    }
}

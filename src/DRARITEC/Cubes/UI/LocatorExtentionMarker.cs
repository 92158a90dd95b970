/*
 * A tutorial locator on an extension marker. It points the tutorial at the serialized marker
 * transform and forwards each marker click to the click action, because the handler added in Awake
 * is never removed here.
 */
using DRARITEC.Cubes.Marker;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace DRARITEC.Cubes.UI
{
    public class LocatorExtentionMarker : TutorialLocatorBase
    {
        [SerializeField] private Transform _markerTransform;
        private ExtentionMarkerController _extentionMarker;

        public override void Awake()
        {
            base.Awake();
            _extentionMarker = GetComponent<ExtentionMarkerController>();
            _extentionMarker.OnExtentionMarkerClick += OpenExtentionWindow;
        }

        private void OpenExtentionWindow()
        {
            OnClickAction?.Invoke();
        }

        public override Transform LocationTransform => _markerTransform;
    }
}

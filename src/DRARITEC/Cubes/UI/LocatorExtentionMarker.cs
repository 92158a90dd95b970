using DRARITEC.Cubes.Marker;
using DRARITEC.Cubes.UIHandler;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace DRARITEC.Cubes.UI
{
    public class LocatorExtentionMarker : TutorialLocatorBase
    {
        [SerializeField] private Transform _markerTransform;
        private ExtentionMarkerController _extentionMarker;

        private void Awake()
        {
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

/*
 * Holds inspector-set values: swipe sensitivity from 0 to 50 with default 10, touch and drag layer
 * masks, the camera group and the marker.
 */
namespace Cubes.prototype
{
    using DRARITEC.Cubes.Marker;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;

    public class GameSettings : SceneObject
    {
        [Range(0, 50)] public float _SwipeSensivity = 10f;

        public LayerMask _TouchMask;
        public LayerMask _DragMask;
        public GameObject _CameraGroup;
        public MarkerController _Marker;

        public void Init()
        {
        }
    }
}

/*
 * Turns a press-and-drag on a UI control into camera rotation and zoom through the injected
 * CameraGroup. Pointer down places a knob under the finger, clamped to a circle, and stores the
 * screen position. Outside the tutorial it also stops general camera moving. Each drag step
 * compares the pointer with that stored position: a large enough horizontal change rotates,
 * otherwise a large enough vertical change moves the camera's Y position. Release re-enables the
 * camera. A press with no step past the threshold counts as a tap: it resets scale and rotation
 * and fires OnClick.
 */
using System;
using DRARITEC.Cubes.Config;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.Cubes.UI
{
    public class CameraControlJoystick : SceneObject, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler,
        IPointerUpHandler, IDragHandler
    {
        /// <summary>
        /// Fired on release only when no drag step passed the threshold; the empty default lambda
        /// lets it be called without a null check.
        /// </summary>
        public Action OnClick = () => { };
        
        /// <summary>
        /// True from pointer down to pointer up; OnDrag ignores events while it is false, and enter
        /// and exit only toggle rotating and scaling while it is true.
        /// </summary>
        public bool IsInDrag { get; private set; }

        [Dependency]
        public TutorialController TutorialController { get; private set; }

        [Dependency]
        public CameraGroup CameraGroup { get; private set; }

        [Dependency]
        public ConfigCamera ConfigCamera { get; set; }

        [SerializeField]
        private RectTransform _knob;
        /// <summary>
        /// Read once in Start to build the clamp, so later changes have no effect on the knob.
        /// </summary>
        [SerializeField]
        private float _knobMovementRadius = 20;
        /// <summary>
        /// When true, pointer down and up leave general camera moving as it is.
        /// </summary>
        public bool IsInTutorial = false;
        /// <summary>
        /// When true, every pointer handler returns at once, leaving IsInDrag and the knob in
        /// whatever state they were.
        /// </summary>
        public bool IsBlocked = false;

        private KnobPositionController _knobPositionController;

        /// <summary>
        /// Screen position at pointer down or at the last step that rotated or scaled, so small
        /// moves build up across events until they pass the threshold.
        /// </summary>
        private Vector2 _previousPosition;

        /// <summary>
        /// Set by any step past the threshold; on release it decides whether the press was a tap.
        /// </summary>
        private bool _moved;

        /// <summary>
        /// The pointer handlers use the controller, so Start must have run before any press.
        /// </summary>
        private void Start()
        {
            _knobPositionController = new KnobPositionController(_knobMovementRadius);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (IsBlocked)
            {
                return;
            }

            Vector2 localTouchPosition = GetLocalPosition(eventData);
            _knob.localPosition = _knobPositionController.CalculateKnobLocalPosition(localTouchPosition);

            _moved = false;
            IsInDrag = true;

            _previousPosition = eventData.position;
            if (!IsInTutorial)
            {
                CameraGroup.EnableCameraMoving(false);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (IsBlocked || !IsInDrag)
                return;
            
            // While both rotating and scaling are off, for example after the pointer left the
            // control, the knob stays centred, but the delta below is still applied.
            if (CameraGroup.EnabledRotating || CameraGroup.EnabledScaling)
            {
                Vector2 localTouchPosition = GetLocalPosition(eventData);
                _knob.localPosition = _knobPositionController.CalculateKnobLocalPosition(localTouchPosition);
            }
            else
            {
                _knob.localPosition = Vector3.zero;
            }

            var touchPosition = eventData.position;
            var delta = touchPosition - _previousPosition;

            // Horizontal wins: a step past the threshold on x rotates and returns, so that event
            // never scales. With a threshold of 5, delta (8, 12) only rotates and delta (3, 12)
            // only scales.
            if (Mathf.Abs(delta.x) > ConfigCamera.JoystickDeltaMin)
            {
                _moved = true;
                Rotate(delta.x);

                _previousPosition = touchPosition;
                return;
            }

            if (Mathf.Abs(delta.y) > ConfigCamera.JoystickDeltaMin)
            {
                _moved = true;
                Scale(delta.y);

                _previousPosition = touchPosition;
            }
        }

        public void ResetKnob()
        {
            _knob.localPosition = Vector3.zero;
        }

        private void Rotate(float delta)
        {
            // The horizontal delta is negated, so a drag to the right lowers angle Y, in steps of
            // JoystickSensitivityX.
            CameraGroup
                .AddToAngleY(-delta * ConfigCamera.JoystickSensitivityX, force: false);
        }

        private void Scale(float delta)
        {
            // The vertical delta, not negated and scaled by JoystickSensitivityY, is added to the
            // camera's Y position.
            CameraGroup
                .AddToCameraPositionY(delta * ConfigCamera.JoystickSensitivityY, force: false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (IsBlocked)
            {
                return;
            }

            // Coming back over the control mid-press turns rotating and scaling back on after
            // OnPointerExit turned them off.
            if (IsInDrag)
            {
                CameraGroup.EnableCameraRotatingScaling(true);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (IsBlocked)
            {
                return;
            }

            if (IsInDrag)
            {
                CameraGroup.EnableCameraRotatingScaling(false);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (IsBlocked)
            {
                return;
            }

            IsInDrag = false;

            if (!IsInTutorial)
            {
                CameraGroup.EnableCameraMoving(true);
            }

            // Always turned on at release, so an exit during the drag cannot leave rotating and
            // scaling disabled.
            CameraGroup.EnableCameraRotatingScaling(true);

            if (!_moved)
            {
                // The reset runs before OnClick, so subscribers see the camera already reset.
                CameraGroup.ResetScaleAndRotation();

                OnClick();
            }

            _knob.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Takes the pointer's screen position minus this object's world position, giving the
        /// offset that the knob clamp works on.
        /// </summary>
        private Vector2 GetLocalPosition(PointerEventData eventData)
        {
            return eventData.position - (Vector2)transform.position;
        }
    }

    /// <summary>
    /// Clamps an offset to a circle of the given radius, comparing squared lengths so a square root
    /// is only taken when clamping.
    /// </summary>
    internal class KnobPositionController
    {
        private float _maxRadius;
        private float _sqrMaxRadius;

        public KnobPositionController(float maxRadius)
        {
            _maxRadius = maxRadius;
            _sqrMaxRadius = maxRadius * maxRadius;
        }

        public Vector2 CalculateKnobLocalPosition(Vector2 localTouchPosition)
        {
            Vector2 newLocalPosition = Vector2.zero;

            float sqrLocalTouchPosition = localTouchPosition.sqrMagnitude;

            if (sqrLocalTouchPosition > _sqrMaxRadius)
            {
                // The factor sqrt(r²/|p|²) equals r/|p| and keeps the direction; radius 20 and
                // touch (30, 40) give length 50, factor 0.4 and knob (12, 16).
                newLocalPosition = localTouchPosition * (float)Math.Sqrt(_sqrMaxRadius / sqrLocalTouchPosition);
            }
            else
            {
                newLocalPosition = localTouchPosition;
            }

            return newLocalPosition;
        }
    }
}

/*
 * Drives a three-level camera rig. A moving root is panned over the ground and clamped to the
 * ground border limits. A rotating root has its height and pitch set from one normalized zoom
 * value, and the camera sits beneath it. Zoom (0..1) maps linearly onto the configured height and
 * X-angle ranges, while yaw orbits the rotating root around the point on the cells' base plane
 * seen at screen centre, within the configured angle either side of the starting yaw. Start
 * captures the starting yaw and zoom, then pulls the rig into bounds and sets the start zoom.
 */
using DRARITEC.Cubes.Cells;
using DRARITEC.Cubes.Config;
using DRARITEC.Cubes.Game;

using DRARITEC.Generic.Extensions;
using DRARITEC.Generic.Monads;
using DRARITEC.Unity.Extensions;

using DG.Tweening;

using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using System;

public class CameraGroup : SceneObject
{
    [Dependency]
    public GroundBorderManager GroundBorderManager { get; set; }

    [Dependency]
    public ConfigCamera ConfigCamera { get; set; }

    [Dependency]
    public CellsContainer CellsContainer { get; set; }

    [SerializeField]
    private Transform _rootMoving;

	[SerializeField]
    private Transform _rootRotating;

    [SerializeField]
    private Camera _camera;

    /// <summary>
    /// Normalized zoom in 0..1: 0 means PositionYMin height and AngleXMin pitch, 1 means
    /// PositionYMax and AngleXMax.
    /// </summary>
    private float _cameraPositionY;

    /// <summary>
    /// World yaw at Start; the centre of the allowed yaw range and the target that
    /// ResetScaleAndRotation returns to.
    /// </summary>
    private float _cameraStartAngleY;

    /// <summary>
    /// Input locks; AddToCameraPositionY and AddToAngleY skip the scaling and rotating locks when
    /// called with force, but Move has no such override.
    /// </summary>
    private bool _enabledMoving = true;

    private bool _enabledRotating = true;

    private bool _enabledScaling = true;

    public bool EnabledRotating
    {
        get { return _enabledRotating; }
    }

    public bool EnabledScaling
    {
        get { return _enabledScaling; }
    }

    private void Start()
    {
        // Without both roots the rig is left as placed and the zoom value stays 0.
        if (_rootRotating == null || _rootMoving == null)
            return;

        _cameraStartAngleY = _rootRotating.transform.rotation.eulerAngles.y;
        // Converts the current local height to zoom: with min 10, max 30 and height 20 the value
        // is 0.5.
        _cameraPositionY = (_rootRotating.transform.localPosition.y - ConfigCamera.PositionYMin) / (ConfigCamera.PositionYMax - ConfigCamera.PositionYMin);

        // A zero move still runs the border clamp, pulling the rig inside the ground limits.
        Move(Vector3.zero);

        // Subtracting the current value brings zoom to 0, so the next call lands it on
        // PositionYStart (clamped to 0..1) with matching height and pitch.
        AddToCameraPositionY(-CameraPositionY);
        AddToCameraPositionY(ConfigCamera.PositionYStart);
    }

    private Vector3 ViewCentre
    {
        get
        {
            // Ray through the screen centre; its point at the height of
            // CellsContainer.StartPosition is the pivot for yaw orbiting.
            Vector3 cameraDirection = _camera.ViewportPointToRay(new Vector3(0.5f, 0.5f)).direction;
			// Vertical gap divided by the ray's vertical component gives the distance along the
			// ray: a camera 20 above the plane with direction y of -0.5 reaches it after 40 units.
			float length = Mathf.Abs((_camera.transform.position.y - CellsContainer.StartPosition.y) / cameraDirection.y);
            return _camera.transform.position + cameraDirection * length;
        }
    }

    public float CameraPositionY
    {
        get { return _cameraPositionY; }
    }

    public float CameraRotationY
    {
        get
        {
            var angle = _rootRotating.transform.rotation.eulerAngles.y;
            var delta = _cameraStartAngleY - angle;
            // Yaw offset from start as a fraction of the limit: start 45, current 30 and limit 60
            // give 0.25.
            return delta / ConfigCamera.MaxDeltaAngleY;
        }
    }

    public void Move(Vector3 delta)
    {
        if (!_enabledMoving)
            return;

        // Limited movement camera
        var position = _rootMoving.position + delta;
        var minCameraPos = GroundBorderManager.CameraPositionMin;
        var maxCameraPos = GroundBorderManager.CameraPositionMax;

        // Only X and Z are limited to the border rectangle; height passes through unchanged.
        position = new Vector3(Mathf.Clamp(position.x, minCameraPos.x, maxCameraPos.x), position.y, Mathf.Clamp(position.z, minCameraPos.z, maxCameraPos.z));

        _rootMoving.position = position;
    }

    public void AddToCameraPositionY(float delta, bool force = false)
    {
        if (!_enabledScaling && !force)
            return;

        if (_rootRotating == null || _rootMoving == null)
            return;

        _cameraPositionY = CameraPositionY + delta;
        // Zoom saturates at 0 and 1, so any part of a delta past either end is dropped rather than
        // stored.
        _cameraPositionY = Mathf.Clamp01(CameraPositionY);

        // Height and pitch both come from the same zoom value, e.g. zoom 0.25 with heights 10..30
        // gives height 15.
        _rootRotating.transform.localPosition = _rootRotating.transform.localPosition.SetY(Mathf.Lerp(ConfigCamera.PositionYMin, ConfigCamera.PositionYMax, CameraPositionY));
        _rootRotating.transform.rotation = Quaternion.Euler(_rootRotating.transform.rotation.eulerAngles.SetX(Mathf.Lerp(ConfigCamera.AngleXMin, ConfigCamera.AngleXMax, CameraPositionY)));
    }

    public void AddToAngleY(float angle, bool force = false)
    {
        if (!_enabledRotating && !force)
            return;

        if (_rootRotating == null || _rootMoving == null)
            return;

        // Euler yaw comes back in 0..360, so a start of 10 turned left reads as 350 rather than
        // -10.
        float angleY = _rootRotating.transform.rotation.eulerAngles.y;

        // With a limit under 180, readings at or past start + 360 - limit are moved down by 360:
        // start 10, limit 30, reading 350 becomes -10, inside the allowed -20..40, so the clamp
        // below sees a continuous value.
        if (ConfigCamera.MaxDeltaAngleY < 180f && angleY >= _cameraStartAngleY + 360f - ConfigCamera.MaxDeltaAngleY)
            angleY -= 360f;

        var endingAngle = angleY + angle;

        // Limits of 180 or more leave yaw unclamped.
        if (ConfigCamera.MaxDeltaAngleY < 180f)
            endingAngle = Mathf.Clamp(endingAngle, _cameraStartAngleY - ConfigCamera.MaxDeltaAngleY, _cameraStartAngleY + ConfigCamera.MaxDeltaAngleY);

        // Moving camera
        Vector3 delta = _rootRotating.position - ViewCentre;
        
        // The offset from the screen-centre pivot is taken before yaw changes, because ViewCentre
        // reads the current camera transform; turning it by the clamped yaw change and adding the
        // difference makes the root orbit the pivot instead of spinning in place.
        Vector2 target = new Vector2(delta.x, delta.z);
        Vector2 rotatedTarget = target.Rotate(angleY - endingAngle);
        Vector2 difference = rotatedTarget - target;
        
        // Only X and Z shift, so orbiting keeps the rig's height.
        _rootRotating.transform.position += new Vector3(difference.x, 0f, difference.y);

        // Rotating camera
        _rootRotating.transform.rotation = Quaternion.Euler(_rootRotating.transform.rotation.eulerAngles.SetY(endingAngle));
    }
    
    public void EnableCameraMoving(bool enable)
    {
        _enabledMoving = enable;
    }

    /// <summary>
    /// Sets both locks at once; the setters below change one each.
    /// </summary>
    public void EnableCameraRotatingScaling(bool enable)
    {
        _enabledScaling = enable;
        _enabledRotating = enable;
    }

    public void EnableCameraRotating(bool enable)
    {
        _enabledRotating = enable;
    }

    public void EnableCameraScaling(bool enable)
    {
        _enabledScaling = enable;
    }

    public void CameraMoveToPoint(Vector3 pos, Action onComplete)
    {
        // Tweens this object's own transform, not the moving root, to the point over one second,
        // so Move's border clamp is not applied; onComplete is invoked when the tween finishes.
        transform.DOMove(pos, 1).OnComplete(() => onComplete());

    }

    public void ResetScaleAndRotation()
    {
        // Both gaps are measured once here; the tween then applies them in pieces.
        var deltaPositionY = ConfigCamera.PositionYStart - CameraPositionY;
        var deltaAngleY = _cameraStartAngleY - _rootRotating.transform.rotation.eulerAngles.y;

        float valuePrevious = 0;
        // Tweens a counter from 0 to 1 over DurationReset and applies each step's increment times
        // the full gap: with a zoom gap of -0.3, a step from 0.2 to 0.5 applies -0.09, and the
        // increments add up to the whole gap. force lets the reset run while rotating or scaling
        // is locked.
        DOTween.To(() => { return valuePrevious; }, val =>
        {
            var delta = val - valuePrevious;
            AddToCameraPositionY(delta * deltaPositionY, true);
            AddToAngleY(delta * deltaAngleY, true);

            valuePrevious = val;
        }, 1, ConfigCamera.DurationReset);
    }
}

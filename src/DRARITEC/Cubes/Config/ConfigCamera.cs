/*
 * Camera limits and sensitivities kept in an asset. The field initializers give a new asset its
 * starting values, and the cell, position, angle and reset fields start at zero.
 */
using UnityEngine;

namespace DRARITEC.Cubes.Config
{
    public class ConfigCamera: ScriptableObject
    {
        public int MinCell;
        public int MaxCell;
        public float MovingDeltaMin = 1;
        public float MaxDeltaAngleY = 45;
        public float SensitivityScaling = 1;
        public float SensitivityRotating = 0.1f;
        public float PositionYStart;
        public float PositionYMin;
        public float PositionYMax;
        public float AngleXMin;
        public float AngleXMax;
        public float DurationReset;
        public float JoystickDeltaMin = 2.5f;
        public float JoystickSensitivityX = 1;
        public float JoystickSensitivityY = 0.025f;
    }
}

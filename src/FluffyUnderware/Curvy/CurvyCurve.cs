/*
 * Curvy spline option enums and interpolatable metadata interfaces. CurvyBezierModeEnum uses bit
 * values so its modes can be combined, and ConnectionHeadingEnum puts Minus, Sharp and Plus at -1,
 * 0 and 1, with Auto beyond them.
 */
using UnityEngine;
using System;
using FluffyUnderware.Curvy.Utils;

namespace FluffyUnderware.Curvy
{
    #region ## Editor Enums ##
    public enum CurvyBezierModeEnum
    {
        /// <summary>
        /// None is 0 and every other member is its own bit, so Direction with Connections combines
        /// to 5, and testing for a member takes masking rather than equality.
        /// </summary>
        None = 0,
        Direction = 1,
        Length = 2,
        Connections = 4
    };
    #endregion

    #region ## Public Enums ##   
    public enum ConnectionHeadingEnum
    {
        Minus = -1,
        Sharp = 0,
        Plus = 1,
        Auto = 2
    }

    public enum CurvyPlane
    {
        XY,
        XZ,
        YZ
    }

    public enum CurvyInterpolation
    {
        Linear,
        CatmullRom,
        TCB,     
        Bezier  
    }

    public enum CurvyClamping
    {
        Clamp,
        Loop,
        PingPong
    }

    public enum CurvyOrientation
    {
        None,
        Dynamic,
        Static
    }
    public enum CurvyOrientationSwirl
    {
        None,
        Segment,
        AnchorGroup,
        AnchorGroupAbs
    }

    public enum CurvyUpdateMethod
    {
        Update,
        LateUpdate,
        FixedUpdate
    };

    public enum CurvyPositionMode
    {
        Relative,
        WorldUnits
    }

    public enum CurvyRepeatingOrderEnum
    {
        Random,
        Row
    }
    #endregion

    #region ## Interfaces ##
    public interface ICurvyInterpolatableMetadata : ICurvyMetadata
    {
        object Value { get; }
        object InterpolateObject(ICurvyMetadata b, float f);
    }

    /// <summary>
    /// The generic variant adds a typed Interpolate beside the object-returning InterpolateObject
    /// from the base interface.
    /// </summary>
    public interface ICurvyInterpolatableMetadata<U> : ICurvyInterpolatableMetadata
    {
        U Interpolate(ICurvyMetadata b, float f);
    }
    #endregion
}

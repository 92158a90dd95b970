/*
 * Vector helpers for linear interpolation, building a vector from an angle, triangle area and
 * comparing directions.
 */
using UnityEngine;

namespace DRARITEC.Unity
{
    public static class VectorUtils
    {
		public const float VectorEqualityEpsilon = 0.001f;
        /// <summary>
        /// Maps v from x1..x2 onto y1..y2 without clamping: v=5 with 0..10 gives t=0.5, halfway
        /// from y1 to y2, while v=15 gives t=1.5, past y2.
        /// </summary>
        public static Vector3 Linear(float v, float x1, float x2, Vector3 y1, Vector3 y2)
        {
            float t = (v - x1) / (x2 - x1);
            Vector3 result = (y2 - y1) * t + y1;
            return result;
        }

        public static Vector3 LinearClamp(float v, float x1, float x2, Vector3 y1, Vector3 y2)
        {
            // Clamping t to 0..1 keeps the result between y1 and y2, so v=15 with 0..10 returns
            // y2.
            float t = Mathf.Clamp01((v - x1) / (x2 - x1));
            Vector3 result = (y2 - y1) * t + y1;
            return result;
        }

        public static Vector2 MakeByAngle(float angle, float magnitude = 1.0f)
        {
            // The angle is in radians: MakeByAngle(Mathf.PI / 2, 2) gives about (0, 2).
            return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * magnitude;
        }

        public static float TriangleArea(Vector2 pt1, Vector2 pt2, Vector2 pt3) 
        {
            float a = (pt2 - pt1).magnitude;
            float b = (pt3 - pt2).magnitude;
            float c = (pt1 - pt3).magnitude;
            // Heron's formula from the side lengths: points (0,0), (3,0), (0,4) give sides 3, 5
            // and 4, s=6 and area √(6·3·1·2)=6.
            float s = (a + b + c) * 0.5f;
            return Mathf.Sqrt(s * (s - a) * (s - b) * (s - c));
        }

		public static bool Equals(Vector3 v, Vector3 other, float epsilon)
		{
			// Compares directions only, ignoring length; with the default 0.001 the angle may be
			// up to about 2.6 degrees, and a zero vector normalizes to zero and so never matches.
			return Vector3.Dot (v.normalized, other.normalized) >= 1.0f - epsilon;
		}

		public static bool Equals(Vector3 v, Vector3 other)
		{
			return Equals(v, other, VectorEqualityEpsilon);
		}
    }

}

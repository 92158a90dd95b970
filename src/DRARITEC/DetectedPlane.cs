/*
 * Read-only snapshot of a found surface: its position, rotation, a distance figure and optionally
 * the scene object behind it, all set once by the constructor.
 */
using UnityEngine;

namespace DRARITEC
{
    public class DetectedPlane
    {
        public DetectedPlane(Vector3 pos, Quaternion rotation, float distance, GameObject plane = null)
        {
            Position = pos;
            Rotation = rotation;
            Distance = distance;
            GameObject = plane;
        }

        public Vector3 Position { get; private set; }

        public Quaternion Rotation { get; private set; }

        public GameObject GameObject { get; private set; }

        public float Distance { get; private set; }
    }
}

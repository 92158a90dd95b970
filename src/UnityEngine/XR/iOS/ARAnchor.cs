/*
 * Anchor value pairing a string identifier with a 4x4 transform matrix.
 */
namespace UnityEngine.XR.iOS
{
    public struct ARAnchor
    {
        public string identifier;
        public Matrix4x4 transform;
    }
}

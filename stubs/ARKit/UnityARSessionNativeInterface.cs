// Stand-in for the ARKit plug-in (UnityEngine.XR.iOS, AR device): hit tests find one horizontal plane at y = 0, seen through Camera.main.
using System.Collections.Generic;

namespace UnityEngine.XR.iOS
{
    public enum ARHitTestResultType
    {
        ARHitTestResultTypeFeaturePoint,
        ARHitTestResultTypeHorizontalPlane,
        ARHitTestResultTypeExistingPlaneUsingExtent
    }

    // A point in viewport coordinates (0..1).
    public struct ARPoint
    {
        public double x;
        public double y;
    }

    public struct ARHitTestResult
    {
        public UnityARMatrix4x4 worldTransform;
        public double distance;
    }

    public struct UnityARMatrix4x4
    {
        public Vector4 column0;
        public Vector4 column1;
        public Vector4 column2;
        public Vector4 column3;

        public UnityARMatrix4x4(Vector4 c0, Vector4 c1, Vector4 c2, Vector4 c3)
        {
            column0 = c0;
            column1 = c1;
            column2 = c2;
            column3 = c3;
        }
    }

    public static class UnityARMatrixOps
    {
        public static Vector3 GetPosition(UnityARMatrix4x4 matrix)
        {
            return new Vector3(matrix.column3.x, matrix.column3.y, matrix.column3.z);
        }
    }

    public class UnityARSessionNativeInterface
    {
        private static UnityARSessionNativeInterface _session;

        public static UnityARSessionNativeInterface GetARSessionNativeInterface()
        {
            if (_session == null)
            {
                _session = new UnityARSessionNativeInterface();
            }
            return _session;
        }

        // Every result type finds the same plane: the ground at y = 0.
        public List<ARHitTestResult> HitTest(ARPoint point, ARHitTestResultType types)
        {
            var results = new List<ARHitTestResult>();
            Camera camera = Camera.main;
            if (camera == null)
            {
                return results;
            }

            Ray ray = camera.ViewportPointToRay(new Vector3((float)point.x, (float)point.y, 0f));
            if (ray.direction.y >= 0f || ray.origin.y <= 0f)
            {
                return results;
            }

            Vector3 hit = ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
            results.Add(new ARHitTestResult
            {
                worldTransform = new UnityARMatrix4x4(
                    new Vector4(1f, 0f, 0f, 0f),
                    new Vector4(0f, 1f, 0f, 0f),
                    new Vector4(0f, 0f, 1f, 0f),
                    new Vector4(hit.x, 0f, hit.z, 1f)),
                distance = Vector3.Distance(camera.transform.position, hit)
            });
            return results;
        }
    }
}

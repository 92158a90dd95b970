/*
 * Holds two fixed message identifiers, each built as a new Guid on every access, and a component
 * with a hit-test transform, layer mask and 30-unit default ray distance.
 */
using UnityEngine.XR.iOS;
using System;

namespace UnityEngine.XR.iOS
{	
	public static class SubMessageIds {
	    public static System.Guid editorInitARKit { get { return new System.Guid("2e5d7c45-daef-474d-bf55-1f02f0a10b69"); } }
	    public static System.Guid editorInitARKitFaceTracking { get { return new System.Guid("3e86ccf6-93c6-4b07-b78f-0a60f6ed4a7a"); } }
	}

	public class EditorHitTest : MonoBehaviour 
	{
        public Transform m_HitTransform;
        public LayerMask collisionLayerMask;
        public float maxRayDistance = 30.0f;
    }
}

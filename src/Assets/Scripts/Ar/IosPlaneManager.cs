/*
 * Finds where the user is aiming at a real-world surface and turns that spot into an active plane
 * object. Each UpdateFocus call samples the screen center two ways: a physics raycast against
 * plane objects already placed, and native AR hit tests on a ring of screen points. The nearer
 * result is kept as DetectedPlane. ActivatePlane then reuses or instantiates a GameObject for it
 * and raises ActivePlaneSelected, and DeactivatePlane clears both values again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC;
using UnityEngine;
using UnityEngine.XR.iOS;

namespace Assets.Scripts.Ar
{
	public class IosPlaneManager : MonoBehaviour, IPlaneManager
	{
		public event Action<ARPlane> ActivePlaneSelected;

		private const float CombineDelta = 0.05f;
		private const float MinDistance = 0.1f;

		[SerializeField] private GameObject _planePrefab;
		[SerializeField] private GameObject _testSphere;

		[SerializeField] private float _findingSquareDist = 3;
		[SerializeField] private int _hitPointCount = 5;

		public DetectedPlane DetectedPlane { get; private set; }

		private float _latTime;

		private ARPlane _activePlane;

		public ARPlane ActivePlane
		{
			get { return _activePlane; }
			// Raises ActivePlaneSelected only when the reference changes, so setting the same
			// plane twice fires once, and clearing a set plane fires with null.
			private set
			{
				if (_activePlane != value)
				{
					_activePlane = value;
					if (ActivePlaneSelected != null)
					{
						ActivePlaneSelected(_activePlane);
					}
				}
			}
		}

		/// <summary>
		/// Hit-test types tried in this order; HitTestAt stops at the first type that gives a
		/// usable distance.
		/// </summary>
		private static readonly ARHitTestResultType[] _resultTypes = new[]
		{
			ARHitTestResultType.ARHitTestResultTypeExistingPlaneUsingExtent,
			ARHitTestResultType.ARHitTestResultTypeHorizontalPlane,
			ARHitTestResultType.ARHitTestResultTypeFeaturePoint
		};

		private List<GameObject> _allTestList = new List<GameObject>();

		void Awake()
		{
		}

		public void UpdateFocus()
		{
			DetectPlane();
		}

		/// <summary>
		/// Needs a prior UpdateFocus; returns null when nothing was detected.
		/// </summary>
		public ARPlane ActivatePlane()
		{
			Debug.Log("[AR] Activating plane");

			if (DetectedPlane == null)
			{
				Debug.LogWarning("[AR] Focused plane not found");
				return null;
			}

			GameObject go;

			// A raycast hit on an existing plane carries its GameObject, which is reused and
			// re-rotated; hit-test results carry none, so a fresh prefab is placed at the detected
			// pose.
			if (DetectedPlane.GameObject != null)
			{
				go = DetectedPlane.GameObject;
				go.transform.rotation = DetectedPlane.Rotation;
				go.SetActive(true);
			}
			else
			{
				Debug.Log("[AR] Instantiating hit test plane");
				go = Instantiate(_planePrefab);
				go.transform.position = DetectedPlane.Position;
				go.transform.rotation = DetectedPlane.Rotation;
				go.transform.localScale = Vector3.one;
				go.SetActive(true);
			}

			ActivePlane = go.GetComponentInChildren<ARPlane>();

			return ActivePlane;
		}

		public void DeactivatePlane()
		{
			Debug.Log("[AR] Deactivating plane");

			ActivePlane = null;
			DetectedPlane = null;
		}

		public bool GetFocusSquarePlace(out Vector3 pos, out Quaternion rot)
		{
			Vector3 screenPos = new Vector3(Screen.width / 2f, Screen.height / 2f, _findingSquareDist);
			// Only works while the camera looks below the horizon (forward has a downward
			// component); otherwise returns false with zero pose.
			if (Vector3.Dot(Camera.main.transform.forward, Vector3.down) > 0)
			{
				pos = Camera.main.ScreenToWorldPoint(screenPos);
				Vector3 toPoint = pos - Camera.main.transform.position;
				Vector3 side = Vector3.Cross(toPoint, Vector3.up);
				// Crossing twice with up yields the horizontal part of toPoint reversed, e.g.
				// toPoint (0,-1,2) gives (0,0,-2), so the square lies flat and faces back toward
				// the camera.
				Vector3 targetVec = Vector3.Cross(side, Vector3.up);
				rot = Quaternion.LookRotation(targetVec, Vector3.up);
				return true;
			}
			else
			{
				pos = Vector3.zero;
				rot = Quaternion.identity;
				return false;
			}
		}

		private void DetectPlane()
		{
			Vector3 screenPos = new Vector3(Screen.width / 2f, Screen.height / 2f, _findingSquareDist);
			Ray screenRay = Camera.main.ScreenPointToRay(screenPos);

			DetectedPlane collisionPlane = null;

			RaycastHit hit;
			bool collision = Physics.Raycast(screenRay, out hit);

			if (collision)
			{
				// Only colliders that carry an ARPlane count; other physics hits are ignored.
				if (hit.collider.gameObject.GetComponent<ARPlane>() != null)
				{
					collisionPlane = new DetectedPlane(hit.point, hit.transform.rotation, hit.distance, hit.collider.gameObject);
				}
			}

			DetectedPlane hitTestPlane = DetectSurfaceByHitTest();

			if (collisionPlane == null)
			{
				DetectedPlane = hitTestPlane;
				return;
			}

			if (hitTestPlane == null)
			{
				DetectedPlane = collisionPlane;
				return;
			}

			// With both results present, the one nearer the camera wins.
			DetectedPlane = collisionPlane.Distance < hitTestPlane.Distance ? collisionPlane : hitTestPlane;
		}

		private DetectedPlane DetectSurfaceByHitTest()
		{
			// Samples lie on a circle around the screen center, e.g. 5 points on a 1080-pixel-high
			// screen give radius 216 px, 72 degrees apart.
			float radius = Screen.height / 5f;
			float angle = 0;
			List<float> allDist = new List<float>();
			var allPoints = new List<Vector3>();

			for (int i = 0; i < _hitPointCount; i++)
			{
				Vector2 pt = new Vector2(
								   Screen.width / 2f + Mathf.Cos(angle) * radius,
								   Screen.height / 2f + Mathf.Sin(angle) * radius);
				angle += (2 * Mathf.PI) / _hitPointCount;

				float dist = HitTestAt(pt, ref allPoints);
				// A negative distance means no hit at that point, so it adds no sample.
				if (dist < 0)
				{
					continue;
				}
				allDist.Add(dist);
			}

			if (!allDist.Any())
			{
				return null;
			}

			if (Time.time > _latTime + 0.5f)
			{
				AddTestSphere(allPoints);
			}

			return CombineResults(allDist.ToArray());
		}

		/// <summary>
		/// Groups distances into clusters and reports the most supported one. A value joins the
		/// first cluster whose running mean is within 0.05; e.g. 1.00, 1.03, 2.0 give clusters
		/// {1.00, 1.03} and {2.0}, so the result is 1.015. If every cluster has one member, the
		/// plain mean of all distances is used instead.
		/// </summary>
		private DetectedPlane CombineResults(float[] distances)
		{
			List<Pair<float, int>> results = new List<Pair<float, int>>();

			for (int i = 0; i < distances.Length; i++)
			{
				bool founded = false;

				foreach (Pair<float, int> pair in results)
				{
					float meanDist = pair.First / pair.Second;
					float newDist = distances[i];
					if (meanDist - CombineDelta < newDist &&
						meanDist + CombineDelta > newDist)
					{
						pair.First += newDist;
						pair.Second++;
						founded = true;
						break;
					}
				}

				if (!founded)
				{
					results.Add(new Pair<float, int>()
					{
						First = distances[i],
						Second = 1
					});
				}
			}

			float res = 0;
			int maxWeight = 1;
			foreach (var result in results)
			{
				if (result.Second > maxWeight)
				{
					maxWeight = result.Second;
				}
			}

			if (maxWeight == 1)
			{
				for (int i = 0; i < distances.Length; i++)
				{
					res += distances[i];
				}
				res /= distances.Length;
			}
			else
			{
				// On a tie in cluster size, the cluster created first wins.
				var toMean = results.First(p => p.Second == maxWeight);
				res = toMean.First / toMean.Second;
			}

			// The plane is placed along the camera's forward axis at the chosen distance, with no
			// rotation, not at any actual hit point.
			Vector3 flatPos = Camera.main.transform.position + Camera.main.transform.forward * res;
			return new DetectedPlane(flatPos, Quaternion.identity, res);
		}

		private float HitTestAt(Vector2 pt, ref List<Vector3> allPoints)
		{
			// Native hit tests take viewport coordinates in the 0..1 range, not pixels.
			Vector3 vptp = Camera.main.ScreenToViewportPoint(pt);
			ARPoint p = new ARPoint()
			{
				x = vptp.x,
				y = vptp.y
			};

			float dist = -1;

			foreach (ARHitTestResultType type in _resultTypes)
			{
				List<ARHitTestResult> hitTest = UnityARSessionNativeInterface.GetARSessionNativeInterface().HitTest(p, type);
				if (!hitTest.Any()) continue;

				foreach (ARHitTestResult res in hitTest)
				{
					Vector3 pos = UnityARMatrixOps.GetPosition(res.worldTransform);
					// Every hit position is recorded, including ones rejected below as too close.
					allPoints.Add(pos);

					// The check is on squared distance, so hits nearer than about 0.32 units to
					// the camera are skipped.
					if ((pos - Camera.main.transform.position).sqrMagnitude < MinDistance)
						continue;

					// Within one result type the farthest remaining hit wins.
					if (dist < res.distance)
					{
						dist = (float)res.distance;
					}
				}

				if (dist > 0) return dist;
			}

			return -1;
		}

		private void AddTestSphere(List<Vector3> allPoints)
		{
		}
	}
}

// Stand-in for Unity (UnityEngine): an orthographic camera and raycasts against box colliders.
// Not Unity's code: written from what src/ calls, so the scripts run on .NET.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		// the first enabled camera of the scene
		public static Camera main { get { return Host.All<Camera>().Find(c => c.enabled); } }

		// z of a viewport point is the distance along the camera's view
		public Vector3 ViewportToWorldPoint (Vector3 v)
		{
			float h = orthographicSize * 2f;
			float w = h * Screen.width / Screen.height;
			return transform.position + transform.localRotation * new Vector3((v.x - 0.5f) * w, (v.y - 0.5f) * h, v.z);
		}
		public Vector3 ScreenToViewportPoint (Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 ScreenToWorldPoint (Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Ray ScreenPointToRay (Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.localRotation * Vector3.forward);
		}
	}

	public class Collider : Behaviour { }
	public class BoxCollider : Collider { }

	public static class Physics
	{
		// the nearest active box (bounds from position and scale) within the distance
		public static bool Raycast (Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			foreach (var c in Host.All<BoxCollider>()) {
				if (!c.enabled) continue;
				Vector3 p = c.transform.position, s = c.transform.localScale;
				float near = 0f, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++) {
					float o = ray.origin[i], d = ray.direction[i], lo = p[i] - Math.Abs(s[i]) / 2f, hi = p[i] + Math.Abs(s[i]) / 2f;
					if (d == 0f) {
						if (o < lo || hi < o) far = -1f;
						continue;
					}
					float a = (lo - o) / d, b = (hi - o) / d;
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
				}
				if (far < near) continue;
				maxDistance = near;
				hit.collider = c;
				hit.distance = near;
				hit.point = ray.origin + ray.direction * near;
			}
			return hit.collider != null;
		}
	}
}

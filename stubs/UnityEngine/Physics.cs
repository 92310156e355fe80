// Stand-in for UnityEngine: Physics.Raycast against the boxes of the enabled colliders of active objects.
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider col in Object.FindObjectsOfType<Collider>())
			{
				float dist;
				if (col.enabled && Hit(ray, col, out dist) && dist < best)
				{
					best = dist;
					hitInfo.collider = col;
					hitInfo.distance = dist;
				}
			}
			return hitInfo.collider != null;
		}

		// Slab test of the ray against the collider's box in world space (its corners' bounds).
		static bool Hit(Ray ray, Collider col, out float dist)
		{
			Vector3 h = col.size * 0.5f;
			Vector3 a = col.transform.TransformPoint(col.center - h);
			Vector3 b = col.transform.TransformPoint(col.center + h);
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z) };
			float[] hi = { Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z) };
			// Starting tMin at 0 reports a ray that begins inside a box as a hit at distance 0;
			// Unity's Raycast misses colliders that contain the origin.
			float tMin = 0f, tMax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						dist = 0f;
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
			}
			dist = tMin;
			return tMin <= tMax;
		}
	}
}

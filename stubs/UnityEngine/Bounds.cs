// Stand-in for UnityEngine: Rect and Bounds.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
	}

	public struct Bounds
	{
		Vector3 mCenter;
		Vector3 mExtents;

		public Bounds(Vector3 center, Vector3 size) { mCenter = center; mExtents = size * 0.5f; }

		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
		public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
		public Vector3 min { get { return mCenter - mExtents; } }
		public Vector3 max { get { return mCenter + mExtents; } }

		public void SetMinMax(Vector3 min, Vector3 max) { mExtents = (max - min) * 0.5f; mCenter = min + mExtents; }

		public bool Intersects(Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}

		public bool Contains(Vector3 p)
		{
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		}

		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", mCenter, mExtents); }
	}
}

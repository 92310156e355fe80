// Stand-in for UnityEngine: Camera, orthographic, unrotated, looking along +z from its position, showing
// orthographicSize world units above and below its centre and the screen's aspect across.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The camera rendering right now: nothing is rendered, so none.
		public static Camera current
		{
			get { return null; }
		}

		float halfWidth
		{
			get { return orthographicSize * Screen.width / Screen.height; }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(d.x / (2f * halfWidth) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - 0.5f) * 2f * halfWidth, p.y + (position.y - 0.5f) * 2f * orthographicSize, p.z + position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, 0f)), Vector3.forward);
		}
	}
}

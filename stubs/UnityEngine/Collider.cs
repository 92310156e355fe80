// Stand-in for UnityEngine: Collider, a box (centre and size in the object's local space) that rays can hit.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
}

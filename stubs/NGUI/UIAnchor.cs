// Stand-in for NGUI: UIAnchor, which places its object at the centre of the container panel's clip region plus
// relativeOffset times the region's size.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public GameObject container;
	public Vector2 relativeOffset = Vector2.zero;
	public bool runOnlyOnce = true;

	void Update()
	{
		UIPanel panel = container != null ? container.GetComponent<UIPanel>() : null;
		// Only panel containers anchor, unlike NGUI.
		if (panel == null)
		{
			return;
		}
		Vector4 r = panel.baseClipRegion;
		float z = transform.localPosition.z;
		transform.position = container.transform.TransformPoint(r.x + relativeOffset.x * r.z, r.y + relativeOffset.y * r.w, 0f);
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, p.y, z);
		if (runOnlyOnce)
		{
			enabled = false;
		}
	}
}

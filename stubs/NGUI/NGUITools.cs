// Stand-in for NGUI: NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	// Adds a box collider the size of the object's widget.
	public static Collider AddWidgetCollider(GameObject go)
	{
		Collider box = go.GetComponent<Collider>();
		if (box == null)
		{
			box = go.AddComponent<Collider>();
		}
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			box.center = new Vector3((0.5f - w.pivotOffset.x) * w.width, (0.5f - w.pivotOffset.y) * w.height, 0f);
			box.size = new Vector3(w.width, w.height, 0f);
		}
		return box;
	}
}

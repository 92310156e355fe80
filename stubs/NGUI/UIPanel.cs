// Stand-in for NGUI: UIPanel, the container of widgets with an alpha and a clip region.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector2 clipOffset;
	// Centre x, y and size z (width), w (height) in the panel's space.
	public Vector4 baseClipRegion;
	public bool widgetsAreStatic;

	// Nothing is drawn, so there is no geometry to rebuild.
	public void SetDirty()
	{
	}
}

/*
 * On Awake, sets the attached UIPanel's base clip size to the fixed UI width and height, keeping
 * its x and y offsets.
 */
using UnityEngine;

public class SizePanelToScreenDimensions : MonoBehaviour
{
	void Awake ()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null)
		{
			LbUtil.Error("Can't size this if there is no UIPanel.");
			return;
		}

		panel.baseClipRegion = new Vector4(panel.baseClipRegion.x,
		                                   panel.baseClipRegion.y,
		                                   UIUtil.GetFixedUiWidth(),
		                                   UIUtil.GetFixedUiHeight());
	}

}

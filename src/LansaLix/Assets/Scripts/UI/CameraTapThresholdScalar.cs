/*
 * Scales the UICamera touch click threshold with screen width: 100 at 540 pixels wide, 200 at
 * 1080.
 */
using UnityEngine;

public class CameraTapThresholdScalar : MonoBehaviour
{
	private void Awake()
	{
		UICamera cam = GetComponent<UICamera>();
		if (cam != null)
		{
			cam.touchClickThreshold = (float)Screen.width/(float)540 * 100f;
		}
	}
}

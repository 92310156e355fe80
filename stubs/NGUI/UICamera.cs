// Stand-in for NGUI: UICamera, the event camera of the UI. It keeps the list of UI cameras; events come from the
// host (click NAME sends "OnClick"), so no camera is "current" outside an event.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> msList = new List<UICamera>();

	public static Camera currentCamera;
	public float touchClickThreshold = 40f;

	public static Camera mainCamera
	{
		get
		{
			msList.RemoveAll(c => c == null);
			return msList.Count > 0 ? msList[0].GetComponent<Camera>() : null;
		}
	}

	void Awake()
	{
		msList.Add(this);
	}

	void OnDestroy()
	{
		msList.Remove(this);
	}

	// The first collider hit through any enabled UI camera whose view holds the screen point.
	public static bool Raycast(Vector3 inPos, out RaycastHit hit)
	{
		msList.RemoveAll(c => c == null);
		foreach (UICamera uc in msList)
		{
			Camera cam = uc.GetComponent<Camera>();
			if (!uc.enabled || cam == null)
			{
				continue;
			}
			Vector3 v = cam.ScreenToViewportPoint(inPos);
			if (v.x < 0f || v.x > 1f || v.y < 0f || v.y > 1f)
			{
				continue;
			}
			if (Physics.Raycast(cam.ScreenPointToRay(inPos), out hit))
			{
				return true;
			}
		}
		hit = new RaycastHit();
		return false;
	}
}

// Stand-in for NGUI: UIButton. A disabled button turns its collider off, so a click no longer reaches it.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return enabled && (col == null || col.enabled);
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				enabled = value;
			}
		}
	}
}

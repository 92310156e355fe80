// Stand-in for NGUI: UIRoot, which scales the UI so that activeHeight pixels span 2 world units.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public int activeHeight
	{
		get { return manualHeight; }
	}

	void Update()
	{
		float size = 2f / activeHeight;
		transform.localScale = new Vector3(size, size, size);
	}
}

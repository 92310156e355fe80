using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIRoot))]
class ScaleUIRootByWidth : MonoBehaviour
{
	[SerializeField]
	private int _targetWidth = 480;

	public int TargetWidth
	{
		get { return _targetWidth; }
	}

	private UIRoot _root;

	void Awake ()
	{
		_root = GetComponent<UIRoot>();
		UpdateHeight();
	}

	private void Update()
	{
		UpdateHeight();
	}
	
	private void UpdateHeight()
	{
		// Set the nGUI root height to match the target width at constant ratio.
		_root.manualHeight = Mathf.RoundToInt(_targetWidth * ((float)Screen.height / (float)Screen.width));
	}

}

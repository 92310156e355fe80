using UnityEngine;

public class BackgroundLoader : MonoBehaviour 
{
	[SerializeField]
	private GameObject _backgroundPrefab;
	
	private GameObject _spawnedBackground;
	
	// Use this for initialization
	void Awake () 
	{
		_spawnedBackground = Instantiate(_backgroundPrefab) as GameObject;
		if(_spawnedBackground == null)
			return;
		
		_spawnedBackground.transform.parent = UICamera.mainCamera.transform.GetChild(0).GetChild(0); //The image camera is the first child of the main UIRoot.
		_spawnedBackground.transform.localPosition = new Vector3(0f,0f,200f);
		_spawnedBackground.transform.localScale = _backgroundPrefab.transform.localScale;
	}

	void OnDestroy()
	{
		Destroy(_spawnedBackground);
	}
}

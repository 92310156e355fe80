using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode()]
// Change the scale of camera to keep aspect ratio consistent.
class CutsceneCameraScaler : MonoBehaviour
{
	void Awake ()
	{
		// https://developer.apple.com/library/ios/documentation/DeviceInformation/Reference/iOSDeviceCompatibility/Displays/Displays.html
		float screenRatio = (float)Screen.height / (float)Screen.width;
		float actualSize = 480;
		actualSize *= screenRatio / (16.0f / 9.0f);
		camera.orthographicSize = actualSize;
	}		
}

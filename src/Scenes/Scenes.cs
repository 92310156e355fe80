using UnityEngine;

// The scenes of the build, by name, as Application.LoadLevel finds them.
public static class Scenes
{
	public static void Register()
	{
		Application.RegisterScene("Boot", BootScene.Build);
		Application.RegisterScene("FrontEnd", FrontEndScene.Build);
		Application.RegisterScene("DemoLevel", DemoLevelScene.Build);
	}
}

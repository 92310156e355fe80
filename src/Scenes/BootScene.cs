using UnityEngine;

// The "Boot" scene: the LansaLix logo, the load screen and the fader quad that InitialBoot switches before it loads "FrontEnd".
public static class BootScene
{
	public static void Build()
	{
		GameObject logo = new GameObject("LansaLixLogo");
		GameObject loadScreen = new GameObject("LoadScreen");
		MeshRenderer fader = new GameObject("Fader").AddComponent<MeshRenderer>();
		new GameObject("InitialBoot").AddComponent<InitialBoot>()
			.SetField("_lansaLixLogo", logo)
			.SetField("_loadScreenRoot", loadScreen)
			.SetField("_faderMeshRenderer", fader);
	}
}

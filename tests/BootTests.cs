/*
 * Starts the Boot scene on a freshly reset engine. After one step the logo shows and the load
 * screen is hidden, and within one simulated second the two swap and FrontEnd becomes the loaded
 * level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootHidesLogoShowsLoadScreenAndLoadsFrontEnd()
	{
		Engine.Reset();
		Scenes.Register();
		Application.LoadLevel("Boot");
		Engine.Step();
		GameObject logo = Engine.AllGameObjects.First(go => go.name == "LansaLixLogo");
		GameObject loadScreen = Engine.AllGameObjects.First(go => go.name == "LoadScreen");
		Assert.True(logo.activeSelf);
		Assert.False(loadScreen.activeSelf);

		Engine.Run(1f);

		Assert.False(logo.activeSelf);
		Assert.True(loadScreen.activeSelf);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}
}

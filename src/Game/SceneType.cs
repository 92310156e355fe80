namespace Game
{
	// Kinds of scene in the scene manifest; Dev is the kind of a scene not listed.
	public enum SceneType
	{
		Dev,
		Demo,
		TitleScreen,
		Chapter_01,
	}
}

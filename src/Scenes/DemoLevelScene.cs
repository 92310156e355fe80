using UnityEngine;

// The "DemoLevel" scene: the level data the levels load into, pointing at the GameControl prefab's board. The grid
// descriptions are there as the Inspector keeps them, one a cell; the board, the UI and the services come along
// with the kept GameControl and "Game UI Root".
public static class DemoLevelScene
{
	public static void Build()
	{
		LevelData levelData = new GameObject("LevelData").AddComponent<LevelData>();
		levelData.gameControlPrefab = GameControlPrefab.Get();
		for (int i = 0; i < levelData.maGridZonePrimary.Length; i++)
		{
			levelData.maGridZonePrimary[i] = new GridTileDesc();
		}
	}
}

using UnityEngine;

// The classic match-3 tile set (BoardManager.maGameTileSet[1], chosen by a level's mIndexedTileSet): the path set's
// tiles with its "GridPath" cells playable, the eight basic gems with their match types, and the line and cross bombs.
public static class Match3TileSetPrefab
{
	public static TileSet Build(TileSet pathSet)
	{
		TileSet tileSet = new GameObject("TileSetMatch3").AddComponent<TileSet>();
		tileSet.tileAtlasPrefab = pathSet.tileAtlasPrefab;
		tileSet.tileAtlasName = (string[])pathSet.tileAtlasName.Clone();
		tileSet.tileTypeHashcode = (int[])pathSet.tileTypeHashcode.Clone();
		TileSet.ID path;
		tileSet.FindGridTileNameSetID("GridPath", out path);
		tileSet.tileTypeHashcode[(int)path] = Tile.Type.GridPlayable.ToString().GetHashCode();
		for (int i = 0; i < TileSet.msCountBasicTiles; i++)
		{
			Entry(tileSet, TileSet.BasicTileIDFirst + i, "Gem" + (i + 1), Tile.Type.Basic, Tile.MatchType.Matches_A + i);
		}
		Entry(tileSet, TileSet.ID.Combo02, "ComboLineBomb", Tile.Type.ComboLineBomb, Tile.MatchType.UNCLASSIFIED);
		Entry(tileSet, TileSet.ID.Combo03, "ComboCrossBomb", Tile.Type.ComboCrossBomb, Tile.MatchType.UNCLASSIFIED);
		Engine.MakePrefab(tileSet.gameObject);
		return tileSet;
	}

	static void Entry(TileSet tileSet, TileSet.ID id, string spriteName, Tile.Type type, Tile.MatchType matchType)
	{
		tileSet.tileAtlasName[(int)id] = spriteName;
		tileSet.tileTypeHashcode[(int)id] = type.ToString().GetHashCode();
		tileSet.tileMatchType[(int)id] = matchType;
		tileSet.tileAtlasPrefab.spriteList.Add(new UISpriteData { name = spriteName, width = 24, height = 24 });
	}
}

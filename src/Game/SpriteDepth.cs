namespace Game
{
	// NGUI sprite depths, in drawing order, 2 apart (a tile's label takes depth + 1).
	public enum SpriteDepth
	{
		GridTileDepth = 2,
		GridTileMidDepth = 4,
		UnderlayDepth = 6,
		GameTileDepth = 8,
		PropTileDepth = 10,
		OverlayDepth = 12,
		LockTileDepth = 14,
		PlayerToolDepth = 16,
		ActorDepth = 18,
	}
}

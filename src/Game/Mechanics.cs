namespace Game
{
	// The one set of game mechanics a level uses.
	public enum Mechanics
	{
		Standard,
		NoHero,
		ClassicDropTiles,
		GroundHazards,
		FallingTreasure,
		FallingHazards,
	}
}

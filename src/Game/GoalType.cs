/*
 * Goals combine: CollectKills | MatchCollectibleTiles is 9.
 */
using System;

namespace Game
{
	// Level goal flags.
	[Flags]
	public enum GoalType
	{
		None = 0,
		CollectKills = 1 << 0,
		CollectTreasureTiles = 1 << 1,
		CollectAllPowerups = 1 << 2,
		MatchCollectibleTiles = 1 << 3,
	}
}

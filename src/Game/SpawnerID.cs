using System;

namespace Game
{
	// Enemy spawner flags: the name at index i has the value 1 << i (GridTile maps a spawner name to its index).
	[Flags]
	public enum SpawnerID
	{
		Spawner_01 = 1 << 0,
		Spawner_02 = 1 << 1,
		Spawner_03 = 1 << 2,
		Spawner_04 = 1 << 3,
		Spawner_05 = 1 << 4,
		Spawner_06 = 1 << 5,
		Spawner_07 = 1 << 6,
		Spawner_08 = 1 << 7,
	}
}

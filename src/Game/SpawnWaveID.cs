namespace Game
{
	// Spawn waves from 1 (LevelData indexes its waves by id - 1); 0 means no wave.
	public enum SpawnWaveID
	{
		Wave_01 = 1,
		Wave_02 = 2,
		Wave_03 = 3,
		Wave_04 = 4,
		Wave_05 = 5,
	}
}

namespace Game
{
	// How enemies are spawned: on a timer, or in waves.
	public enum SpawnRate
	{
		Timed,
		Waves,
	}
}

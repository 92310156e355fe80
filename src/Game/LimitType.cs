namespace Game
{
	// What limits a level.
	public enum LimitType
	{
		Time,
		TimedSurvival,
		Moves,
	}
}

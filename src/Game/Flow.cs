namespace Game
{
	// Whether actors act in real time or by turns.
	public enum Flow
	{
		Realtime,
		TurnBased,
	}
}

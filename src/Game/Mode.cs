/*
 * Values run in order from SinglePlayer = 0 to TreasureRaid = 6.
 */
namespace Game
{
	// Game modes.
	public enum Mode
	{
		SinglePlayer,
		Excavation,
		StatueCollection,
		GuildChallenge,
		MonsterMatch,
		TreasureDrop,
		TreasureRaid,
	}
}

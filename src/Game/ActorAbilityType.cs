namespace Game
{
	// Hero abilities (player tools); the tools run from Unspecified to Sack.
	public enum ActorAbilityType
	{
		Unspecified,
		Melee,
		Sack,
		GateKey,
	}
}

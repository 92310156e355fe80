/*
 * Modes combine with |, so a board can be in play with input locked: PlayInProgress | LockedInput
 * is 5.
 */
using System;

namespace Game
{
	// Board mode flags; Default clears them all.
	[Flags]
	public enum BoardMode
	{
		Default = 0,
		PlayInProgress = 1 << 0,
		PlayFinishing = 1 << 1,
		LockedInput = 1 << 2,
		LimitedInput = 1 << 3,
		LimitedInputPauseForTileSelect = 1 << 4,
		LimitedInputToolsOnly = 1 << 5,
		LimitedInputPathTilesOnly = 1 << 6,
		SkipMatchEvaluations = 1 << 7,
		ZoneTransition = 1 << 8,
		ZoneScroll = 1 << 9,
	}
}

/*
 * Serializable data object that holds a single public integer score field.
 */
using System;

[Serializable]
public class PlayerLevelStats {
	public int score;

	/// <summary>
	/// Empty constructor leaves score at zero, the default for int.
	/// </summary>
	public PlayerLevelStats () {
	}
}

/*
 * Builds localized objective, limit and tool strings by choosing a Localization key and filling
 * its {0} placeholder with a number from the level data or the current game objective.
 */
using UnityEngine;

public static class UIStringUtil
{
	public static string GetObjectiveReminderText(LevelData levelData)
	{
		// The game mode comes from the running GameControl's objective, not from levelData, which
		// only supplies the guild-challenge score.
		switch (MonoSingleton<GameControl>.Instance.mGameObjective.GetGameMode())
		{
			case Game.Mode.GuildChallenge:
				string scoreString = Localization.Get("TXTID_OBJECTIVE_SCORE");
				return FormatObjective(scoreString, levelData.mGoalMinScore);
				
			case Game.Mode.MonsterMatch:
				string monsterMatchString = Localization.Get("TXTID_OBJECTIVE_DESTROY");
				return FormatObjective(monsterMatchString, MonoSingleton<GameControl>.Instance.mGameObjective.GetKillsTotal());

			case Game.Mode.Excavation:
				string excavationString = Localization.Get("TXTID_OBJECTIVE_EXCAVATION");
				return FormatObjective(excavationString, MonoSingleton<GameControl>.Instance.mGameObjective.GetSlatesTotal());

			case Game.Mode.StatueCollection:
				string statueString = Localization.Get("TXTID_OBJECTIVE_STATUE");
				return FormatObjective(statueString, MonoSingleton<GameControl>.Instance.mGameObjective.GetCollectibleStatuesTotal());

			case Game.Mode.TreasureDrop:
				string treasureString = Localization.Get("TXTID_OBJECTIVE_DROP");
				return FormatObjective(treasureString, MonoSingleton<GameControl>.Instance.mGameObjective.GetTreasuresTotal());

			case Game.Mode.TreasureRaid:
				string treasureTextID = "TXTID_OBJECTIVE_TREASURE";
				// A total of exactly 1 uses the key with "_SINGLE" appended
				// (TXTID_OBJECTIVE_TREASURE_SINGLE); any other total, including 0, uses the plain
				// key.
				if (MonoSingleton<GameControl>.Instance.mGameObjective.GetTreasuresTotal() == 1)
				{
					treasureTextID += "_SINGLE";
				}
				// treasureString was declared in the TreasureDrop section; switch sections share
				// one scope, so it is reused here.
				treasureString = Localization.Get(treasureTextID);
				return FormatObjective(treasureString, MonoSingleton<GameControl>.Instance.mGameObjective.GetTreasuresTotal());

			default:
				return "CRITICAL ERROR: Can't deduce game mode.";
		}
	}

	public static string GetObjectiveLimitText (LevelData levelData)
	{
		
		// Only a move limit yields text; any other limit type gives an empty string.
		if (levelData.IsGameLimitType(Game.LimitType.Moves))
		{
			string movesLimitString = Localization.Get("TXTID_OBJECTIVE_LIMIT_MOVES");
			return string.Format(movesLimitString, levelData.mMoveLimit);
		}

		return string.Empty;
	}
	
	public static string GetToolName(Game.ActorAbilityType toolType)
	{
		// The key is built from the enum member's name, so renaming a member changes which entry
		// is looked up.
		return Localization.Get(string.Format("TXTID_PURCHASE_NAME_{0}", toolType.ToString()));
	}
		
	public static string GetToolDescription(Game.ActorAbilityType toolType)
	{
		return Localization.Get(string.Format("TXTID_PURCHASE_DESC_{0}", toolType.ToString()));
	}

	private static string FormatObjective(string input, object goal = null)
	{
		// A null goal returns the localized text untouched instead of formatting it.
		if (goal == null)
		{
			return input;
		}

		return string.Format(input, goal);
	}
}

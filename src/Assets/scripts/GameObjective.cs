/*
 * Tracks one level's goals and limits: it counts down lives, time, moves, kills and powerups,
 * counts collected keys, projectiles and treasure, and decides whether the level is won, lost or
 * can continue. It learns about play only through the event system: Start subscribes it, and
 * NotifyEvent resets counters on init or restart and updates them on player actions, awards and
 * actor deaths. UpdateObjectivesCheckEndOfLevel subtracts Time.deltaTime, so it suits per-frame
 * polling, while EvaluateObjectivesFinal gives a closing verdict; both test success before
 * failure. A failure records a loss text ID, which then decides whether a continue is offered and
 * how much time or moves it gives back.
 */
using System;

using UnityEngine;

[AddComponentMenu("GamePlay Systems/MatchZ/Manager/Objective Manager")]

public class GameObjective : MonoBehaviour, ILbEventListener
{
	/// <summary>
	/// Only IsPlaying reads this; ResetObjectives sets Playing and PauseObjective switches between
	/// the two values.
	/// </summary>
	private enum Status : int { Paused, Playing }
	
	public float mRalraFenPowerupActivateDuration;
	public float mBonusPowerupDespawnDuration;

	public int mLevelsPerUpgrade;
	public float mSpeedIncPerUpgrade;
	public float mSpeedUpgradeMax;

	private Status mStatus = Status.Paused;
	/// <summary>
	/// Localization key for why the level was lost, with empty meaning no pending loss. The
	/// continue and end-of-level checks compare it against fixed keys, so the keys written in
	/// EvaluateFailureAllObjectives must match them exactly.
	/// </summary>
	private string mTextIDLoss;

	private PrizeDefinition mCurrentPrize = null;
	/// <summary>
	/// Set when a treasure powerup tile is collected and cleared whenever CurrentPrize is assigned,
	/// including through CollectCurrentPrize and ResetObjectives. While it is set, the per-frame
	/// check reports a prize win ahead of any other result.
	/// </summary>
	private bool mbCurrentPrizeAvailable = false;

	/// <summary>
	/// Reset only when the first level of a progression starts, so lives carry over into later
	/// levels; each hero death takes one.
	/// </summary>
	private int mLivesRemaining;
	private float mTimeRemaining;
	private int mMovesRemaining;
	private int mKillsRemaining;
	private int mPowerupsRemaining;
	private int mKeysCollected;
	private int mProjectilesCollected;
	private int mTreasureCollected;
	private TextBlaster mTextBlaster;

	public string CollectedEpicTreasureName { get; private set; }
	public bool HasEpicTreasureBeenCollectedThisLevel
	{
		// Start and ResetObjectives set the name to string.Empty, so any other value, including
		// the null held before Start runs, reads as collected.
		get { return (CollectedEpicTreasureName != string.Empty); }
	}

	public PrizeDefinition CurrentPrize
	{
		get { return mCurrentPrize; }
		// Assigning a prize, even null, withdraws any pending prize availability.
		set { 
			mCurrentPrize = value; 
			mbCurrentPrizeAvailable = false;
		}
	}
	
	public Game.Mode GetGameMode()
	{
		return DeduceGameMode(MonoSingleton<LevelData>.Instance.mGameMechanics,
						  MonoSingleton<LevelData>.Instance.mGoalType);
	}
	
	/// <summary>
	/// Returns SinglePlayer for every combination of mechanics and goals; the arguments are not
	/// read.
	/// </summary>
	public static Game.Mode DeduceGameMode(Game.Mechanics mechanics, Game.GoalType goals)
	{
		return Game.Mode.SinglePlayer;
	}
	
	/// <summary>
	/// Hands the prize to the caller and clears it through the property, which also drops
	/// mbCurrentPrizeAvailable so the prize win is not reported again.
	/// </summary>
	public void CollectCurrentPrize(out PrizeDefinition prize)
	{
		prize = CurrentPrize;
		CurrentPrize = null;
	}	
	
	/// <summary>
	/// Raises baseSpeed by mSpeedIncPerUpgrade for each mLevelsPerUpgrade levels past the first,
	/// then caps it at mSpeedUpgradeMax when that is positive. With either tuning value at zero or
	/// below, or on the first level, baseSpeed comes back unchanged. Example: base 2 with two
	/// upgrades of 0.5 gives 3, and a max of 2.5 clamps that to 2.5.
	/// </summary>
	public float CalculateUpgradedSpeed( float baseSpeed )
	{
		float speed = baseSpeed;
		if( mLevelsPerUpgrade > 0 && mSpeedIncPerUpgrade > 0.0f 
			&& MonoSingleton<LevelData>.Instance.CurrentLevelProgression > 1 )
		{
			// Progression 1 is the first level, so one is subtracted before dividing into upgrade
			// steps.
			float speedUpgrade = (MonoSingleton<LevelData>.Instance.CurrentLevelProgression-1) / mLevelsPerUpgrade;
			speed += ( speedUpgrade * mSpeedIncPerUpgrade );
			 
			// The clamp also keeps the speed at or above zero; a zero max leaves it uncapped.
			if( mSpeedUpgradeMax > 0.0f )
				speed = Mathf.Clamp( speed, 0.0f, mSpeedUpgradeMax );
		}
		
		return speed;
	}

	public int GetStarsEarned(int score)
	{
		return 0;
	}

	public int GetStarsEarnedFromCurrentScore()
	{
		return GetStarsEarned(GameControl.Score().CurrentScore());
	}
	///////////////////////////////////////////////////////////////////////////
	//	STATUS
	///////////////////////////////////////////////////////////////////////////
	public int GetLivesTotal()
	{
		// Fixed at three; ResetObjectives uses it as the starting lives on the first level of a
		// progression.
		return 3;
	}

	public int GetLivesRemaining()
	{
		return mLivesRemaining;
	}

	public float GetTimeTotal()
	{
		return MonoSingleton<LevelData>.Instance.mTimeLimitSecs;
	}

	public float GetTimeRemaining()
	{
		return mTimeRemaining;
	}

	public int GetMovesTotal()
	{
		return MonoSingleton<LevelData>.Instance.mMoveLimit;
	}

	public int GetMovesRemaining()
	{
		return mMovesRemaining;
	}

	public void SetMovesRemaining(int moves)
	{
		// Negative input is stored as 0, which the moves-limit failure check treats as out of
		// moves.
		mMovesRemaining = Mathf.Max(moves, 0);
	}

	public int GetKillsTotal()
	{
		return MonoSingleton<LevelData>.Instance.mGoalMinKills;
	}

	public int GetKillsRemaining()
	{
		return mKillsRemaining;
	}

	public int GetPowerupsTotal()
	{
		return GameControl.ActiveZone().CountPowerups();
	}

	public int GetPowerupsRemaining()
	{
		return mPowerupsRemaining;
	}

	/// <summary>
	/// Sums slate hit points laid out in the level data rather than counting tiles: HP3 adds 3, HP2
	/// adds 2, HP1 adds 1, so one SlateHP3 and two SlateHP1 give 5. Positions without a descriptor
	/// are skipped.
	/// </summary>
	public int GetSlatesTotal()
	{
		int count = 0;
		for( int c = 0; c < MonoSingleton<LevelData>.Instance.Columns(); ++ c )
		{
			for( int r = 0; r < MonoSingleton<LevelData>.Instance.Rows(); ++ r )
			{
				GridTileDesc desc = GameControl.Board().GetGridTileDescAtGPos( c, r );
				if( desc == null )
					continue;
				
				if( desc.mUnderlay == GridTile.UnderlayType.SlateHP3 )
				{
					count += 3;
				}
				else if( desc.mUnderlay == GridTile.UnderlayType.SlateHP2 )
				{
					count += 2;
				}
				else if( desc.mUnderlay == GridTile.UnderlayType.SlateHP1 )
				{
					count++;
				}
			}
		}
		
		return count;
	}

	/// <summary>
	/// Uses the same weights on live board state: only selected grid tiles whose underlay tile is
	/// still in play contribute, so the result is on the same scale as GetSlatesTotal.
	/// </summary>
	public int GetSlatesRemaining()
	{
		int count = 0;

		GameTile tileProp = null;
		LbManagedArray<GridTile> gridsel = GameControl.Zones().mGridSelected;
		// The walk ends when the next index returned is -1.
		for( int i = gridsel.FirstItemIndex(); i > -1; i = gridsel.NextItemIndex(i) )
		{
			GridTile grid = gridsel[i];
			
			tileProp = grid.GetOwnedTileBySlot( GridTile.OwnedSlot.Underlay );
			if( tileProp != null && tileProp.IsInPlay() )
			{
				if( tileProp.mTileType == Tile.Type.PropSlate_3 ) {
					count += 3;
				} else if( tileProp.mTileType == Tile.Type.PropSlate_2 ) {
					count += 2;
				} else if( tileProp.mTileType == Tile.Type.PropSlate_1 ) {
					count++;
				}
			}
		}
		
		return count;
	}

	public int GetHazardsOnPathTotal()
	{
		return GameControl.Zones().CountTotalEnemySpawnNodes();
	}
	
	public int GetHazardsOnPathRemaining()
	{
		return GameControl.Zones().CountActiveEnemySpawnNodes();
	}
	
	public int GetTreasuresTotal()
	{
		return MonoSingleton<LevelData>.Instance.mGoalMinLoot;
	}

	/// <summary>
	/// Required treasure count minus treasures collected, or 0 when the level requires none.
	/// Example: 5 required and 2 collected leaves 3.
	/// </summary>
	public int GetTreasuresRemaining()
	{
		int remaining = 0;
		
		if (GetTreasuresTotal() > 0)
		{
			remaining += (GetTreasuresTotal() - mTreasureCollected);
		}
		
		return remaining;
	}

	public int GetCollectibleBasicTilesTotal()
	{
		int total = 0;
		
		if( MonoSingleton<LevelData>.Instance.maBasicTileCollection != null )
		{
			for (int i = 0; i < MonoSingleton<LevelData>.Instance.maBasicTileCollection.Length; ++i)
			{
				if (MonoSingleton<LevelData>.Instance.maBasicTileCollection[i] > 0)
				{
					total += MonoSingleton<LevelData>.Instance.maBasicTileCollection[i];
				}
			}
		}
		
		return total;
	}

	/// <summary>
	/// Sums, for each basic tile kind with a positive target, the target minus the count collected
	/// so far. maBasicTileCollected is sized by TileSet.msCountBasicTiles, so the level's
	/// collection array must be no longer than that.
	/// </summary>
	public int GetCollectibleBasicTilesRemaining()
	{
		int remaining = 0;

		if( MonoSingleton<LevelData>.Instance.maBasicTileCollection != null )
		{
			for (int i = 0; i < MonoSingleton<LevelData>.Instance.maBasicTileCollection.Length; ++i)
			{
				if (MonoSingleton<LevelData>.Instance.maBasicTileCollection[i] > 0)
				{
					remaining += MonoSingleton<LevelData>.Instance.maBasicTileCollection[i] - maBasicTileCollected[i];
				}
			}
		}
		
		return remaining;
	}

	public int GetCollectibleStatuesTotal()
	{
		return MonoSingleton<LevelData>.Instance.mKeyTileCollection;
	}

	/// <summary>
	/// Target minus keys collected, or 0 with no key target; the award handler caps mKeysCollected
	/// at the target, so this does not go below zero.
	/// </summary>
	public int GetCollectibleStatuesRemaining()
	{
		int remaining = 0;

		if (MonoSingleton<LevelData>.Instance.mKeyTileCollection > 0)
		{
			remaining = MonoSingleton<LevelData>.Instance.mKeyTileCollection - mKeysCollected;
		}
		
		return remaining;
	}

	public int GetCollectibleProjectilesTotal()
	{
		return MonoSingleton<LevelData>.Instance.mProjectileCollection;
	}

	/// <summary>
	/// Same scheme as the statues, using the projectile target and the capped mProjectilesCollected
	/// count.
	/// </summary>
	public int GetCollectibleProjectilesRemaining()
	{
		int remaining = 0;

		if (MonoSingleton<LevelData>.Instance.mProjectileCollection > 0)
		{
			remaining = MonoSingleton<LevelData>.Instance.mProjectileCollection - mProjectilesCollected;
		}

		return remaining;
	}

	/// <summary>
	/// Prepares every counter for a fresh attempt and runs on both init and restart events. The
	/// powerup total is read from the active zone at this moment, so that zone must be set up
	/// before the reset event arrives.
	/// </summary>
	public void ResetObjectives()
	{
		// Set level loss state
		ClearLossTextID();
		
		// no current prizes
		CurrentPrize = null;
		CollectedEpicTreasureName = string.Empty;

		// Lets the PlayerCompletedPrimaryGoals broadcast fire once more for this attempt.
		mbNotifiedPrimaryGoalsCompleted = false;
		
		// Reset Stats
		if( MonoSingleton<LevelData>.Instance.CurrentLevelProgression == 1 )
		{
			mLivesRemaining = GetLivesTotal();
		}
		
		mTimeRemaining = MonoSingleton<LevelData>.Instance.mTimeLimitSecs;
		mMovesRemaining = GetMovesTotal();
		mKillsRemaining = GetKillsTotal();
		mPowerupsRemaining = GetPowerupsTotal();
		ResetCollectedTreasureStats();
		
		// Allow objective to act as normal
		mStatus = Status.Playing;
	}

	// Pauses the game objective
	public void PauseObjective(bool bPaused = true)
	{
		// The default argument pauses; passing false resumes.
		mStatus = (bPaused ? Status.Paused : Status.Playing);
	}

	public void RefreshObjectives()
	{
	}

	public bool IsPlaying()
	{
		return (mStatus == Status.Playing);
	}

	public void SetLossTextID(string textID)
	{
		// Null or empty IDs clear the loss instead of storing a blank key.
		if (string.IsNullOrEmpty(textID))
		{
			ClearLossTextID();
		}
		else
		{
			mTextIDLoss = textID;
		}
	}

	public void ClearLossTextID()
	{
		mTextIDLoss = string.Empty;
	}

	public string GetLossTextID()
	{
		return mTextIDLoss;
	}

	/// <summary>
	/// Empty when no loss is recorded, otherwise the localized string for the stored key.
	/// </summary>
	public string GetLossText()
	{
		if (string.IsNullOrEmpty(mTextIDLoss))
		{
			return string.Empty;
		}

		return Localization.Get(mTextIDLoss);
	}

	///////////////////////////////////////////////////////////////////////////
	//	HELPERS
	///////////////////////////////////////////////////////////////////////////

	public bool ContinueFromLossPossible()
	{
		// Out-of-matches and out-of-lives losses never allow a continue; any other recorded loss,
		// or none at all, does.
		if (!string.IsNullOrEmpty(mTextIDLoss))
		{
			// No continues from these loses
			if (mTextIDLoss == "TXTID_LOSE_MATCHES")	
			{
				return false;
			}
			
			if (mTextIDLoss == "TXTID_LOSE_SURVIVOR")
			{
				return false;
			}
		}
		return true;
		
	}
	
	/// <summary>
	/// For a moves or time loss, adds the tuning-bag amount, clears the loss and returns true; the
	/// time amount is whole seconds added to mTimeRemaining. A zero or negative amount, or any
	/// other loss key, returns false and keeps the loss recorded, and with no loss it returns true
	/// and changes nothing. Example: a moves loss with continue_amount_moves of 5 turns 0 moves
	/// into 5.
	/// </summary>
	public bool ContinueFromLossSuccessful()
	{
		// Add amount if any
		if (!string.IsNullOrEmpty(mTextIDLoss))
		{
			if (mTextIDLoss == "TXTID_LOSE_MOVES")
			{
				int moveBonus = MonoSingleton<AppConfig>.Instance.DataManager.TuningBag.GetInt("continue_amount_moves");
				
				if (moveBonus > 0)
				{
					mMovesRemaining += moveBonus;
					ClearLossTextID();
					return true;
				}
			}
			else if (mTextIDLoss == "TXTID_LOSE_TIME")
			{
				int timeBonus = MonoSingleton<AppConfig>.Instance.DataManager.TuningBag.GetInt("continue_amount_time_seconds");
				
				if (timeBonus > 0)
				{
					mTimeRemaining += timeBonus;
					ClearLossTextID();
					return true;
				}
			}
			
			// No continue bonus
			return false;
		}
		
		// No loss, can continue
		return true;
	}

	/// <summary>
	/// Each of these reports false, so none of the drop-tile spawn queries allows a spawn.
	/// </summary>
	public bool CanSpawnDropTile() { return false; }
	public bool CanSpawnDropTileDefense() { return false; }
	public bool CanSpawnDropTileTreasure() { return false; }
	public bool CanSpawnDropTileHazard() { return false; }


	/// <summary>
	/// Ticks the clock under Time and TimedSurvival limits, then reports the first result in
	/// priority order: prize win, then win, then loss. It returns true only when resultID has been
	/// set. A survivor loss with lives still left comes back as CtrlContinuePlay instead of
	/// CtrlGameLose.
	/// </summary>
	public bool UpdateObjectivesCheckEndOfLevel(out LbEventID resultID)
	{
		resultID = LbEventID.NULL;
		
		if( MonoSingleton<LevelData>.Instance.IsGameLimitType(Game.LimitType.Time) || 
			MonoSingleton<LevelData>.Instance.IsGameLimitType(Game.LimitType.TimedSurvival) )
		{
			// Subtracts the frame's delta, so calling this more than once per frame runs the clock
			// faster than real time.
			mTimeRemaining -= Time.deltaTime;
		}
		
		// Immediately give chance for prize if one is there... It's a value thing.
		if (mbCurrentPrizeAvailable)
		{
			// A prize win wipes out any pending loss.
			ClearLossTextID();
			resultID = LbEventID.CtrlGameWinPrize;
			return true;
		}
		
		// Look for success conditions
		if (EvaluateSuccessAllObjectives(true))
		{
			ClearLossTextID();
			resultID = LbEventID.CtrlGameWin;
			return true;
		}
		
		// Look for failure conditions
		if (EvaluateFailureAllObjectives(true))
		{
			resultID = LbEventID.CtrlGameLose;
			// Zero hero lifesigns records this key, while lives are counted separately on hero
			// deaths; with lives left the player resumes instead of losing.
			if (mTextIDLoss == "TXTID_LOSE_SURVIVOR" 
				&& GetLivesRemaining() > 0)
			{
				resultID = LbEventID.CtrlContinuePlay;
			}
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Closing verdict without the clock tick or the prize check. Success is tested before failure,
	/// so a level whose goals are met wins even if its moves or time have also run out.
	/// </summary>
	public bool EvaluateObjectivesFinal(out LbEventID resultID)
	{
		resultID = LbEventID.NULL;
		
		// Check success first
		if (EvaluateSuccessAllObjectives(false))
		{
			resultID = LbEventID.CtrlGameWin;
			return true;
		}
		
		if (EvaluateFailureAllObjectives(false))
		{
			resultID = LbEventID.CtrlGameLose;
			if (mTextIDLoss == "TXTID_LOSE_SURVIVOR" 
				&& GetLivesRemaining() > 0)
			{
				resultID = LbEventID.CtrlContinuePlay;
			}
			return true;
		}
		
		return false;
	}

	public bool HasCompletedPrimaryObjectives()
	{
		// Calling this can trigger the one-time PlayerCompletedPrimaryGoals broadcast.
		return EvaluateSuccessPrimaryObjectives(true);
	}

	public bool HasFailedObjectives()
	{
		// Looks only at lives; losses from lifesigns, time or moves do not show here.
		return (mLivesRemaining <= 0);
	}

	///////////////////////////////////////////////////////////////////////////
	//	COLLECTIONS
	///////////////////////////////////////////////////////////////////////////
	private int[] maBasicTileCollected = new int[TileSet.msCountBasicTiles];
	private bool[] maBasicTileAwardCollection = new bool[TileSet.msCountBasicTiles];
	/// <summary>
	/// Every reset marks all treasure slots blocked; a slot counts as reachable only once it is
	/// unblocked and not yet collected.
	/// </summary>
	private bool[] maTreasureBlocked = new bool[LevelData.msMaxTreasuresAllowed];
	private bool[] maTreasureCollected = new bool[LevelData.msMaxTreasuresAllowed];

	/// <summary>
	/// Zeroes the collected counts and marks every treasure slot blocked and uncollected.
	/// </summary>
	public void ResetCollectedTreasureStats()
	{
		mKeysCollected = 0;
		mProjectilesCollected = 0;
		mTreasureCollected = 0;
		
		for (int i = 0; i < maBasicTileCollected.Length; ++i)
		{
			maBasicTileCollected[i] = 0;
			maBasicTileAwardCollection[i] = false;
		}

		for (int i = 0; i < LevelData.msMaxTreasuresAllowed; ++i)
		{
			maTreasureBlocked[i] = true;
			maTreasureCollected[i] = false;
		}
	}

	/// <summary>
	/// Under the treasure goal, true when the unblocked, uncollected slots are at least as many as
	/// the treasures still needed; any other goal type passes. Only the first GetTreasuresTotal
	/// slots are read, so the level's minimum loot must not exceed msMaxTreasuresAllowed. Example:
	/// 4 required, 1 collected and 2 open slots gives 2 &gt;= 3, which is false.
	/// </summary>
	public bool CanReachRemainingTreasures()
	{
		if (MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.CollectTreasureTiles))
		{
			int flagged = 0;
			for (int i = 0; i < GetTreasuresTotal(); ++i)
			{
				if (!maTreasureBlocked[i] && !maTreasureCollected[i]) flagged++;
			}

			return (flagged >= GetTreasuresRemaining());
		}
		return true;
	}

	/// <summary>
	/// Each call counts toward the treasure goal, but only a sender that is itself a treasure
	/// powerup tile makes a prize available.
	/// </summary>
	public void OnCollectedTreasure(EventPowerup puEvent)
	{
		mTreasureCollected++;

		GameTile puTile = puEvent.PowerupSender();
		
		if (puTile != null && puTile.IsPowerupTileTreasure(false))
		{
			mbCurrentPrizeAvailable = true;
		}
	}

	public void OnCollectedPowerup(EventPowerup puEvent)
	{
		// Only feature letters, digits and RalraFen powerups count toward the collect-all-powerups
		// goal.
		if (puEvent.PowerupType() == Tile.Type.PwrUpFeatureLetter ||
			puEvent.PowerupType() == Tile.Type.PwrUpDigit ||
			puEvent.PowerupType() == Tile.Type.PwrUpRalraFen)
		{
			mPowerupsRemaining--;
		}
	}

	///////////////////////////////////////////////////////////////////////////
	//	EVENTS
	///////////////////////////////////////////////////////////////////////////

	public void OnUpdateCheckPathToTreasures()
	{
	}

	public void OnFailLevelNoMatches()
	{
	}

	///////////////////////////////////////////////////////////////////////////
	//
	///////////////////////////////////////////////////////////////////////////
	public virtual bool NotifyEvent(LbEventID eventID, LbEventData data = null)
	{
		if (eventID == LbEventID.CtrlGotoInitPlay)
		{
			ResetObjectives();

			if (mTextBlaster == null)
			{
				// Cached once here; the enemy-death branch depends on it, so an init event must
				// arrive before any enemy dies.
				mTextBlaster = MonoSingleton<UIController>.Instance.GetHud<InGameHud>().TextBlaster;
			}
		}
		else if (eventID == LbEventID.CtrlRestartPlay)
		{
			ResetObjectives();
		}
		else if (eventID == LbEventID.PlayerTookAction)
		{
			if (MonoSingleton<LevelData>.Instance.IsGameLimitType(Game.LimitType.Moves))
			{
				mMovesRemaining--;
			}
		}
		else if (eventID == LbEventID.PlayerAwardMatch)
		{
			if (MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.MatchCollectibleTiles))
			{
				TallyBasicTileCollectionCount();
			}
		}
		else if (eventID == LbEventID.PlayerAwardCollectible)
		{
			if (MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.MatchCollectibleTiles))
			{
				EventTile tileEvt = data.AsType<EventTile>();

				if (tileEvt != null)
				{
					if (MonoSingleton<LevelData>.Instance.mKeyTileCollection > 0 &&
							tileEvt.mGameTile.mTileType == Tile.Type.CollectedKey)
					{
						// Capped at the level target so the remaining count cannot fall below
						// zero.
						mKeysCollected = Mathf.Min(mKeysCollected + 1, MonoSingleton<LevelData>.Instance.mKeyTileCollection);
					}

					if (MonoSingleton<LevelData>.Instance.mProjectileCollection > 0 &&
							tileEvt.mGameTile.mTileType == Tile.Type.CollectedProjectile)
					{
						mProjectilesCollected = Mathf.Min(mProjectilesCollected + 1, MonoSingleton<LevelData>.Instance.mProjectileCollection);
					}
				}
			}
		}
		else if (eventID == LbEventID.PlayerAwardPowerup)
		{
			EventPowerup puEvent = data.AsType<EventPowerup>();

			if (puEvent != null)
			{
				// Treasure credit does not depend on the goal type; powerup credit applies only
				// under the collect-all-powerups goal.
				if (puEvent.PowerupSender() != null && puEvent.PowerupSender().IsPowerupTileTreasure(false))
				{
					OnCollectedTreasure(puEvent);
				}

				if (MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.CollectAllPowerups))
				{
					OnCollectedPowerup(puEvent);
				}
			}
		}
		else if (eventID == LbEventID.ActorDeath)
		{
			EventActor actorEvent = data.AsType<EventActor>();
			
			if (actorEvent != null)
			{
				if (actorEvent.mSender.type == Actor.Type.Enemy)
				{
					// Floats the enemy's score 29 units above it, using the same GetScoreForEnemy
					// value that GameScore adds, so the number shown follows the current
					// multiplier.
					mTextBlaster.TextBlast(UIUtil.ToFormattedString(GameControl.Score().GetScoreForEnemy(actorEvent.mSender)),
						actorEvent.mSender.transform.localPosition + new Vector3(0f, 29f), 30f, Color.red, 1.5f);
					
					mKillsRemaining--;
				}
				else if (actorEvent.mSender.type == Actor.Type.Hero)
				{
					mLivesRemaining--;
				}
			}
		}
		
		return false;
	}

	// Use this for initialization
	void Start()
	{
		// Set here so the epic-treasure check reads as not collected before the first reset runs.
		CollectedEpicTreasureName = string.Empty;

		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlGotoInitPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlRestartPlay);
		
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerTookAction);
		
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardMatch);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardPowerup);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardCollectible);
		
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.DropTileSpawned);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.DropTileDespawned);
		
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ActorDeath);
	}

	// Update is called once per frame
	void Update()
	{
	}

	///////////////////////////////////////////////////////////////////////
	//	MEMBER FUNCTIONS
	///////////////////////////////////////////////////////////////////////

	private bool EvaluateSuccessAllObjectives(bool LevelInProgress = true)
	{		
		// A win requires the primary goals to be met first.
		if (!EvaluateSuccessPrimaryObjectives(LevelInProgress))
		{
			return false;
		}
		
		// Under a timed-survival limit, meeting the goals is not enough: the clock must also be
		// down to 0.9 seconds or less.
		if (MonoSingleton<LevelData>.Instance.IsGameLimitType(Game.LimitType.TimedSurvival) && mTimeRemaining > 0.9f)
		{
			// to win, you need to survive until the time runs out
			return false;
		}
		
		return true;
	}

	private bool mbNotifiedPrimaryGoalsCompleted = false;
	/// <summary>
	/// Every goal type the level uses must have nothing left, and goal types it does not use are
	/// ignored, so a level using none of them passes at once. The first pass broadcasts
	/// PlayerCompletedPrimaryGoals, and the flag blocks repeats until the next reset.
	/// </summary>
	private bool EvaluateSuccessPrimaryObjectives(bool LevelInProgress = true)
	{
		if (MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.CollectKills) && GetKillsRemaining() > 0)
		{
			return false;
		}

		if (MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.CollectTreasureTiles) && GetTreasuresRemaining() > 0)
		{
			return false;
		}
		
		if (MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.CollectAllPowerups) && GetPowerupsRemaining() > 0)
		{
			return false;
		}
		
		if (!mbNotifiedPrimaryGoalsCompleted)
		{
			mbNotifiedPrimaryGoalsCompleted = true;
			MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.PlayerCompletedPrimaryGoals);
		}
		
		return true;
	}

	private bool EvaluateFailureAllObjectives(bool LevelInProgress = true)
	{
		// Lifesigns come from the zones, not from mLivesRemaining; they are checked first, so a
		// survivor loss takes precedence over time or move losses.
		int heroLifesigns = GameControl.Zones().HeroLifesigns();
		
		// Immediately rollback if the player loses all lifes first.
		if (heroLifesigns == 0)
		{
			SetLossTextID("TXTID_LOSE_SURVIVOR");
			return true;
		}
		
		// Timed out...
		if (MonoSingleton<LevelData>.Instance.IsGameLimitType(Game.LimitType.Time) && 
				mTimeRemaining <= 0.9f)
		{
			// Time counts as out at 0.9 seconds or less, not at zero. Timed-survival levels skip
			// this check, since for them a run-out clock is the win condition.
			SetLossTextID("TXTID_LOSE_TIME");
			return true;
		}
		
		// Out of moves...
		if (MonoSingleton<LevelData>.Instance.IsGameLimitType(Game.LimitType.Moves) && 
				mMovesRemaining <= 0)
		{
			// Moves run out at zero or below.
			SetLossTextID("TXTID_LOSE_MOVES");
			return true;
		}
		
		return false;
	}

	private void TallyBasicTileCollectionCount()
	{
	}
}

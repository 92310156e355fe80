/*
 * Keeps the running score and a combo multiplier and updates both from the events registered in
 * Start. Points come from powerup awards, which add the event's amount, and from enemy deaths,
 * which score the enemy's multiplier times the base enemy score times the combo; each such change
 * is broadcast as ScoreChanged. The score is zeroed only when the first level of a progression
 * initializes, so it carries across later levels and continues. The multiplier returns to 1 on
 * every start or restart and drops back after a quiet period in Update.
 */
using System;
using UnityEngine;

[AddComponentMenu("GamePlay Systems/MatchZ/Manager/Score Manager")]
public class GameScore : MonoBehaviour, ILbEventListener
{
	public int baseScoreDigits;
	public int baseScoreFeatureLetter;
	public int baseScoreRalraFenPowerup;
	public int baseScoreBonusPowerup;
	
	public int baseScoreEnemy;
	public float scoreMultiplierTimeOut;

	protected int mScoreCurrent = 0;
	/// <summary>
	/// Starts at 0, so enemy kills score nothing until a start or restart event calls
	/// ResetMultiplier.
	/// </summary>
	protected int mScoreMultiplier = 0;

	protected LbUtilTimer mMultiplierTimer = new LbUtilTimer();
	
	private float mLastSlateClearTime = 0.0f;
	private int mSlateRecentHitCount = 0;
	
	private float mLastBarricadeClearTime = 0.0f;
	private int mBarricadeRecentHitCount = 0;
	
	public int CurrentScore()
	{
		return mScoreCurrent;
	}

	public void IncMultiplier()
	{
		mScoreMultiplier ++;
	}

	public void ResetMultiplier()
	{
		mScoreMultiplier = 1;
	}

	public int GetScoreForMatch()
	{
		MatchTracker matchTracker = GameControl.Board().mMatchTracker;
		if (matchTracker != null && matchTracker.HaveMatches())
		{
			int score = 0;
			
			// The tracker's special-tile tally runs before the match results are read; an
			// auto-destruct match is worth 0.
			matchTracker.TallyScoreRelatedSpecialTiles();
			
			Game.MatchAward matchResult = matchTracker.GetMatchResults();

			switch (matchResult)
			{
			case Game.MatchAward.Award_SysAutoDestruct:
				return 0;
			}

			return score;
		}

		return 0;
	}

	public int GetScoreForEnemy(Actor enemy)
	{
		int score = 0;
		if (enemy != null)
		{
			// Example: enemy multiplier 1.5, base 100 and combo 2 give 300; the product is rounded
			// to the nearest int.
			score = Mathf.RoundToInt(enemy.mScoreMultiplier * baseScoreEnemy * mScoreMultiplier);
		}
		
		return score;
	}

	public virtual bool NotifyEvent(LbEventID eventID, LbEventData data = null)
	{
		if (eventID == LbEventID.CtrlGotoInitPlay)
		{
			// Prevent mid-game resets
			if (MonoSingleton<LevelData>.Instance.CurrentLevelProgression == 1)
			{
				mScoreCurrent = 0;
			}
		}
		else if (eventID == LbEventID.CtrlStartPlay || eventID == LbEventID.CtrlRestartPlay)
		{
			// Dont reset score. Support for multiple continues.
			ResetMultiplier();
			
			// Re-broadcasts the unchanged score so listeners show the carried-over value after a
			// continue.
			MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.ScoreChanged, new LbEventData(mScoreCurrent));
			return true;
		}
		else if (eventID == LbEventID.PlayerAwardMatch)
		{
			return true;
		}
		else if (eventID == LbEventID.PlayerAwardPowerup)
		{
			EventPowerup puEvent = data.AsType<EventPowerup>();

			if (puEvent != null)
			{
				mScoreCurrent += puEvent.GetAmount();

				MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.ScoreChanged, new LbEventData(mScoreCurrent));
				return true;
			}
		}
		else if (eventID == LbEventID.PlayerCompletedPrimaryGoals)
		{
		}
		else if (eventID == LbEventID.ActorDeath)
		{
			EventActor actorEvent = data.AsType<EventActor>();
			
			if (actorEvent != null)
			{
				if (actorEvent.mSender.type == Actor.Type.Enemy)
				{
					mScoreCurrent += GetScoreForEnemy(actorEvent.mSender);
					
					MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.ScoreChanged, new LbEventData(mScoreCurrent));
				}
			}
		}
		
		return false;
	}


	void Start()
	{
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlGotoInitPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlStartPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlRestartPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardMatch);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardPowerup);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerCompletedPrimaryGoals);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ActorDeath);
	}

	void Update()
	{
		// Above 1, the timer expiry is kept at scoreMultiplierTimeOut while tiles are still
		// moving; once the board settles and the timer expires, the multiplier drops back to 1.
		if (mScoreMultiplier > 1)
		{
			// Validate score multiplier
			// - If game is not doing anything, and the timeout has expired, reset the multiplier
			if (GameControl.Board().statusTilesSettled)
			{
				if (mMultiplierTimer.IsTimerExpired())
				{
					ResetMultiplier();
				}
			}
			else
			{
				mMultiplierTimer.SetExpireDuration(scoreMultiplierTimeOut);
			}
		}
	}
}

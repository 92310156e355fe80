/*
 * Builds the GameControl object that runs a game, on the first call to Get only, and hands back
 * the same one afterwards. The root carries GameControl, an event-driven state machine, GameScore
 * and the VFX collection with its effect lists and two spawn pools. Under it sit a Board child,
 * holding the zone components and a filled BoardManager, and an Objective child. Build fills
 * tuning values, links board, objective and score into GameControl's fields, and calls
 * Engine.MakePrefab on the root last. Each particle effect is built the same way, as its own
 * prefab holding one ParticleSystem.
 */
using PathologicalGames;
using UnityEngine;

// The GameControl prefab: GameControl with its state machine, GameObjective, GameScore, GameCollectionVFX with its two
// pools and effects, and the board. It is made once and kept (AppConfig and LevelData point at it).
public static class GameControlPrefab
{
	/// <summary>
	/// Null until the first Get; after that it holds the one built instance.
	/// </summary>
	static GameControl msPrefab;

	public static GameControl Get()
	{
		if (msPrefab == null)
		{
			msPrefab = Build();
		}
		return msPrefab;
	}

	static GameControl Build()
	{
		GameObject root = new GameObject("GameControl");
		GameControl control = root.AddComponent<GameControl>();
		// The state machine sits on the root itself; its whole transition table is filled in
		// AddStateMachine.
		AddStateMachine(root);

		// Created without a parent and moved under root only after the Board child exists, so it
		// comes after the board among root's children.
		GameObjective objective = new GameObject("Objective").AddComponent<GameObjective>();
		objective.mRalraFenPowerupActivateDuration = 8f;
		objective.mBonusPowerupDespawnDuration = 10f;
		objective.mLevelsPerUpgrade = 3;
		objective.mSpeedIncPerUpgrade = 0.5f;
		objective.mSpeedUpgradeMax = 8f;

		GameScore score = root.AddComponent<GameScore>();
		score.baseScoreDigits = 10;
		score.baseScoreFeatureLetter = 50;
		score.baseScoreRalraFenPowerup = 100;
		score.baseScoreBonusPowerup = 500;
		score.baseScoreEnemy = 200;
		score.scoreMultiplierTimeOut = 2f;

		GameCollectionVFX vfx = root.AddComponent<GameCollectionVFX>();
		// Each entry builds its own effect prefab with a pool count. The player and win effects
		// get one instance and the enemy effects four. The three entries passed true are looping
		// systems.
		vfx.maVFXPrefabsActor = new ActorVFXDesc[]
		{
			ActorEffect("FX_Spawn_Player", 1f, false, 1),
			ActorEffect("FX_Win", 2f, false, 1),
			ActorEffect("FX_EnemyChaseState", 1f, false, 4),
			ActorEffect("FX_Enemy_ChaseTrail", 1f, true, 4),
			ActorEffect("FX_Enemy_EnterFlee", 1f, false, 4),
			ActorEffect("FX_Enemy_FleeRalrafenMode", 1f, true, 4),
			ActorEffect("FX_Enemy_Flee", 1f, true, 4),
		};
		// Plain-tile and explosion effects are left as empty arrays, not null.
		vfx.maVFXPrefabsTile = new TileVFXDesc[0];
		// Tile effects are all one second long and non-looping; only the pool counts differ (4, 8,
		// 2 and 1).
		vfx.maVFXPrefabsTileMatch = new TileVFXDesc[]
		{
			TileEffect("FX_Collect_Letter", 4),
			TileEffect("FX_Collect", 8),
			TileEffect("FX_Powerup_Collect_Bonus", 2),
			TileEffect("FX_Powerup_Collect_Prize", 1),
		};
		vfx.maVFXPrefabsTileExplosion = new TileVFXDesc[0];
		vfx.maVFXPrefabsTileSpawn = new TileVFXDesc[]
		{
			TileEffect("FX_Powerup_Spawn_Bonus", 2),
			TileEffect("FX_Powerup_Spawn_Prize", 1),
		};
		// Each pool's poolName is set to the same text as its child object's name.
		UIParts.Child(root, "ActorVFXPool").AddComponent<SpawnPool>().poolName = "ActorVFXPool";
		UIParts.Child(root, "TileVFXPool").AddComponent<SpawnPool>().poolName = "TileVFXPool";

		// The zones hear CtrlGotoInitPlay first: they select the zone that the board and then the objective (a later child) use.
		GameObject board = UIParts.Child(root, "Board");
		board.AddComponent<RalraFenBoardManagerZones>();
		board.AddComponent<RalraFenBoardZone>();
		BoardManager boardManager = board.AddComponent<BoardManager>();
		BoardPrefab.Fill(boardManager);
		// Parenting here, after the board, is what places the objective later in the child order
		// than the board.
		objective.transform.parent = root.transform;

		// GameControl holds direct references to the board manager, objective and score from here
		// on.
		control.mGameBoard = boardManager;
		control.mGameObjective = objective;
		control.mGameScore = score;
		// Called only once every child, component and field above is in place.
		Engine.MakePrefab(root);
		return control;
	}

	// The game's flow as data: in a state, an event leads to a state.
	static void AddStateMachine(GameObject root)
	{
		LbStateMachine machine = root.AddComponent<LbStateMachine>();
		machine.mInitialState = "GameControlStateInitialLoad";
		// Example path: Playing goes to EndPlay on CtrlGameEndPlay. There, CtrlContinuePlay
		// returns to Playing, and CtrlGameWin and CtrlGameLose both lead to GameOver. From
		// GameOver, CtrlRestartPlay goes straight to InitPlay, skipping PrePlay.
		machine.AddTransition("GameControlStateInitialLoad", LbEventID.CtrlGotoFrontEnd, "GameControlStateFrontEnd");
		machine.AddTransition("GameControlStateInitialLoad", LbEventID.CtrlGotoPrePlay, "GameControlStatePrePlay");
		machine.AddTransition("GameControlStateFrontEnd", LbEventID.CtrlGotoPrePlay, "GameControlStatePrePlay");
		machine.AddTransition("GameControlStatePrePlay", LbEventID.CtrlGotoInitPlay, "GameControlStateInitPlay");
		machine.AddTransition("GameControlStateInitPlay", LbEventID.CtrlStartPlay, "GameControlStatePlaying");
		machine.AddTransition("GameControlStatePlaying", LbEventID.CtrlGameEndPlay, "GameControlStateEndPlay");
		machine.AddTransition("GameControlStatePlaying", LbEventID.CtrlGameWinPrize, "GameControlStateWinPrize");
		machine.AddTransition("GameControlStateWinPrize", LbEventID.CtrlContinuePlay, "GameControlStatePlaying");
		machine.AddTransition("GameControlStateEndPlay", LbEventID.CtrlGameWin, "GameControlStateGameOver");
		machine.AddTransition("GameControlStateEndPlay", LbEventID.CtrlGameLose, "GameControlStateGameOver");
		machine.AddTransition("GameControlStateEndPlay", LbEventID.CtrlContinuePlay, "GameControlStatePlaying");
		machine.AddTransition("GameControlStateGameOver", LbEventID.CtrlGotoFrontEnd, "GameControlStateFrontEnd");
		machine.AddTransition("GameControlStateGameOver", LbEventID.CtrlGotoPrePlay, "GameControlStatePrePlay");
		machine.AddTransition("GameControlStateGameOver", LbEventID.CtrlRestartPlay, "GameControlStateInitPlay");
		machine.AddTransition("GameControlStateGameOver", LbEventID.CtrlContinuePlay, "GameControlStatePlaying");
		machine.AddTransition("GameControlStatePaused", LbEventID.Exit, "GameControlStatePlaying");
		// Given msStateAny as its source, so CtrlQuit leads to FrontEnd from whichever state is
		// current.
		machine.AddTransition(LbStateMachine.msStateAny, LbEventID.CtrlQuit, "GameControlStateFrontEnd");
	}

	/// <summary>
	/// Each call makes a separate object and prefab, so no two descriptors share a ParticleSystem.
	/// </summary>
	static ParticleSystem Effect(string name, float duration, bool loop)
	{
		ParticleSystem system = new GameObject(name).AddComponent<ParticleSystem>();
		system.duration = duration;
		system.loop = loop;
		Engine.MakePrefab(system.gameObject);
		return system;
	}

	static ActorVFXDesc ActorEffect(string name, float duration, bool loop, int poolCount)
	{
		return new ActorVFXDesc { VfxPrefab = Effect(name, duration, loop), PoolCount = poolCount };
	}

	static TileVFXDesc TileEffect(string name, int poolCount)
	{
		return new TileVFXDesc { VfxPrefab = Effect(name, 1f, false), PoolCount = poolCount };
	}
}

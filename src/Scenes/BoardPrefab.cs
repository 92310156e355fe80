/*
 * Fill first writes BoardManager's tuning values. It then builds each piece from the bottom up:
 * the board's state machine from a flat table, then five tile objects, each with a sprite,
 * optional clips or sequencer, a tile component and its brain, and finally the tile set, hero set
 * and enemy set. Machine, Hero, BuildTileSet, BuildHeroSet and Atlas pass their object to
 * Engine.MakePrefab before they return. The five tile objects are passed to it only after Fill has
 * added all their components. Every non-enemy sprite uses the one atlas cached in msAtlas, and
 * both Atlas and BuildTileSet read LevelDataExtensions.maTMXTileNames from index 1, so their grid
 * names line up.
 */
using UnityEngine;

// The board of the GameControl prefab: BoardManager's tuning and state machine, the five tile prefabs with their
// brains, the TileSet, and the hero and enemy sets.
public static class BoardPrefab
{
	/// <summary>
	/// Set on the first Atlas call and kept for the rest of the process, so a later Fill reuses the
	/// same atlas object instead of making another.
	/// </summary>
	static UIAtlas msAtlas;

	public static void Fill(BoardManager board)
	{
		// TileSpeedFallSlime is half of TileSpeedFall, and the four power-up point sizes rise from
		// 100 to 1000.
		board.BoardScrollSpeed = 1f;
		board.TileAccelFall = 10f;
		board.TileSpeedFall = 1f;
		board.TileSpeedFallSlime = 0.5f;
		board.ProjectileSpeed = 2f;
		board.TileMoveMinDelta = 0.02f;
		board.TileMatchMaxDelay = 0.3f;
		board.PowerUpTime = 10f;
		board.PowerUpMoves = 5;
		board.PowerUpPointsSmall = 100;
		board.PowerUpPoints = 250;
		board.PowerUpPointsLarge = 500;
		board.PowerUpPointsEpic = 1000;
		board.ActorDirectMatchDamage = 1;
		// Each side's actor starts from Actor's matching static default.
		board.mActorLeft = Actor.msDefaultActorLeft;
		board.mActorRight = Actor.msDefaultActorRight;
		board.mActorUp = Actor.msDefaultActorUp;
		board.mActorDown = Actor.msDefaultActorDown;

		// Machine reads this three values at a time: from state, event, to state. CtrlGotoInitPlay
		// reaches BoardStatePopulate from both waiting states. BoardStateFinishPlaying has three
		// exits: win and lose go to waiting for start, and CtrlContinuePlay resumes playing. The
		// msStateAny row lets CtrlQuit reach BoardStateWaitingForStart from any state.
		board.stateMachineTemplate = Machine("BoardStateMachine", "BoardStateWaitingForStart",
			"BoardStateWaitingForStart", LbEventID.CtrlGotoInitPlay, "BoardStatePopulate",
			"BoardStateWaitingForRestart", LbEventID.CtrlGotoInitPlay, "BoardStatePopulate",
			"BoardStateWaitingForRestart", LbEventID.CtrlRestartPlay, "BoardStatePopulate",
			"BoardStatePopulate", LbEventID.Exit, "BoardStateWaitingForStart",
			"BoardStateWaitingForStart", LbEventID.CtrlStartPlay, "BoardStatePlaying",
			"BoardStatePopulate", LbEventID.CtrlStartPlay, "BoardStatePlaying",
			"BoardStatePlaying", LbEventID.ZoneScrollBegin, "BoardStateZoneScroll",
			"BoardStateZoneScroll", LbEventID.ZoneScrollEnd, "BoardStatePlaying",
			"BoardStatePlaying", LbEventID.ZoneTransition, "BoardStateZoneTransition",
			"BoardStateZoneTransition", LbEventID.Exit, "BoardStatePlaying",
			"BoardStatePlaying", LbEventID.BoardWaitTileSelectBegin, "BoardStateWaitingForPlayerTool",
			"BoardStateWaitingForPlayerTool", LbEventID.BoardWaitTileSelectEnd, "BoardStatePlaying",
			"BoardStateWaitingForPlayerTool", LbEventID.PlayerToolFinished, "BoardStatePlaying",
			"BoardStateWaitingForPlayerTool", LbEventID.PlayerToolCanceled, "BoardStatePlaying",
			"BoardStatePlaying", LbEventID.CtrlPause, "BoardStateWaitingForRestart",
			"BoardStateWaitingForRestart", LbEventID.CtrlContinuePlay, "BoardStatePlaying",
			"BoardStateFinishPlaying", LbEventID.CtrlGameWin, "BoardStateWaitingForStart",
			"BoardStateFinishPlaying", LbEventID.CtrlGameLose, "BoardStateWaitingForStart",
			"BoardStateFinishPlaying", LbEventID.CtrlContinuePlay, "BoardStatePlaying",
			LbStateMachine.msStateAny, LbEventID.CtrlQuit, "BoardStateWaitingForStart");

		// Only the grid tile gets a label, and its brain leaves idle only to grant a power-up,
		// returning on Exit.
		GameObject grid = TileObject("GridTile", true);
		RalraFenGridTile gridTile = grid.AddComponent<RalraFenGridTile>();
		gridTile.brainPrefab = Machine("GridTileBrain", "GridTileStateIdle",
			"GridTileStateIdle", LbEventID.PowerupGrant, "GridTileStateGrantPowerup",
			"GridTileStateGrantPowerup", LbEventID.Exit, "GridTileStateIdle");
		board.gridTilePrefab = gridTile;

		GameObject game = TileObject("GameTile", false);
		Clips(game, "TileSelect", "TileMatched", "TileBounce", "TileNudgeLeft", "TileNudgeRight", "TileNudgeUp", "TileNudgeDown", "TileAttract");
		GameTile gameTile = game.AddComponent<GameTile>();
		// Selected mirrors Idle for TileMatched, TileFall and MoveToPos, and TileSelected also
		// reaches Selected from MoveToPos, so a moving tile can be picked up.
		gameTile.brainPrefab = Machine("GameTileBrain", "GameTileStateIdle",
			"GameTileStateIdle", LbEventID.TileMatched, "GameTileStateMatched",
			"GameTileStateIdle", LbEventID.TileFall, "GameTileStateFall",
			"GameTileStateIdle", LbEventID.MoveToPos, "GameTileStateMoveToPos",
			"GameTileStateIdle", LbEventID.TileSelected, "GameTileStateSelected",
			"GameTileStateIdle", LbEventID.ZoneScrollBegin, "GameTileStateScrolling",
			"GameTileStateSelected", LbEventID.TileMatched, "GameTileStateMatched",
			"GameTileStateSelected", LbEventID.TileFall, "GameTileStateFall",
			"GameTileStateSelected", LbEventID.MoveToPos, "GameTileStateMoveToPos",
			"GameTileStateSelected", LbEventID.TileReleased, "GameTileStateIdle",
			"GameTileStateMoveToPos", LbEventID.TileArrived, "GameTileStateIdle",
			"GameTileStateMoveToPos", LbEventID.TileSelected, "GameTileStateSelected",
			"GameTileStateFall", LbEventID.TileArrived, "GameTileStateIdle",
			"GameTileStateFall", LbEventID.TileMatched, "GameTileStateMatched",
			"GameTileStateMatched", LbEventID.TileReset, "GameTileStateIdle",
			"GameTileStateScrolling", LbEventID.ZoneScrollEnd, "GameTileStateIdle");
		board.gameTilePrefab = gameTile;

		GameObject prop = TileObject("PropTile", false);
		Clips(prop, "TileMatched");
		Sequencer(prop, "PropTile_Idle");
		RalraFenPropTile propTile = prop.AddComponent<RalraFenPropTile>();
		// State names are plain strings, so a prop tile scrolls through the state named
		// GameTileStateScrolling, and ZoneScrollEnd brings it back to PropTileStateIdle rather
		// than GameTileStateIdle.
		propTile.brainPrefab = Machine("PropTileBrain", "PropTileStateIdle",
			"PropTileStateIdle", LbEventID.PowerupGrant, "PropTileStateGrantPowerup",
			"PropTileStateGrantPowerup", LbEventID.Exit, "PropTileStateIdle",
			"PropTileStateIdle", LbEventID.TileMatched, "PropTileStateMatched",
			"PropTileStateMatched", LbEventID.TileReset, "PropTileStateIdle",
			"PropTileStateIdle", LbEventID.ZoneScrollBegin, "GameTileStateScrolling",
			"GameTileStateScrolling", LbEventID.ZoneScrollEnd, "PropTileStateIdle");
		board.propTilePrefab = propTile;

		GameObject drop = TileObject("DropTile", false);
		Clips(drop, "TileMatched");
		DropTile dropTile = drop.AddComponent<DropTile>();
		// DropTileMatched and TileMatched both lead to DropTileStateMatched, from idle and from
		// falling. MoveToPos goes through the state named GameTileStateMoveToPos, and TileArrived
		// returns from it to DropTileStateIdle.
		dropTile.brainPrefab = Machine("DropTileBrain", "DropTileStateIdle",
			"DropTileStateIdle", LbEventID.DropTileMatched, "DropTileStateMatched",
			"DropTileStateIdle", LbEventID.TileMatched, "DropTileStateMatched",
			"DropTileStateIdle", LbEventID.TileFall, "DropTileStateFall",
			"DropTileStateIdle", LbEventID.MoveToPos, "GameTileStateMoveToPos",
			"GameTileStateMoveToPos", LbEventID.TileArrived, "DropTileStateIdle",
			"DropTileStateFall", LbEventID.TileArrived, "DropTileStateIdle",
			"DropTileStateFall", LbEventID.DropTileMatched, "DropTileStateMatched",
			"DropTileStateFall", LbEventID.TileMatched, "DropTileStateMatched",
			"DropTileStateMatched", LbEventID.TileReset, "DropTileStateIdle");
		board.dropTilePrefab = dropTile;

		GameObject projectile = TileObject("ProjectileTile", false);
		ProjectileTile projectileTile = projectile.AddComponent<ProjectileTile>();
		// The projectile loops: MoveToPos starts the move, ProjectileArrived turns it into a hit,
		// and Exit returns it to idle.
		projectileTile.brainPrefab = Machine("ProjectileBrain", "ProjectileStateIdle",
			"ProjectileStateIdle", LbEventID.MoveToPos, "ProjectileStateMoveToPos",
			"ProjectileStateMoveToPos", LbEventID.ProjectileArrived, "ProjectileStateHit",
			"ProjectileStateHit", LbEventID.Exit, "ProjectileStateIdle");
		board.projectileTilePrefab = projectileTile;

		// The tile objects become prefabs only here, after their components and brains are all in
		// place.
		foreach (GameObject go in new GameObject[] { grid, game, prop, drop, projectile })
		{
			Engine.MakePrefab(go);
		}

		// Slot 1 is derived from slot 0 by Match3TileSetPrefab.Build, so slot 0 must be filled
		// first.
		board.maGameTileSet[0] = BuildTileSet();
		board.maGameTileSet[1] = Match3TileSetPrefab.Build(board.maGameTileSet[0]);
		board.maHeroSet[0] = BuildHeroSet();
		board.maEnemySet[0] = EnemyPrefabs.BuildEnemySet();
	}

	// A sprite name and a tile type for each TileSet.ID that the maps and the code use. The grid tiles are named as the
	// Tiled maps' tiles (LevelDataExtensions.maTMXTileNames); the types' name hashes are made now, in this process.
	static TileSet BuildTileSet()
	{
		TileSet tileSet = new GameObject("TileSet").AddComponent<TileSet>();
		tileSet.tileAtlasPrefab = Atlas();
		// Index 0 is skipped, and name i goes to ID GridTile01 + i - 1: with i = 1 the first name
		// lands on GridTile01, and with i = 2 on the ID after it.
		for (int i = 1; i < LevelDataExtensions.maTMXTileNames.Length; i++)
		{
			string name = LevelDataExtensions.maTMXTileNames[i];
			// Only GridPath is walkable and only GridEmpty is an empty edge; any other name
			// becomes a solid edge.
			Tile.Type type = name == "GridPath" ? Tile.Type.GridWalkable : name == "GridEmpty" ? Tile.Type.GridEdgeEmpty : Tile.Type.GridEdgeSolid;
			Entry(tileSet, TileSet.ID.GridTile01 + i - 1, name, type);
		}
		Entry(tileSet, TileSet.ID.GridTile16, "GridPathSelected", Tile.Type.GridWalkableSelected);
		Entry(tileSet, TileSet.ID.Powerup01, "Powerup_SasLogo_Idle_01", Tile.Type.PwrUpRalraFen);
		Entry(tileSet, TileSet.ID.Powerup02, "Powerup_ScaleIoLogo_Idle_01", Tile.Type.PwrUpRalraFen);
		Entry(tileSet, TileSet.ID.Powerup03, "Powerup_SrmLogo_Idle_01", Tile.Type.PwrUpRalraFen);
		Entry(tileSet, TileSet.ID.Powerup04, "Powerup_RalrafenLogo_Idle_01", Tile.Type.PwrUpRalraFen);
		Entry(tileSet, TileSet.ID.Powerup05, "Powerup_MoneyBag_Idle_01", Tile.Type.PwrUpExtraPoints);
		Entry(tileSet, TileSet.ID.Powerup06, "Powerup_GiftBox_Idle_01", Tile.Type.PwrUpTreasureTile);
		Entry(tileSet, TileSet.ID.Prop01, "PropSpawnLocation", Tile.Type.PropSpawnLocation);
		Entry(tileSet, TileSet.ID.Prop02, "PropLockExit", Tile.Type.PropLockExit);
		Entry(tileSet, TileSet.ID.Combo01, "ComboRainbowBomb", Tile.Type.ComboRainbowBomb);
		Engine.MakePrefab(tileSet.gameObject);
		return tileSet;
	}

	static void Entry(TileSet tileSet, TileSet.ID id, string spriteName, Tile.Type type)
	{
		// Entries are stored by ID index, so a later Entry for the same ID replaces the earlier
		// sprite name and hash.
		tileSet.tileAtlasName[(int)id] = spriteName;
		// The hash is of the enum's name text, such as GridWalkable. A lookup must hash the same
		// text in the same process, as LbUtil.FindIndexFromHashCodeInList does with its names.
		tileSet.tileTypeHashcode[(int)id] = type.ToString().GetHashCode();
	}

	// One hero for each avatar and the RalraFen hero, each steered by its move ability.
	static HeroSet BuildHeroSet()
	{
		HeroSet heroSet = new GameObject("HeroSet").AddComponent<HeroSet>();
		// Male and Female share this one brain prefab. From ActorStateHeroIdle only ActorDeath
		// leads out, and death's Exit returns to idle, not to playing.
		LbStateMachine heroBrain = Machine("HeroBrain", "ActorStateHeroPlaying",
			"ActorStateHeroPlaying", LbEventID.ActorDeath, "ActorStateDeath",
			"ActorStateHeroIdle", LbEventID.ActorDeath, "ActorStateDeath",
			"ActorStateDeath", LbEventID.Exit, "ActorStateHeroIdle");
		LbStateMachine ralraFenBrain = Machine("RalraFenBrain", "ActorStateHeroRalraFenPlaying",
			"ActorStateHeroRalraFenPlaying", LbEventID.ActorDeath, "ActorStateDeath",
			"ActorStateDeath", LbEventID.Exit, "ActorStateHeroIdle");
		heroSet.maHeroPrefab[0] = Hero<HeroAbilityMove>("Hero_Male", ActorHero.HeroType.Male, heroBrain);
		heroSet.maHeroPrefab[1] = Hero<HeroAbilityMove>("Hero_Female", ActorHero.HeroType.Female, heroBrain);
		heroSet.maHeroPrefab[2] = Hero<RalraFenAbilityMove>("Hero_RalraFen", ActorHero.HeroType.RalraFen, ralraFenBrain);
		Engine.MakePrefab(heroSet.gameObject);
		return heroSet;
	}

	/// <summary>
	/// TMove picks the move ability component; the constraint requires it to be HeroAbilityMove or
	/// a subclass, as RalraFenAbilityMove is used here.
	/// </summary>
	static ActorHero Hero<TMove>(string name, ActorHero.HeroType heroType, LbStateMachine brain) where TMove : HeroAbilityMove
	{
		GameObject go = new GameObject(name);
		UISprite sprite = go.AddComponent<UISprite>();
		sprite.atlas = Atlas();
		// The sprite name is the object name plus _Idle_01 and must match an entry in Atlas's
		// list, so Hero_Male gives Hero_Male_Idle_01. The sequencer's idle state is the name plus
		// _Idle.
		sprite.spriteName = name + "_Idle_01";
		sprite.depth = (int)Game.SpriteDepth.ActorDepth;
		Sequencer(go, name + "_Idle");
		// The move component is added before ActorHero so it can be stored in mMoveAbility, and
		// using it costs a turn.
		TMove move = go.AddComponent<TMove>();
		move.mCostsATurnToUse = true;
		ActorHero hero = go.AddComponent<ActorHero>();
		hero.type = Actor.Type.Hero;
		hero.mHeroType = heroType;
		hero.mMoveAbility = move;
		// Each hero has one hit point and the same 0.8 for move, jog and run speed, so it moves at
		// a single pace, one grid cell per move.
		hero.mHealthMax = 1;
		hero.mSpeedMove = 0.8f;
		hero.mSpeedJog = 0.8f;
		hero.mSpeedRun = 0.8f;
		hero.mGridCellsPerMove = 1;
		hero.mUseCenterOfMass = true;
		hero.mUseDefaultBounds = true;
		hero.mRealTimeAttackTimer = 0.5f;
		hero.stateMachinePrefab = brain;
		Engine.MakePrefab(go);
		return hero;
	}

	// A tile prefab's sprite (and label, for grid tiles) on the object that carries the tile.
	static GameObject TileObject(string name, bool withLabel)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<UISprite>().atlas = Atlas();
		if (withLabel)
		{
			go.AddComponent<UILabel>();
		}
		return go;
	}

	static void Clips(GameObject go, params string[] names)
	{
		// Each clip is registered under its own name so it can be played by that name; with
		// playAutomatically off, none starts on load.
		Animation animation = go.AddComponent<Animation>();
		animation.playAutomatically = false;
		foreach (string name in names)
		{
			animation.AddClip(new AnimationClip(name, 0.25f), name);
		}
	}

	static void Sequencer(GameObject go, string idle)
	{
		GameAnimSequencer sequencer = go.AddComponent<GameAnimSequencer>();
		// A sprite-driven sequencer at the default frame rate, with only an idle state and an
		// empty, non-null state array.
		sequencer.mMethod = GameAnimSequencer.AnimMethod.Sprite;
		sequencer.mTargetFPS = GameAnimState.mcDefaultFPS;
		sequencer.mAnimStateIdle = new GameAnimState(idle, string.Empty, 0);
		sequencer.maAnimStates = new GameAnimState[0];
	}

	// A state machine prefab: its initial state and its transitions, three at a time (from state, event, to state).
	static LbStateMachine Machine(string name, string initialState, params object[] transitions)
	{
		LbStateMachine machine = new GameObject(name).AddComponent<LbStateMachine>();
		machine.mInitialState = initialState;
		// The transitions array must hold a multiple of three items, each triple being a string,
		// an LbEventID and a string, or an index or cast throws. With seven items, i = 6 reads
		// index 7 and fails.
		for (int i = 0; i < transitions.Length; i += 3)
		{
			machine.AddTransition((string)transitions[i], (LbEventID)transitions[i + 1], (string)transitions[i + 2]);
		}
		Engine.MakePrefab(machine.gameObject);
		return machine;
	}

	// The board atlas: the grid, powerup, prop and hero sprites.
	static UIAtlas Atlas()
	{
		if (msAtlas == null)
		{
			msAtlas = new GameObject("BoardAtlas").AddComponent<UIAtlas>();
			string[] names =
			{
				"GridPathSelected", "Powerup_SasLogo_Idle_01", "Powerup_ScaleIoLogo_Idle_01", "Powerup_SrmLogo_Idle_01",
				"Powerup_RalrafenLogo_Idle_01", "Powerup_MoneyBag_Idle_01", "Powerup_GiftBox_Idle_01", "PropSpawnLocation",
				"PropLockExit", "ComboRainbowBomb", "Hero_Male_Idle_01", "Hero_Female_Idle_01", "Hero_RalraFen_Idle_01",
			};
			// Grid sprites come first, from maTMXTileNames index 1 on, then the fixed names; each
			// sprite is 24 by 24.
			for (int i = 1; i < LevelDataExtensions.maTMXTileNames.Length; i++)
			{
				msAtlas.spriteList.Add(new UISpriteData { name = LevelDataExtensions.maTMXTileNames[i], width = 24, height = 24 });
			}
			foreach (string name in names)
			{
				msAtlas.spriteList.Add(new UISpriteData { name = name, width = 24, height = 24 });
			}
			Engine.MakePrefab(msAtlas.gameObject);
		}
		return msAtlas;
	}
}

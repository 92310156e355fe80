/*
 * Plays the game only through clicks and held arrow keys, checking game state between Engine.Step
 * calls. RunUntil and Steer each allow at most sixty steps per second of budget and assert their
 * condition at the end. On each step Steer holds the one arrow key that FirstStep's breadth-first
 * search picks. Targets come from lambdas evaluated every step, so enemies and pick-ups that move
 * or vanish are followed. The prize table file is shared with the game: its text is read in the
 * constructor, written back in Dispose, and overwritten by Prizes for tests that need a known
 * prize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Enemies, lives, power mode, the end of a round and the prize, as a player meets them: started from "Boot" as the
// host does, the avatar chosen, level 1 played; each test with its own data folder.
public class EnemyTests : GameSession
{
	readonly string mPrizeTable = Path.Combine(AppContext.BaseDirectory, "prizetable.json");
	readonly string mPrizes;

	public EnemyTests()
	{
		mPrizes = File.ReadAllText(mPrizeTable);
	}

	public override void Dispose()
	{
		base.Dispose();
		// Written after base.Dispose, so the next test's constructor reads the table as it was
		// before this test.
		File.WriteAllText(mPrizeTable, mPrizes);
	}

	// The prize table the kiosk starts with: one prize, collected or not.
	void Prizes(bool collected)
	{
		// Only HasBeenCollected varies; the prize name and its availability start stay fixed.
		File.WriteAllText(mPrizeTable, "{\"Prizes\":[{\"AvailabilityBegin\":\"2014-06-01T10:00:00\",\"HasBeenCollected\":" + (collected ? "true" : "false") + ",\"Prize\":\"GoPro\"}]}");
	}

	static void StartLevel()
	{
		// Each Click allows half a second for the screen to change. The hero only exists some time
		// after the level loads, hence the wait of up to 10 s.
		Boot();
		Click("Play", 0.5f);
		Click("Female", 0.5f);
		RunUntil(() => Hero() != null, 10f);
	}

	static void RunUntil(Func<bool> done, float seconds)
	{
		// Stops as soon as done() holds, so a 20-second budget is at most 1200 steps. done is
		// checked once more after the loop, so running out of budget fails the test.
		for (int i = 0; i < seconds * 60f && !done(); i++)
		{
			Engine.Step();
		}
		Assert.True(done());
	}

	static ActorHero Hero()
	{
		// Null until GameControl and its zones exist, and also between a lost life and the
		// respawn, which several tests wait on.
		return GameControl.Instance != null && GameControl.Zones() != null ? GameControl.Zones().GetPlayerHero() : null;
	}

	static GridTile Tile(int col, int row)
	{
		return GameControl.Board().GetGridTileAtGPos(col, row);
	}

	static List<ActorEnemy> Enemies()
	{
		// Keeps only enemies whose IsAlive is true. An eaten enemy can still exist as an object,
		// which the power-up test relies on.
		return UnityEngine.Object.FindObjectsOfType<ActorEnemy>().Where(e => e.IsAlive()).ToList();
	}

	static string State(Actor actor)
	{
		// The state machine sits on a child object; its state names are strings such as
		// "EnemyStateChase".
		return actor.GetComponentInChildren<LbStateMachine>().CurrentStateName();
	}

	static bool Shown<T>() where T : Component
	{
		// A widget that exists but is inactive counts as not shown.
		return UnityEngine.Object.FindObjectsOfType<T>().Any(c => c.gameObject.activeInHierarchy);
	}

	// Steers the hero with the arrow keys, a step at a time along the shortest walk to the target's tile (teleporters
	// and the other RalraFen power-ups left out), until done.
	static void Steer(Func<GridTile> target, Func<bool> done, float seconds)
	{
		KeyCode[] keys = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow };
		for (int i = 0; i < seconds * 60f && !done(); i++)
		{
			// KeyCode.None, used when there is no hero, hero tile or goal, leaves every arrow
			// released for this step.
			KeyCode key = KeyCode.None;
			ActorHero hero = Hero();
			GridTile goal = target();
			if (hero != null && hero.pathGridNodeCurrent != null && goal != null)
			{
				key = FirstStep(hero.pathGridNodeCurrent.mGPos, goal.mGPos);
			}
			// Every arrow is set on every step, the chosen one down and the rest up, so no key
			// stays held from the previous step.
			foreach (KeyCode k in keys)
			{
				Input.SetKey(k, k == key);
			}
			Engine.Step();
		}
		// Released after the loop so the hero stops moving once the goal is met or time runs out.
		foreach (KeyCode k in keys)
		{
			Input.SetKey(k, false);
		}
		Assert.True(done());
	}

	// Collects every pick-up of the board, nearest first, until the win effect shows.
	static void ClearTheBoard()
	{
		// The target is re-picked each step from tiles still holding a real or virtual power-up,
		// until any FX_Win object is active. The 80 s budget is meant to cover a whole board.
		Steer(() => Nearest(GameControl.ActiveZone().maWalkableGridTiles.Where(t => t.IsHoldingVirtualPowerup() || t.IsHoldingPowerup())),
			() => Engine.AllGameObjects.Any(go => go.name.StartsWith("FX_Win") && go.activeInHierarchy), 80f);
	}

	static GridTile Nearest(IEnumerable<GridTile> tiles)
	{
		GridTile from = Hero() != null ? Hero().pathGridNodeCurrent : null;
		// Ranks by Manhattan distance on the grid, not by walking distance, so the chosen target
		// can lie behind a wall. Null tiles, such as an enemy not yet on a tile, are dropped. With
		// no hero tile the result is null.
		return from == null ? null : tiles.Where(t => t != null).OrderBy(t => t.mGPos.ManhattanDistance(from.mGPos)).FirstOrDefault();
	}

	/// <summary>
	/// Searches breadth-first outward from the goal, so the first time a neighbour equals the
	/// hero's tile, that link is the first move of a shortest walk. Tiles that are unwalkable or
	/// teleporters are not expanded, nor are specific-power-up starters still holding their
	/// power-up. If no path exists, the result is KeyCode.None.
	/// </summary>
	static KeyCode FirstStep(GridPos from, GridPos to)
	{
		// Each row here pairs with the key at the same index: column -1 is left, column +1 is
		// right, row -1 is up and row +1 is down.
		int[,] steps = { { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, 1 } };
		KeyCode[] keys = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow };
		HashSet<GridPos> seen = new HashSet<GridPos> { to };
		Queue<GridPos> open = new Queue<GridPos>();
		open.Enqueue(to);
		while (open.Count > 0)
		{
			GridPos p = open.Dequeue();
			for (int s = 0; s < 4; s++)
			{
				GridPos n = new GridPos(p.mCol + steps[s, 0], p.mRow + steps[s, 1]);
				if (n.mCol == from.mCol && n.mRow == from.mRow)
				{
					// n is the hero's tile and p is one step nearer the goal, so the hero must
					// move opposite to step s; s ^ 1 swaps 0 with 1 and 2 with 3. For example,
					// with goal (3,2) and hero (4,2), s = 1 reaches (4,2), so LeftArrow is
					// returned.
					return keys[s ^ 1];
				}
				GridTile tile = GameControl.Board().GetGridTileAtGPos(n.mCol, n.mRow);
				// The goal is seeded into seen, so the search starts from it even if it is an
				// excluded tile. The hero's tile is matched before this check, so it needn't pass
				// it.
				if (!seen.Contains(n) && tile != null && tile.IsWalkableGridTile() && tile.mDesc.mStartsWith != GridTile.StarterType.Teleporter
					&& !(tile.mDesc.mStartsWith == GridTile.StarterType.SpecificPowerup && tile.IsHoldingPowerup()))
				{
					seen.Add(n);
					open.Enqueue(n);
				}
			}
		}
		return KeyCode.None;
	}

	[Fact]
	public void EnemiesFadeInAtTheSpawnersThenWanderAndChaseTheHero()
	{
		StartLevel();
		ActorEnemy enemy = null;
		// The assignment inside the lambda keeps the first live enemy found, which starts in the
		// spawning state at alpha 0 and is partly faded in after 1.1 s.
		RunUntil(() => (enemy = Enemies().FirstOrDefault()) != null, 20f);
		GridTile spawner = enemy.pathGridNodeCurrent;

		Assert.Equal(GridTile.StarterType.EnemySpawner, spawner.mDesc.mStartsWith);
		Assert.Equal("EnemyStateSpawning", State(enemy));
		Assert.Equal(0f, enemy.GetSprite().alpha);
		Engine.Run(1.1f);
		Assert.InRange(enemy.GetSprite().alpha, 0.1f, 0.99f);

		HashSet<string> states = new HashSet<string>();
		// States are sampled once per step; both Wander and Chase must be seen within 20 s, in
		// either order.
		RunUntil(() => { states.Add(State(enemy)); return states.Contains("EnemyStateChase") && states.Contains("EnemyStateWander"); }, 20f);
		Assert.NotEqual(spawner, enemy.pathGridNodeCurrent);
	}

	[Fact]
	public void AnEnemyTouchingTheHeroCostsALifeThenTheSmackTalkAndTheHeroRespawns()
	{
		StartLevel();
		ActorHero hero = Hero();
		// With no input the hero stays put until an enemy reaches it and the lives count drops to
		// 2.
		RunUntil(() => GameControl.Objectives().GetLivesRemaining() == 2, 60f);

		Assert.Contains(Enemies(), e => State(e) == "EnemyStateAttack");
		RunUntil(() => Shown<SmackTalkWidget>(), 1f);
		// The smack talk shows while there is no hero. Within 5 s a new hero object appears on a
		// hero spawner and the widget is hidden again.
		Assert.Null(Hero());
		RunUntil(() => Hero() != null, 5f);
		Assert.False(Shown<SmackTalkWidget>());
		Assert.NotSame(hero, Hero());
		Assert.Equal(GridTile.StarterType.HeroSpawner, Hero().pathGridNodeCurrent.mDesc.mStartsWith);
		Assert.True(GameControl.Instance.IsPlaying());
	}

	[Fact]
	public void TheSmackTalkHasATenthTauntOnceAllNineAreUsed()
	{
		Boot();
		SmackTalkWidget widget = UIController.Instance.GetWidget<SmackTalkWidget>();
		for (int i = 0; i < 9; i++)
		{
			widget.ShowAndReturnTime();
			Engine.Run(0.5f);
		}
		// The tenth call runs on a worker thread with a 5-second limit, so a call that never
		// returns fails the test instead of hanging it.
		Assert.True(Task.Run(() => widget.ShowAndReturnTime()).Wait(5000));
	}

	[Fact]
	public void ThePowerupMakesTheHeroTheRalraFenThatEatsTheEnemiesItTouchesUntilTheTimeRunsOut()
	{
		StartLevel();
		RunUntil(() => Enemies().Any(), 40f);
		GridTile spawner = Enemies()[0].pathGridNodeCurrent;
		// Negating the distance makes OrderBy put first the corner tile farthest, by Manhattan
		// distance, from the first enemy's spawner.
		GridTile powerup = new[] { Tile(1, 1), Tile(9, 1), Tile(1, 11), Tile(9, 11) }.OrderBy(t => -t.mGPos.ManhattanDistance(spawner.mGPos)).First();
		Steer(() => powerup,
			() => Hero() != null && Hero().mHeroType == ActorHero.HeroType.RalraFen, 10f);
		// The moment the hero became RalraFen; the 6 s and 8 s windows below are measured from
		// here.
		float begin = Time.time;
		// Includes every enemy object, alive or not, so the eaten one can be found below. The
		// final Subset check then shows that none of these objects was destroyed.
		List<ActorEnemy> enemies = UnityEngine.Object.FindObjectsOfType<ActorEnemy>().ToList();

		Assert.True(AudioMusicComponent.Instance.SpecialActive);
		ActorEnemy prey = null;
		Steer(() => Nearest(Enemies().Select(e => e.pathGridNodeCurrent)),
			() => (prey = enemies.FirstOrDefault(e => e != null && !e.IsAlive())) != null, 6f);
		// The eaten enemy's tile now holds a power-up, and the score pop-up's label must equal the
		// score for that enemy.
		Assert.True(prey.pathGridNodeCurrent.IsHoldingPowerup());
		Assert.Equal(GameControl.Score().GetScoreForEnemy(prey), int.Parse(GameObject.Find("TextBlaster(Clone)").GetComponentInChildren<UILabel>().text));
		Assert.Equal(1, GameControl.Zones().EnemyList.killedCount);

		// The Hero_Female object is back about 6 s in and fully opaque 1.5 s later, yet the hero
		// stays RalraFen until about 8 s, when the special music ends.
		RunUntil(() => GameObject.Find("Hero_Female(Clone)") != null, 8f);
		Assert.InRange(Time.time - begin, 5.9f, 6.1f);
		Engine.Run(1.5f);
		Assert.Equal(1f, Hero().GetSprite().alpha);
		Assert.Equal(ActorHero.HeroType.RalraFen, Hero().mHeroType);
		RunUntil(() => Hero().mHeroType != ActorHero.HeroType.RalraFen, 3f);
		Assert.InRange(Time.time - begin, 7.9f, 8.1f);
		Assert.False(AudioMusicComponent.Instance.SpecialActive);
		Assert.Subset(new HashSet<ActorEnemy>(enemies), new HashSet<ActorEnemy>(UnityEngine.Object.FindObjectsOfType<ActorEnemy>()));
	}

	[Fact]
	public void ClearingTheBoardWinsThenTheNextPlatformKeepsScoreAndLivesAndAfterLevel3TheLevelsStartOver()
	{
		// The only prize is marked collected, unlike the prize test, which starts with it
		// available.
		Prizes(true);
		StartLevel();
		for (int level = 1; level <= 3; level++)
		{
			Assert.Equal(level, LevelData.Instance.level);
			ClearTheBoard();
			int score = GameControl.Score().CurrentScore();
			int lives = GameControl.Objectives().GetLivesRemaining();
			RunUntil(() => Shown<InterstitialSellWidget>(), 3f);
			Assert.Equal("Next platform: " + (level + 1), GameObject.Find("NextLevel").GetComponent<UILabel>().text);
			// level % 3 + 1 wraps after level 3: levels 1, 2 and 3 lead to 2, 3 and 1, although
			// the label above reads "Next platform: 4" after level 3.
			RunUntil(() => LevelData.Instance.level == level % 3 + 1 && GameControl.Instance.IsPlaying() && Hero() != null, 10f);
			Assert.Equal(score, GameControl.Score().CurrentScore());
			Assert.Equal(lives, GameControl.Objectives().GetLivesRemaining());
		}
		Assert.Equal(1, LevelData.Instance.level);
	}

	[Fact]
	public void OnLevel2TheEnemiesComeInWavesAndTheSecondWaveOnlyOnceTheFirstIsEaten()
	{
		Prizes(true);
		StartLevel();
		ClearTheBoard();
		RunUntil(() => LevelData.Instance.level == 2 && Hero() != null, 12f);
		LevelData.Instance.maSpawnWaves[1].mCountPerSpawnMin = 2;	// the second wave comes in pairs
		HashSet<ActorEnemy> wave = new HashSet<ActorEnemy>();
		for (int eaten = 1; eaten <= 2; eaten++)
		{
			// Waits for an enemy past its spawn fade, then records the enemies alive at that
			// moment as part of the wave.
			RunUntil(() => Enemies().Any(e => State(e) != "EnemyStateSpawning"), 20f);
			wave.UnionWith(Enemies());
			Steer(() => Nearest(new[] { Tile(1, 1), Tile(9, 1), Tile(1, 11), Tile(9, 11) }.Where(t => t.IsHoldingPowerup())),
				() => Hero() != null && Hero().mHeroType == ActorHero.HeroType.RalraFen, 10f);
			// killedCount must reach 1 and then 2, so each pass eats exactly one enemy.
			Steer(() => Nearest(Enemies().Select(e => e.pathGridNodeCurrent)), () => GameControl.Zones().EnemyList.killedCount == eaten, 8f);
		}

		// Two enemies were met across both passes. Only after both are eaten does a second wave
		// appear, as a pair, with killedCount back at 0.
		Assert.Equal(2, wave.Count);
		RunUntil(() => Enemies().Count > 0, 20f);
		Assert.Equal(2, Enemies().Count);
		Assert.Equal(0, GameControl.Zones().EnemyList.killedCount);
	}

	[Fact]
	public void OnTheTurnBasedLevel3AnEnemyComesEveryTwelveStepsOfTheHero()
	{
		Prizes(true);
		StartLevel();
		for (int level = 2; level <= 3; level++)
		{
			ClearTheBoard();
			RunUntil(() => LevelData.Instance.level == level && Hero() != null, 12f);
		}
		// Level 3 starts with one enemy, at column 5, row 1.
		Assert.Equal(new GridPos(5, 1), Enemies().Single().pathGridNodeCurrent.mGPos);

		int steps = 0;
		GridTile at = Hero().pathGridNodeCurrent;
		// Heads for virtual power-ups in rows after 6, counting each change of the hero's tile as
		// one step until a second enemy exists. The range 11 to 12 is the count the test accepts.
		Steer(() => Nearest(GameControl.ActiveZone().maWalkableGridTiles.Where(t => t.IsHoldingVirtualPowerup() && t.mGPos.mRow > 6)),
			() => { steps += Hero().pathGridNodeCurrent != at ? 1 : 0; at = Hero().pathGridNodeCurrent; return Enemies().Count == 2; }, 5f);
		Assert.InRange(steps, 11, 12);
	}

	[Fact]
	public void WithAPrizeAvailableTheFeatureWordsBonusIsTheTreasureThatWinsItAndTheStaffKeyResumesPlay()
	{
		Prizes(false);
		StartLevel();
		// Walking toward (7,6) must make a power-up appear at (5,4); with the prize still
		// available, it must be the treasure tile.
		Steer(() => Tile(7, 6), () => Tile(5, 4).IsHoldingPowerup(), 3f);
		Assert.Equal(global::Tile.Type.PwrUpTreasureTile, Tile(5, 4).GetOwnedTileBySlot(GridTile.OwnedSlot.PowerupDropped).mTileType);
		Steer(() => Tile(5, 4), () => Shown<GotPrizeWidget>(), 3f);

		Assert.Equal("GoPro Camera", GameObject.Find("PrizeName").GetComponent<UILabel>().text);
		// The game rewrites the table with the prize marked collected, with a space after the
		// colon, unlike the text that Prizes wrote.
		Assert.Contains("\"HasBeenCollected\": true", File.ReadAllText(mPrizeTable));
		Assert.False(GameControl.Instance.IsPlaying());
		// Holding Comma for one step must resume play within a second, and the hero must then be
		// able to leave its tile.
		Input.SetKey(KeyCode.Comma, true);
		Engine.Step();
		Input.SetKey(KeyCode.Comma, false);
		RunUntil(() => GameControl.Instance.IsPlaying(), 1f);
		Assert.False(Shown<GotPrizeWidget>());
		GridTile from = Hero().pathGridNodeCurrent;
		Steer(() => Tile(5, 8), () => Hero().pathGridNodeCurrent != from, 1f);
	}

	[Fact]
	public void WithNoLivesLeftGameOverThenTheNameEntryPostsTheScoreAndTheTableShowsIt()
	{
		StartLevel();
		// Walking into the nearest enemy again and again until a GameOver object exists uses up
		// every life; the 60 s budget covers the respawns.
		Steer(() => Nearest(Enemies().Select(e => e.pathGridNodeCurrent)), () => GameObject.Find("GameOver") != null, 60f);

		Assert.Equal(0, GameControl.Objectives().GetLivesRemaining());
		int score = GameControl.Score().CurrentScore();
		RunUntil(() => Shown<NameEntryScreen>(), 5f);
		foreach (string key in new[] { "Z", "O", "E", "END" })
		{
			Click(key, 0.5f);
		}
		RunUntil(() => Shown<TitleScreen>(), 2f);
		SimpleLeaderboard leaderboard = AppConfig.Instance.Leaderboard;
		// SpinWait steps the engine for up to 5 s, until the leaderboard is ready and lists an
		// entry with this name and score.
		Assert.True(SpinWait.SpinUntil(() => { Engine.Step(); return leaderboard.IsReady && leaderboard.LeaderboardEntries.Any(e => e.Name == "ZOE" && e.Score == score); }, 5000));
		Click("Leaderboard", 0.5f);
		Assert.Equal("ZOE", GameObject.Find("Entry_1/Name").GetComponent<UILabel>().text);
	}
}

using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// Level 1 as a player meets it: booted as the host does, the avatar chosen, each test with its own data folder.
// The hero starts on (3,6): walls above and below, the word FEN to its right, a teleporter on (1,6) linked to (9,6).
public class PlayTests : GameSession
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test starts from a freshly booted level
	/// 1.
	/// </summary>
	public PlayTests()
	{
		Play(false);
	}

	// Boots as the host does, on a touch screen or not, chooses the Female avatar and waits for level 1.
	static void Play(bool touch)
	{
		Boot(touch);
		Click("Play");
		Click("Female");
		Engine.Run(3f);
	}

	static GridTile HeroTile()
	{
		return GameControl.Zones().GetPlayerHero().pathGridNodeCurrent;
	}

	static GridTile Tile(int col, int row)
	{
		return GameControl.Board().GetGridTileAtGPos(col, row);
	}

	static int Score()
	{
		return GameControl.Score().CurrentScore();
	}

	// Holds an arrow key frame by frame until the hero's tile passes the test, at most two seconds.
	static void Hold(KeyCode key, Func<GridTile, bool> until)
	{
		Input.SetKey(key, true);
		RunUntil(until);
		Input.SetKey(key, false);
	}

	static void RunUntil(Func<GridTile, bool> until)
	{
		// The test is checked before each step, so a tile that already passes costs no frame, and
		// 120 frames bound the hold.
		for (int i = 0; i < 120 && !until(HeroTile()); i++)
		{
			Engine.Step();
		}
	}

	// A swipe on the touch screen: a finger down mid-screen, moved by (x, y) pixels over six frames, lifted.
	static void Swipe(float x, float y)
	{
		for (int i = 0; i <= 6; i++)
		{
			// The index runs from 0 to 6, so the finger ends exactly (x, y) from the centre; a
			// swipe of -300 ends at 660.
			Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(960f + x * i / 6f, 540f + y * i / 6f) });
			Engine.Step();
		}
		// Setting no touches lifts the finger, and the extra step lets the game see the lift.
		Input.SetTouches();
		Engine.Step();
	}

	[Fact]
	public void LookShowsTheBoardWithTheHeroOnItsSpawnerAndTheHud()
	{
		string[] view = TextView.Describe().Split('\n');
		int board = Array.FindIndex(view, line => line.StartsWith("board Grid (11x13)"));
		char hero = view.First(line => line.EndsWith(" Hero_Female_Idle_01"))[2];

		Assert.Equal(GridTile.StarterType.HeroSpawner, HeroTile().mDesc.mStartsWith);
		// Adding 1 skips the board's header line. Character 2 + 3 is column 3, using the same
		// offset of 2 as the legend line's glyph.
		Assert.Equal(hero, view[board + 1 + 6][2 + 3]);
		Assert.Contains("label Score: 0", view);
		Assert.Contains(view, line => line.StartsWith("label Time: 5"));
		Assert.Equal(3, Engine.AllGameObjects.Count(go => go.name.StartsWith("Life_") && go.activeInHierarchy));
	}

	[Fact]
	public void HoldingAnArrowMovesTheHeroAlongThePathsAndWallsStopIt()
	{
		// The test never passes, so the key is held for all 120 frames, and the wall above must
		// still hold the hero on its spawner.
		Hold(KeyCode.UpArrow, tile => false);
		Assert.Same(Tile(3, 6), HeroTile());

		Hold(KeyCode.RightArrow, tile => tile.mGPos.mCol == 5);
		// Every tile the hero reaches on the way up must be walkable until the wall at (5, 3)
		// stops it.
		Hold(KeyCode.UpArrow, tile => { Assert.True(tile.IsWalkableGridTile()); return false; });

		Assert.Same(Tile(5, 4), HeroTile());
		Assert.False(Tile(5, 3).IsWalkableGridTile());
	}

	// The same level on a touch screen, booted once.
	public class OnATouchScreen : GameSession
	{
		public OnATouchScreen()
		{
			Play(true);
		}

		[Fact]
		public void ASwipeMadeWhileTheHeroRunsTurnsItUpAtTheNextOpening()
		{
			Swipe(-300f, 0f);
			// The hero can reach column 8 only after the teleporter on (1, 6) sends it to (9, 6).
			RunUntil(tile => tile.mGPos.mCol == 8);
			Swipe(0f, 300f);
			RunUntil(tile => tile.mGPos.mRow != 6);

			// The upward swipe takes effect at column 5, the first opening, not at the tile where
			// the swipe was made.
			Assert.Same(Tile(5, 5), HeroTile());
		}
	}

	[Fact]
	public void ATeleporterTakesTheHeroToItsPair()
	{
		Hold(KeyCode.LeftArrow, tile => tile.mGPos.mCol == 9);

		Assert.Same(Tile(9, 6), HeroTile());
		Assert.Equal(new GridPos(9, 6), Tile(1, 6).mDesc.mLinkedWithGridTile);

		// The same cell's teleporter named in the documented format of the map editor.
		LevelData.Instance.AddTMXMapObjects(JsonConvert.DeserializeObject<TMXJson.TMXMap>("{\"width\":11,\"height\":13,\"tilewidth\":24,\"tileheight\":24," +
			"\"layers\":[{},{\"objects\":[{\"name\":\"Teleporter:LinkedWith(7:4)\",\"type\":\"Teleporter\",\"x\":24,\"y\":168}]}]}"));
		Assert.Equal(new GridPos(7, 4), Tile(1, 6).mDesc.mLinkedWithGridTile);
	}

	[Fact]
	public void SteppingOnLettersDigitsAndPowerupsCollectsThemAndTheScoreRises()
	{
		Hold(KeyCode.RightArrow, tile => tile.mGPos.mCol == 5);
		Engine.Run(0.05f);
		Assert.False(Tile(4, 6).IsHoldingVirtualPowerup());
		// Moving to column 5 steps on F at (4, 6) and E at (5, 6), worth 50 each.
		Assert.Equal(2 * 50, Score());

		Hold(KeyCode.UpArrow, tile => tile.mGPos.mRow == 4);
		Hold(KeyCode.RightArrow, tile => tile.mGPos.mCol == 9);
		Engine.Run(0.05f);
		int score = Score();
		// This is a lower bound of the two letters plus at least five 10-point pickups on this
		// route.
		Assert.True(score >= 100 + 5 * 10);

		Assert.True(Tile(9, 1).IsHoldingPowerup());
		Hold(KeyCode.UpArrow, tile => tile.mGPos.mRow == 1);
		Engine.Run(1f);

		Assert.False(Tile(9, 1).IsHoldingPowerup());
		Assert.Equal(score + 2 * 10 + 100, Score());
	}

	[Fact]
	public void ALetterClearedWithNoTextIsNoLongerHeldNorCollected()
	{
		Tile(4, 6).SetVirtualPowerup(null);
		Assert.False(Tile(4, 6).IsHoldingVirtualPowerup());

		Hold(KeyCode.RightArrow, tile => tile.mGPos.mCol == 5);
		Engine.Run(0.05f);
		Assert.Equal(50, Score());
	}

	// The hero arriving on a door to the zone it is in (the board's arrival call, as the framework's move states make it).
	[Fact]
	public void ADoorToTheZoneTheHeroIsInFadesBackToPlay()
	{
		GameTile door = GameControl.Board().RetrievePooledPropTile();
		// The type needs global:: because the Tile method hides the type name.
		door.mTileType = global::Tile.Type.PropDoorToPrimaryZone;
		HeroTile().OwnTile(door);
		GameControl.Zones().OnHeroArrived(GameControl.Zones().GetPlayerHero(), HeroTile());
		Engine.Run(1f);

		Assert.False(GameControl.Board().IsBoardModeSet(Game.BoardMode.ZoneTransition));
		Assert.DoesNotContain(Engine.AllGameObjects, go => go.name == "Fader" && go.activeInHierarchy);
	}

	[Fact]
	public void CollectingEveryLetterOfTheFeatureWordSpawnsTheBonusTile()
	{
		Hold(KeyCode.RightArrow, tile => tile.mGPos.mCol == 5);
		// N is not collected yet, so the bonus must not have appeared.
		Assert.False(Tile(5, 4).IsHoldingPowerup());

		Hold(KeyCode.RightArrow, tile => tile.mGPos.mCol == 7);

		Assert.True(Tile(5, 4).IsHoldingPowerup());
		Assert.Equal(GridTile.StarterType.BonusSpawner, Tile(5, 4).mDesc.mStartsWith);
	}

	[Fact]
	public void WhenTheTimeLimitRunsOutTheRoundIsLost()
	{
		float start = Time.time;
		// The 70-second cap ends the loop even if the round never ends.
		while (GameControl.Instance.CurrentStateName() != "GameControlStateGameOver" && Time.time - start < 70f)
		{
			Engine.Step();
		}

		Assert.Equal("GameControlStateGameOver", GameControl.Instance.CurrentStateName());
		Assert.Equal("TXTID_LOSE_TIME", GameControl.Objectives().GetLossTextID());
		Assert.InRange(Time.time - start, 55f, 70f);
	}

	[Fact]
	public void OnAMoveLimitedLevelTheRoundIsLostWhenTheMovesRunOut()
	{
		LevelData.Instance.mLimitType = Game.LimitType.Moves;
		GameControl.Objectives().SetMovesRemaining(2);
		// The test ignores the tile and waits for game over, which two moves must reach.
		Hold(KeyCode.RightArrow, tile => GameControl.Instance.CurrentStateName() == "GameControlStateGameOver");

		Assert.Equal("GameControlStateGameOver", GameControl.Instance.CurrentStateName());
		Assert.Equal("TXTID_LOSE_MOVES", GameControl.Objectives().GetLossTextID());
		Assert.Equal(0, GameControl.Objectives().GetMovesRemaining());
	}
}

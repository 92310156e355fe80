/*
 * Sets up a real board through the game's boot and level calls, then drives it directly: each test
 * overlays letter-coded gems with Layout, calls the board's swap, scan, refill, hint, shuffle or
 * prop methods, and runs the engine between calls so moves and animations settle before the
 * checks. AtHome is the shared check that a gem belongs to, and rests exactly on, its cell.
 */
using UnityEngine;
using Xunit;

// The classic match-3 calls, made as a caller would on the board of the "DemoLevel" scene, with the 6x6 level 9 of
// tests/Match3 (match-3 tile set, every cell playable) loaded and begun as the game does, its cells starting with random
// gems; each test then lays its own gems over them with the board's calls.
public class Match3Tests : GameSession
{
	public Match3Tests()
	{
		Boot();
		Application.LoadLevel("DemoLevel");
		Engine.Run(1f);
		// The asset loads into the shared LevelData and its cells are changed before InitForLevel
		// reads them.
		LevelData.LoadLevelAsset(9, LevelData.Instance);
		foreach (GridTileDesc cell in LevelData.Instance.maGridZonePrimary)
		{
			cell.mStartsWith = GridTile.StarterType.RandomBasicTile;
		}
		GameControl.Instance.CalculateScreenRatio();
		LevelData.Instance.InitForLevel();
		Board.InitForLevel();
		// The broadcast starts play; the run after it lets that settle before any test lays gems.
		LbEventSys.Instance.Broadcast(LbEventID.CtrlGotoInitPlay);
		Engine.Run(1f);
	}

	static BoardManager Board { get { return GameControl.Board(); } }

	// One letter a gem, A..H for Basic01..08.
	static void Layout(params string[] rows)
	{
		for (int row = 0; row < rows.Length; row++)
		{
			for (int col = 0; col < rows[row].Length; col++)
			{
				GameTile gem = Board.RetrievePooledGameTile();
				// The letter's offset from 'A' picks the tile ID, so 'C' becomes Basic01 + 2; the
				// string index is the column and the array index the row.
				Board.ChangeGameTile(gem, TileSet.ID.Basic01 + (rows[row][col] - 'A'));
				Board.PutGameTileOnGPos(gem, col, row);
			}
		}
		// Half a second lets the placed gems settle.
		Engine.Run(0.5f);
	}

	static GameTile Gem(int col, int row)
	{
		return Board.GetGameTileAtGPos(col, row);
	}

	static bool AtHome(GameTile gem, int col, int row)
	{
		// A gem is home only when its cell is the one asked for, it isn't mid-swap, it has
		// settled, and it sits within 0.001 of the cell's position.
		return gem.mParentGridTile == Board.GetGridTileAtGPos(col, row) && !gem.isSwapped && gem.IsCompletelySettled() &&
			Vector2.Distance(gem.transform.position, gem.mParentGridTile.transform.position) < 0.001f;
	}

	[Fact]
	public void SwapIsRefusedWithoutARunAndAcceptedWithOne()
	{
		Layout("ABADEF", "CAEFGH", "EFGHAB", "GHABCD", "ABCDEF", "CDEFGH");
		GameTile g = Gem(4, 1), h = Gem(5, 1), a = Gem(1, 1), b = Gem(1, 0);

		// G and H on row 1 swap visually, but no run forms, so the board refuses either move and
		// undo returns both.
		Assert.True(Board.GetGridTileAtGPos(4, 1).TrySwappingContentsWith(Board.GetGridTileAtGPos(5, 1)));
		Engine.Run(0.5f);
		Assert.False(Board.CanAcceptGameTileMove(g, new GridPos(5, 1)));
		Assert.False(Board.CanAcceptGameTileMove(h, new GridPos(4, 1)));
		Board.GetGridTileAtGPos(4, 1).UndoContentSwapping();
		Engine.Run(0.5f);
		Assert.True(AtHome(g, 4, 1) && AtHome(h, 5, 1));

		// Swapping B down and A up makes row 0 start AAA, so this move is accepted and finalized.
		Assert.True(Board.GetGridTileAtGPos(1, 0).TrySwappingContentsWith(Board.GetGridTileAtGPos(1, 1)));
		Engine.Run(0.5f);
		Assert.True(Board.CanAcceptGameTileMove(a, new GridPos(1, 0)));
		Board.EvaluateMovedGameTile(a, new GridPos(1, 0));
		Board.GetGridTileAtGPos(1, 0).FinalizeContentSwapping();
		// Both gems are home right after finalizing, with no frames run.
		Assert.True(AtHome(a, 1, 0) && AtHome(b, 1, 1));
	}

	[Fact]
	public void ScanAwardsRunsAndLeavesALineBombARainbowAndACross()
	{
		// Row 0 has four A, row 2 five E, and row 5 and column 5 each end in three C that meet at
		// (5,5).
		Layout("AAAABC", "BCDEFD", "EEEEED", "FDBCAC", "DFCABC", "BADCCC");

		Board.EvaluateBoardForMatchesAndNearMatches();

		// The award sits on the run's last gem: column 3 for the four A, column 4 for the five E.
		Assert.Equal(Game.MatchAward.Award_4, Gem(3, 0).mMatchAwarded);
		Assert.Equal(Game.MatchAward.Award_5, Gem(4, 2).mMatchAwarded);
		Assert.Equal(Game.MatchAward.Award_Cross, Gem(5, 5).mMatchAwardUpgrade);
		Assert.Equal(Game.MatchAward.None, Gem(4, 0).mMatchAwarded);
		Engine.Run(2f);
		// The bombs appear at each run's first cell; (3,5) starts row 5's C run.
		Assert.Equal(Tile.Type.ComboLineBomb, Gem(0, 0).mTileType);
		Assert.Equal(Tile.Type.ComboRainbowBomb, Gem(0, 2).mTileType);
		Assert.Equal(Tile.Type.ComboCrossBomb, Gem(3, 5).mTileType);
		// Matched cells stay empty since nothing here calls the refill.
		Assert.Null(Gem(1, 0));
		Assert.Null(Gem(5, 4));
	}

	[Fact]
	public void RefillDropsTheGemsAboveAndFillsEveryEmptyCell()
	{
		// Only row 3's AAA matches, emptying (0..2, 3) below the E at (0,2).
		Layout("ABCDEF", "CDEFGH", "EFGHAB", "AAABCD", "ABCDEF", "CDEFGH");
		GameTile above = Gem(0, 2);
		Board.EvaluateBoardForMatchesAndNearMatches();
		Engine.Run(1f);
		Assert.Null(Gem(0, 3));

		// Refill and pooled movement are called by hand each frame.
		for (int i = 0; i < 120; i++)
		{
			Board.UpdateAndRefillGridTiles();
			Board.UpdatePooledGameTileMovement();
			Engine.Step();
		}

		// The E that sat above the emptied cell has fallen into it.
		Assert.Same(above, Gem(0, 3));
		for (int col = 0; col < 6; col++)
		{
			for (int row = 0; row < 6; row++)
			{
				Assert.True(AtHome(Gem(col, row), col, row));
			}
		}
	}

	[Fact]
	public void HintAttractsTheThreeGemsOfANearMatch()
	{
		// Moving the A at (3,0) left into (2,0) would make AAA; that near match has gems at
		// columns 0, 1 and 3.
		Layout("AABAEF", "CDEFGH", "EFGHAB", "GHABCD", "ABCDEF", "CDEFGH");

		Board.EvaluateBoardForMatchesAndNearMatches();
		Board.TriggerPlayerHintNearMatch();

		for (int col = 0; col < 6; col++)
		{
			// Only those three play TileAttract; row 1 does not.
			Assert.Equal(col == 0 || col == 1 || col == 3, Gem(col, 0).IsAnimationPlaying("TileAttract"));
			Assert.False(Gem(col, 1).IsAnimationPlaying("TileAttract"));
		}
		Board.CancelPlayerHintNearMatch();
		Assert.False(Gem(0, 0).IsAnimationPlaying("TileAttract"));
	}

	[Fact]
	public void ShuffleGivesABoardWithAMoveAndNoRun()
	{
		// This layout has no possible move, which the first check confirms.
		Layout("ABCDEF", "CDEFGH", "EFGHAB", "GHABCD", "ABCDEF", "CDEFGH");
		Assert.False(Board.EvaluateBoardForNearMatches(0, 5, 0, 5));

		Board.ClearGameBoardForShuffling();
		Board.ShuffleGameBoard();
		Engine.Run(1f);

		// After shuffling a move exists, and the scan finds no gem matched and every cell holding
		// a basic gem.
		Assert.True(Board.EvaluateBoardForNearMatches(0, 5, 0, 5));
		Board.EvaluateBoardForMatchesAndNearMatches();
		for (int col = 0; col < 6; col++)
		{
			for (int row = 0; row < 6; row++)
			{
				Assert.True(Gem(col, row).IsBasicGameTile() && !Gem(col, row).IsMatched());
			}
		}
	}

	[Fact]
	public void APropTileHoldsItsCellsPropSlotUntilItIsDespawned()
	{
		GridTile cell = Board.GetGridTileAtGPos(2, 2);
		GameTile prop = Board.RetrievePooledPropTile();
		Board.ChangeGameTile(prop, TileSet.ID.Prop01);
		Board.PutGameTileOnGPos(prop, 2, 2);
		// The prop is reachable through the cell's PropStatic slot.
		Assert.Same(prop, cell.GetOwnedTileBySlot(GridTile.OwnedSlot.PropStatic));

		prop.DespawnTile();
		// Despawning clears both sides of the link: the slot and the tile's parent.
		Assert.Null(cell.GetOwnedTileBySlot(GridTile.OwnedSlot.PropStatic));
		Assert.Null(prop.mParentGridTile);
	}

	[Fact]
	public void TheTileSetFindsTheGemOfEachMatchType()
	{
		TileSet.ID id;
		for (int i = 0; i < TileSet.msCountBasicTiles; i++)
		{
			// Match type i and the i-th basic tile ID line up for every basic tile.
			Assert.True(LevelData.Instance.GetTileSet().FindTileSetID(Tile.Type.Basic, Tile.MatchType.Matches_A + i, out id));
			Assert.Equal(TileSet.BasicTileIDFirst + i, id);
		}
	}
}

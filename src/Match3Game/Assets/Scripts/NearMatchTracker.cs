using UnityEngine;

/// <summary>
/// Tile triplet.
/// </summary>
public class TileTriplet : LbManagedArray<Tile>
{
	/// <summary>
	/// Read and written through the ValidateItem, InvalidateItem and IsItemValid overrides in
	/// NearMatchTracker.
	/// </summary>
	public bool mValid;
	public Tile.MotionType mMotion;

	//--------------------------------
	//================================

	/// <summary>
	/// Constructor
	/// </summary>
	public TileTriplet() : base(3, false)
	{
	}
}

/// <summary>
/// Near match tracker class.
/// </summary>
public class NearMatchTracker : LbManagedArray<TileTriplet>
{
	/// <summary>
	/// Up to three candidate cells at each end of a pair.
	/// </summary>
	private const int mcMaxTestPos = 6;
	
	protected int mNextIndex;
	/// <summary>
	/// Accumulates across calls and is cleared only by Reset, not by ResetTestPattern.
	/// </summary>
	protected int mPotentialTriplets;
	protected bool mDelayEvaluation;
	
	/// <summary>
	/// Scratch triplet reused for every candidate. Slots not rewritten keep values from earlier
	/// calls.
	/// </summary>
	protected TileTriplet mTriplet = new TileTriplet();

	protected GridPos[] maGridPos = new GridPos[mcMaxTestPos];
	protected bool[] maRequiresDraggable = new bool[mcMaxTestPos];
	
	//================================
	//--------------------------------
	
	/// <summary>
	/// Constructor
	/// </summary>
	public NearMatchTracker() : base(20,true)
	{
	}
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		// The round-robin index is not cleared here. ResetTripletIndex does that separately.
		RemoveAllItems();
		mPotentialTriplets = 0;
		mDelayEvaluation = false;
	}
	/// <summary>
	/// Resets the triplet index.
	/// </summary>
	public void ResetTripletIndex()
	{
		// Makes NextTriplet start again from the first entry.
		mNextIndex = 0;
	}
	/// <summary>
	/// Evaluates the near matches.
	/// </summary>
	/// <returns><c>true</c>, if near matches was evaluated, <c>false</c> otherwise.</returns>
	/// <param name="board">Board.</param>
	/// <param name="matchTracker">Match tracker.</param>
	public bool EvaluateNearMatches( BoardManager board, MatchTracker matchTracker, Tile.MotionType motion )
	{
		// Once triplets exist or evaluation is delayed, no further triplets are gathered until
		// Reset.
		if( HaveNearMatches() == true )
		{
			return( true );
		}

		// Clears test cells from the previous call so they are not tested again.
		ResetTestPattern();
		mTriplet.mMotion = motion;
		
		GridTile	testGrid	= null;
		GameTile	testGame	= null;

		//
		// Two tile scenario
		//
		if( matchTracker.matchCountTotal == 2 )
		{
			// fetch them from the "match" list
			mTriplet[0] = matchTracker.GetMatchedTile(0);
			// The pair is assumed to be ordered. Slot 0 is the left or upper tile and slot 1 the
			// right or lower tile.
			if( IsNearMatchEligible(mTriplet[0]) == false )
			{
				return( false );
			}
 
			mTriplet[1] = matchTracker.GetMatchedTile(1);
			if( IsNearMatchEligible(mTriplet[1]) == false )
			{
				return( false );
			}

			// test if the gravity action is making a tile that could be
			// considered in the list of Potential Triplets
			if( IsPotentialTriplet(board,mTriplet[0],motion) )
			{
				mPotentialTriplets++;
			}

			//
			// due to being a horizontal match
			//
			if( motion == Tile.MotionType.Horizontal )
			{
				// left of token pair
				testGrid = board.GetGridTileAtGPos( mTriplet[0].mGPos.mCol - 1, mTriplet[0].mGPos.mRow );
				// Horizontal example: for a pair at columns 4 and 5 on row 2, the gap is (3,2) and
				// the candidates are (3,1), (2,2) and (3,3). The right end mirrors this with gap
				// (6,2) and candidates (6,1), (7,2) and (6,3).
				if( IsGridTileValidDragTarget(testGrid) == true )
				{
				   SetDraggableTestPos( 0, mTriplet[0].mGPos.mCol - 1, mTriplet[0].mGPos.mRow - 1 );
				   SetDraggableTestPos( 1, mTriplet[0].mGPos.mCol - 2, mTriplet[0].mGPos.mRow );
				   SetDraggableTestPos( 2, mTriplet[0].mGPos.mCol - 1, mTriplet[0].mGPos.mRow + 1 );
				}
				
				// 0 is where 1 is at,  are where a new candidate could be at, next to
				// the match that is N/S being changed by the gravity going on
				//		1
				// 21x	1
				// 		0/testGrid	  
				//		1			
				//		1 */
				testGrid = board.GetGridTileAtGPos( mTriplet[1].mGPos.mCol + 1, mTriplet[1].mGPos.mRow );
				if( IsGridTileValidDragTarget(testGrid) == true )
				{
				   SetDraggableTestPos( 3, mTriplet[1].mGPos.mCol + 1, mTriplet[1].mGPos.mRow - 1 );
				   SetDraggableTestPos( 4, mTriplet[1].mGPos.mCol + 2, mTriplet[1].mGPos.mRow );
				   SetDraggableTestPos( 5, mTriplet[1].mGPos.mCol + 1, mTriplet[1].mGPos.mRow + 1 );
				}
			}
				 
			//
			// due to being a vertical match
			//
			else if( motion == Tile.MotionType.Vertical )
			{
				// top of tokens
				testGrid = board.GetGridTileAtGPos( mTriplet[0].mGPos.mCol, mTriplet[0].mGPos.mRow - 1 );
				if( IsGridTileValidDragTarget(testGrid) == true )
				{
				   // Vertical example: for a pair at rows 4 and 5 in column 2, the gap is (2,3)
				   // and the candidates are (1,3), (2,2) and (3,3). The bottom end mirrors this
				   // below row 5.
				   SetDraggableTestPos( 0, mTriplet[0].mGPos.mCol - 1, mTriplet[0].mGPos.mRow - 1 );
				   SetDraggableTestPos( 1, mTriplet[0].mGPos.mCol + 0, mTriplet[0].mGPos.mRow - 2 );
				   SetDraggableTestPos( 2, mTriplet[0].mGPos.mCol + 1, mTriplet[0].mGPos.mRow - 1 );
				}
				
				// bottom of tokens
				testGrid = board.GetGridTileAtGPos( mTriplet[1].mGPos.mCol + 0, mTriplet[1].mGPos.mRow + 1 );
				if( IsGridTileValidDragTarget(testGrid) == true )
				{
				   SetDraggableTestPos( 3, mTriplet[1].mGPos.mCol - 1, mTriplet[1].mGPos.mRow + 1 );
				   SetDraggableTestPos( 4, mTriplet[1].mGPos.mCol + 0, mTriplet[1].mGPos.mRow + 2 );
				   SetDraggableTestPos( 5, mTriplet[1].mGPos.mCol + 1, mTriplet[1].mGPos.mRow + 1 );
				}
			}
		}
		//
		// One Tile Case
		//
		else if( matchTracker.matchCountTotal == 1 ) 
		{
			// fetch them from the "match" list
			mTriplet[0] = matchTracker.GetMatchedTile(0);
			// Below this point the tile is used without further null checks.
			if( mTriplet[0] == null ) {
				return( false );
			}
			
			// for a combo tile,  we can only consider playable ADJACENT tiles as a start
			// and only mark it as successful if it's valid (inuse is a combo swappable tile)
			if( mTriplet[0].IsComboGameTile() == true ) {
				// we only want to match for HAVING at least 1 grid tile that is
				// active we can drag off or swap with
				if( IsComboTileUsable(board,mTriplet[0]) == false ) {
					return( false );
				}
				else {
					// Old partner and candidate slots are cleared so the stored combo triplet
					// holds only its own tile.
					mTriplet[1] = null;
					mTriplet[2] = null;
					// A combo tile is stored alone and returns at once, skipping the candidate
					// scan.
					return 
						( AddItem(mTriplet) != -1 );
				}
			}
			else {
				// can this tile be used as the base of a near match triplet
				if( IsNearMatchEligible(mTriplet[0]) == false )
				{
					return( false );
				}
	
				// test if the gravity action is making a tile that could be
				// considered in the list of Potential Triplets
				if( IsPotentialTriplet(board,mTriplet[0],motion) )	{
					mPotentialTriplets++;
				}
			}

			//
			// two in a row case
			//
			if( motion == Tile.MotionType.Horizontal )
			{
				// Split pattern: the partner sits two cells away and the missing tile would fill
				// the middle cell.
				mTriplet[1] = board.GetGameTileAtGPos( mTriplet[0].mGPos.mCol + 2, mTriplet[0].mGPos.mRow );
				// IsNearMatchEligible rejects null first, so Matches is never called on a null
				// partner.
				if( IsNearMatchEligible(mTriplet[1]) == false || mTriplet[1].Matches(mTriplet[0]) == false )
				{
					return( false );
				}
				else
				{
					// that means we have 2 away and can check for being a possible 3rd
					// to complete the match and choose the middle TILE pos as the testGrid
					// sets
					testGrid = board.GetGridTileAtGPos( mTriplet[0].mGPos.mCol + 1, mTriplet[0].mGPos.mRow );
					if( IsGridTileValidDragTarget(testGrid) == true )
					{
						// For example, with a tile at (4,2) and a partner at (6,2), the gap is
						// (5,2) and the candidates are (5,1) and (5,3). Slots 2 to 5 stay unset.
						SetDraggableTestPos( 0, mTriplet[0].mGPos.mCol + 1, mTriplet[0].mGPos.mRow - 1 );
						SetDraggableTestPos( 1, mTriplet[0].mGPos.mCol + 1, mTriplet[0].mGPos.mRow + 1 );
					}
				}
			}
			else if( motion == Tile.MotionType.Vertical )
			{
				mTriplet[1] = board.GetGameTileAtGPos( mTriplet[0].mGPos.mCol, mTriplet[0].mGPos.mRow + 2 );
				if( IsNearMatchEligible(mTriplet[1]) == false || mTriplet[1].Matches(mTriplet[0]) == false ) {
					return( false );
				}
				else
				{
					testGrid = board.GetGridTileAtGPos( mTriplet[0].mGPos.mCol, mTriplet[0].mGPos.mRow + 1 );
					if( IsGridTileValidDragTarget(testGrid) == true )
					{
						SetDraggableTestPos( 0, mTriplet[0].mGPos.mCol - 1, mTriplet[0].mGPos.mRow + 1 );
						SetDraggableTestPos( 1, mTriplet[0].mGPos.mCol + 1, mTriplet[0].mGPos.mRow + 1 );
					}
				}
			}
		}
		
		// now we have the current definition for our tile,  test to just see if we
		// have any "near" matches we want to say are true
		for( int i = 0; i < mcMaxTestPos; i++ )
		{
			// the test function will smart exit if we are not appropriately
			// set on the requirements to test a point.  Prefiring the
			// test over and over is OK.
			testGame = GetEligibleGameTileAtTestPos( board, i );
			// Candidates are compared with slot 1, which is the second pair tile or the split
			// partner. Unset cells return null, so counts other than 1 or 2, or other motion
			// types, add nothing.
			if( testGame != null && testGame.Matches(mTriplet[1]) == true )
			{				
				// assign a "near" match we found a game tile at this point
				mTriplet[2] = testGame;
				// One triplet is stored per matching candidate, so a single call can add up to six
				// sharing the same first two tiles.
				AddItem(mTriplet);
			}
		}
		
		// The early return at the top guarantees the list was empty on entry, so true here means
		// triplets were found in this call.
		return( this.HaveNearMatches() );
	}

	/// <summary>
	/// Sets the delay evaluation.
	/// </summary>
	public void DelayEvaluation()
	{
		// Makes HaveNearMatches true even with no triplets, which also blocks EvaluateNearMatches
		// until Reset.
		mDelayEvaluation = true;
	}

	/// <summary>
	/// Allows to generate a TileSet ID that wont cause a Match3 immediately
	/// </summary>
	public TileSet.ID GenerateNonMatchingTileSetID(BoardManager board, GridPos gpos, LbRNGShuffleBag<TileSet.ID> tileGen)
	{
		// Checks six patterns around gpos: two to the left, two to the right, one on each side
		// horizontally, and the same three vertically. Each uses the level's starter IDs rather
		// than live tiles.
		TileSet tileSet = LevelData.Instance.GetTileSet();
	
		GridTileDesc gridTile1;
		GridTileDesc gridTile2;
		
		Tile.MatchType m1 = Tile.MatchType.UNCLASSIFIED;
		Tile.MatchType m2 = Tile.MatchType.UNCLASSIFIED;
		Tile.MatchType m3 = Tile.MatchType.UNCLASSIFIED;
		Tile.MatchType m4 = Tile.MatchType.UNCLASSIFIED;
		Tile.MatchType m5 = Tile.MatchType.UNCLASSIFIED;
		Tile.MatchType m6 = Tile.MatchType.UNCLASSIFIED;
		
		// left test
		gridTile1 = board.GetGridTileDescAtGPos(gpos.mCol-1, gpos.mRow);
		gridTile2 = board.GetGridTileDescAtGPos(gpos.mCol-2, gpos.mRow);
		
		// A pattern counts only when both cells exist and have a starter tile. Only the first
		// cell's type is recorded for exclusion.
		if ( gridTile1 != null && gridTile1.mStarterGameTileID != TileSet.ID.INVALID && 
			 gridTile2 != null && gridTile2.mStarterGameTileID != TileSet.ID.INVALID )
		{
			Tile.MatchType t1 = tileSet.GetMatchType(gridTile1.mStarterGameTileID);
			Tile.MatchType t2 = tileSet.GetMatchType(gridTile2.mStarterGameTileID);
	
			if ( tileSet.Matches(t1,t2) )
			{
				m1 = t1;
			}
		}
	
		// right test
		gridTile1 = board.GetGridTileDescAtGPos(gpos.mCol+1, gpos.mRow);
		gridTile2 = board.GetGridTileDescAtGPos(gpos.mCol+2, gpos.mRow);
		
		if ( gridTile1 != null && gridTile1.mStarterGameTileID != TileSet.ID.INVALID && 
			 gridTile2 != null && gridTile2.mStarterGameTileID != TileSet.ID.INVALID )
		{
			Tile.MatchType t1 = tileSet.GetMatchType(gridTile1.mStarterGameTileID);
			Tile.MatchType t2 = tileSet.GetMatchType(gridTile2.mStarterGameTileID);
	
			if ( tileSet.Matches(t1,t2) )
			{
				m2 = t1;
			}
		}
	
		// middle test
		gridTile1 = board.GetGridTileDescAtGPos(gpos.mCol-1, gpos.mRow);
		gridTile2 = board.GetGridTileDescAtGPos(gpos.mCol+1, gpos.mRow);
		
		if ( gridTile1 != null && gridTile1.mStarterGameTileID != TileSet.ID.INVALID && 
			 gridTile2 != null && gridTile2.mStarterGameTileID != TileSet.ID.INVALID )
		{
			Tile.MatchType t1 = tileSet.GetMatchType(gridTile1.mStarterGameTileID);
			Tile.MatchType t2 = tileSet.GetMatchType(gridTile2.mStarterGameTileID);
	
			if ( tileSet.Matches(t1,t2) )
			{
				m3 = t1;
			}
		}
	
		// up test
		gridTile1 = board.GetGridTileDescAtGPos(gpos.mCol, gpos.mRow-1);
		gridTile2 = board.GetGridTileDescAtGPos(gpos.mCol, gpos.mRow-2);
		
		if ( gridTile1 != null && gridTile1.mStarterGameTileID != TileSet.ID.INVALID && 
			 gridTile2 != null && gridTile2.mStarterGameTileID != TileSet.ID.INVALID )
		{
			Tile.MatchType t1 = tileSet.GetMatchType(gridTile1.mStarterGameTileID);
			Tile.MatchType t2 = tileSet.GetMatchType(gridTile2.mStarterGameTileID);
	
			if ( tileSet.Matches(t1,t2) )
			{
				m4 = t1;
			}
		}
	
		// down test
		gridTile1 = board.GetGridTileDescAtGPos(gpos.mCol, gpos.mRow+1);
		gridTile2 = board.GetGridTileDescAtGPos(gpos.mCol, gpos.mRow+2);
		
		if ( gridTile1 != null && gridTile1.mStarterGameTileID != TileSet.ID.INVALID && 
			 gridTile2 != null && gridTile2.mStarterGameTileID != TileSet.ID.INVALID )
		{
			Tile.MatchType t1 = tileSet.GetMatchType(gridTile1.mStarterGameTileID);
			Tile.MatchType t2 = tileSet.GetMatchType(gridTile2.mStarterGameTileID);
	
			if ( tileSet.Matches(t1,t2) )
			{
				m5 = t1;
			}
		}
	
		// middle vertical test
		gridTile1 = board.GetGridTileDescAtGPos(gpos.mCol, gpos.mRow-1);
		gridTile2 = board.GetGridTileDescAtGPos(gpos.mCol, gpos.mRow+1);
		
		if ( gridTile1 != null && gridTile1.mStarterGameTileID != TileSet.ID.INVALID && 
			 gridTile2 != null && gridTile2.mStarterGameTileID != TileSet.ID.INVALID )
		{
			Tile.MatchType t1 = tileSet.GetMatchType(gridTile1.mStarterGameTileID);
			Tile.MatchType t2 = tileSet.GetMatchType(gridTile2.mStarterGameTileID);
	
			if ( tileSet.Matches(t1,t2) )
			{
				m6 = t1;
			}
		}
	
		// Draws from the shuffle bag and redraws while the type equals any recorded one.
		TileSet.ID tileSetID = tileGen.NextItem();
		Tile.MatchType mt = tileSet.GetMatchType( tileSetID );
	
		int retryCount=0;
		// At most msMaxRetry - 1 redraws. For example, a limit of 10 allows 1 draw plus 9 redraws.
		while ( (mt == m1 || mt == m2 || mt == m3 || mt == m4 || mt == m5 || mt == m6) && ++retryCount < BoardManager.msMaxRetry )
		{
			tileSetID = tileGen.NextItem();
			mt = tileSet.GetMatchType( tileSetID );
		}
	
		// Reached only when the limit ran out with a matching type still drawn. That last ID is
		// still returned.
		if ( retryCount >= BoardManager.msMaxRetry )
		{
			LbUtil.Error("Failed to generate a non-matching TileSet ID at {0}", gpos);
		}
		
		return tileSetID;
	}
	
	/// <summary>
	/// To let us know if we have near matches to attempt combo looks at on
	/// this pass through,  false we have to wait for the ARM combo distribution timing function
	/// which defaults to 2 seconds after not having a combo.
	/// </summary>
	public bool HaveNearMatches()
	{
		return( Count > 0 || mDelayEvaluation );
	}
	/// <summary>
	/// Do we have any potential triplets?
	/// </summary>
	/// <returns><c>true</c>, if potential triplets was haved, <c>false</c> otherwise.</returns>
	public bool HavePotentialTriplets()
	{
		return( mPotentialTriplets > 0 );
	}
	/// <summary>
	/// Nexts the triple.
	/// </summary>
	/// <returns>The triple.</returns>
	public TileTriplet NextTriplet()
	{
		TileTriplet result = null;
		// Round-robin over stored triplets. Returns null when the list is empty.
		if( mCount > 0 ) {
			if( mNextIndex >= mCount ){
				// Restarts at 0 if the list shrank below the saved index.
				mNextIndex = 0;
			}
			result = mList[mNextIndex];
			// For example, with 3 items and an index of 2, this returns item 2 and the next call
			// returns item 0.
			mNextIndex = ((mNextIndex+1) % mCount);
		}
		return( result );
	}
	//================================
	//--------------------------------

	////////////////////////////////////
	// PROTECTED
	/// <summary>
	/// Validates the item.
	/// </summary>
	/// <param name="item">Item.</param>
	public override void ValidateItem( ref TileTriplet item )
	{
		item.mValid = true;
	}
	/// <summary>
	/// Invalidates the item.
	/// </summary>
	/// <param name="item">Item.</param>
	public override void InvalidateItem( ref TileTriplet item )
	{
		item.mValid = false;
	}
	/// <summary>
	/// Determines whether this instance is item valid the specified item.
	/// </summary>
	/// <returns><c>true</c> if this instance is item valid; otherwise, <c>false</c>.</returns>
	/// <param name="item">Item.</param>
	public override bool IsItemValid( TileTriplet item )
	{
		return( item.mValid );
	}
	
	public override void CopyItem( ref TileTriplet itemSource, ref TileTriplet itemDestination )
	{
		// mValid is not copied, so the destination keeps its own validity flag.
		itemDestination.mMotion = itemSource.mMotion;
		
		itemDestination[0] = itemSource[0];
		itemDestination[1] = itemSource[1];
		itemDestination[2] = itemSource[2];
	}
	
	////////////////////////////////////
	// PRIVATE
	/// <summary>
	/// Resets the test pattern.
	/// </summary>
	public void ResetTestPattern()
	{
		// Every slot is invalidated, so later SetTestPos calls decide exactly which cells are
		// scanned.
		mTriplet.mValid = false;
		for( int i = 0 ; i < mcMaxTestPos; ++i )
		{
			maGridPos[i].Invalidate();
			maRequiresDraggable[i] = false;
		}
	}
	/// <summary>
	/// Determines whether this instance is potential triplet the specified board queryTile motion.
	/// </summary>
	/// <returns><c>true</c> if this instance is potential triplet the specified board queryTile motion; otherwise, <c>false</c>.</returns>
	/// <param name="board">Board.</param>
	/// <param name="queryTile">Query tile.</param>
	/// <param name="motion">Motion.</param>
	public bool IsPotentialTriplet( BoardManager board, Tile queryTile, Tile.MotionType motion )
	{
		// Checks the query tile and the next two cells in the motion direction. All three must
		// hold simple-matchable types; they are not compared with each other.
		if( IsNearMatchEligible(queryTile) == false )
		{
			return( false );
		}

		GameTile testGame1 = null;
		GameTile testGame2 = null;
		
		if( motion == Tile.MotionType.Horizontal )
		{
			testGame1 = board.GetGameTileAtGPos( queryTile.mGPos.mCol + 1, queryTile.mGPos.mRow );
			testGame2 = board.GetGameTileAtGPos( queryTile.mGPos.mCol + 2, queryTile.mGPos.mRow );
		}
		else
		if( motion == Tile.MotionType.Vertical )
		{
			testGame1 = board.GetGameTileAtGPos( queryTile.mGPos.mCol, queryTile.mGPos.mRow + 1 );
			testGame2 = board.GetGameTileAtGPos( queryTile.mGPos.mCol, queryTile.mGPos.mRow + 2 );
		}
		
		// Any other motion leaves both cells null, so the result is false.
		if( 
			testGame1 != null && IsNearMatchEligible(testGame1) &&
			testGame2 != null && IsNearMatchEligible(testGame2)
			)
		{
				// At least one of the three tiles must be reshuffleable.
				if( queryTile.IsReshuffleable() == false &&
					testGame1.IsReshuffleable() == false &&
					testGame2.IsReshuffleable() == false
					) {
					return( false );
				}

			return( true );
		}

		return( false );
	}
	/// <summary>
	/// Sets the test position.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="col">Col.</param>
	/// <param name="row">Row.</param>
	public void SetTestPos( int index, int col, int row )
	{
		// The index must be non-negative. Indexes of 6 and above are ignored.
		if( index < mcMaxTestPos )
		{
			maGridPos[index].Set(col,row);
			maRequiresDraggable[index] = false;
		}
	}
	/// <summary>
	/// Sets the draggable test position.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="col">Col.</param>
	/// <param name="row">Row.</param>
	public void SetDraggableTestPos( int index, int col, int row )
	{
		if( index < mcMaxTestPos )
		{
			maGridPos[index].Set(col,row);
			maRequiresDraggable[index] = true;
		}
	}
	/// <summary>
	/// Gets the eligible game tile at test position.
	/// </summary>
	/// <returns>The eligible game tile at test position.</returns>
	/// <param name="board">Board.</param>
	/// <param name="index">Index.</param>
	public GameTile GetEligibleGameTileAtTestPos( BoardManager board, int index )
	{
		GameTile gameTile = null;
		if(
			( index < mcMaxTestPos ) &&
			( maGridPos[index].IsValid() == true )
			)
		{
			// An unset slot, an empty cell or an out-of-range index returns null.
			gameTile = board.GetGameTileAtGPos( maGridPos[index] );
			if( gameTile != null ) {
				if( IsNearMatchEligible(gameTile) == false ) {
					return( null );
				}
				// requires the tile be peekable as well
				if( maRequiresDraggable[index] == true ) {
					// The draggable check applies only to slots set through SetDraggableTestPos.
					if( gameTile.IsDraggable() == false ) {
						return( null );
					}
				}
			}
		}
		return( gameTile );
	}
	
	// test that the query tile can be used for near tracking
	public bool IsNearMatchEligible(Tile queryTile)
	{
		// test all the conditions
		if( queryTile == null )
		{
			return( false );
		}		
		// Eligibility depends only on the tile's match type, not on its motion or state.
		if( Tile.IsTypeSimpleMatchable( queryTile.GetMatchType() ) == false )
		{
			return( false );
		}
		return( true );
	}
	
	public bool IsGridTileValidDragTarget( GridTile testGrid, bool requireGameTile=false ) {
		if( testGrid == null ) {
			return( false );
		}
		// The cell must be playable or walkable.
		if( testGrid.IsPlayableGridTile() == false &&
			testGrid.IsWalkableGridTile() == false ) {
			return( false );
		}
		GameTile targetGame = testGrid.GetOwnedGameTile();
		// With requireGameTile, an empty cell fails. Without it, an empty cell passes, but an
		// occupied cell always needs a draggable tile.
		if( requireGameTile == true ) {
			if( targetGame == null || targetGame.IsDraggable() == false )
			{
				return( false );
			}
		}
		else
		if( targetGame != null && targetGame.IsDraggable() == false ) {
				return( false );
		}
		return( true );
	}
	
	// test to insure the passed in combo tile is usable
	public bool IsComboTileUsable( BoardManager board, Tile queryComboTile )
	{
		GridTile testGrid;

		// Neighbours are tried in the order right, left, below, above, and the first usable one
		// wins.
		testGrid = board.GetGridTileAtGPos( (queryComboTile.mGPos.mCol+1), queryComboTile.mGPos.mRow );
		// A combo that needs tiles for its award must have an occupied, draggable neighbour.
		bool requireGameTile = queryComboTile.GetMinimumTileCountForMatchAward() > 0;

		if( IsGridTileValidDragTarget(testGrid,requireGameTile) == true )
		{
			return( true );
		}

		testGrid = board.GetGridTileAtGPos( (queryComboTile.mGPos.mCol-1), queryComboTile.mGPos.mRow );
		if( IsGridTileValidDragTarget(testGrid,requireGameTile) == true )
		{
			return( true );
		}

		testGrid = board.GetGridTileAtGPos( queryComboTile.mGPos.mCol, (queryComboTile.mGPos.mRow+1) );
		if( IsGridTileValidDragTarget(testGrid,requireGameTile) == true )
		{
			return( true );
		}

		testGrid = board.GetGridTileAtGPos( queryComboTile.mGPos.mCol, (queryComboTile.mGPos.mRow-1) );
		if( IsGridTileValidDragTarget(testGrid,requireGameTile) == true )
		{
			return( true );
		}

		return( false );
	}
}

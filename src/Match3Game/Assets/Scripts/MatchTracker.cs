using UnityEngine;
using System;

/// <summary>
/// Collects the tiles of one candidate match in the order they were added, with per-category counts
/// and an award level derived from the total. One instance is reused: Reset or
/// ApplyMatchAwardsAndReset empties it between matches.
/// </summary>
public class MatchTracker
{
	// PUBLIC
	public enum Result
	{
		Accept 			= 0, 
		Reject 			= 1, 
		DelayEvaluation = 2
	}
	
	/// <summary>
	/// Minimum Number of "TRIPLES" for a Defined MatchType of match.
	/// Typically is "3", however there are some cases where Combo Tiles need
	/// to be immediately evaluated at the time of entry,  in this case, it will
	/// be lower typically a value of "2"
	/// </summary>
	public int	 			matchCountMinimum;
	/// <summary>
	/// Total number of tiles that are part of the match
	/// </summary>
	public int	 			matchCountTotal;
	/// <summary>
	/// Total of tiles that should be awarded for score purposes and general match count
	/// </summary>
	public int				matchCountForScore;
	/// <summary>
	/// Total pf TileType.BARRIERPROP's part of this match (These are contained in Match Totals)
	/// </summary>
	public int	 			matchCountBarricade;
	/// <summary>
	/// Total of TileType.SLATEPROPS_* tiles part of this match (These are contained in the match totals)
	/// </summary>
	public int	 			matchCountSlates;
	/// <summary>
	///  The total number of tiles object tiles (of TileType.COLLECTIBLE) that were part of this match
	/// </summary>
	public int				matchCountCollected;
	/// <summary>
	/// Total number of projectile tiles (of TileType.COLLECTIBLE_PROJECTILE) that are part of the match
	/// </summary>
	public int				matchCountCollectedProjectile;
	/// <summary>
	/// This value can be assigned to force a specific match award to take place when applying the
	/// awards.  Example uses include new matches formed when powerups move into the match during
	/// combo evaluation, which will take over as the top match award.
	/// </summary>
	public Game.MatchAward 	matchAwardForced;
	/// <summary>
	/// This value is the "Union" of all of the types accumulated in matching, When assigning
	/// the awards to the tiles, it'll use this to determine correct player bonus counters
	/// that need to be incremented for powerup awards
	/// </summary>
	public Tile.MatchType 	matchTypeOfAward;
	/// <summary>
	/// The collection of unique tiles that are part of the match, can not be extended yet.
	/// </summary>
	public Tile[]			mMatchingTile = new Tile[ LevelData.msMaxColumnsOnScreen * LevelData.msMaxRowsOnScreen ];
	// PRIVATE
	float _lastMatchTime;
	/// <summary>
	/// Counts closely spaced player matches to raise the pitch of the plain match sound. Together
	/// with _lastMatchTime it persists across Reset.
	/// </summary>
	int _recentMatchCount;
	
	public MatchTracker()
	{
	}
	
	//================================
	// INTERFACE METHODS
	//--------------------------------
	/// <summary>
	/// Resets the match conditions, typically done per combo completion
	/// </summary>
	/// <param name="tileResetTo">  
	/// An option tile to set as the base or first tile of a match we plan on evaluating,  value of "null"
	/// indicates a reset with no target base first tile.
	/// </param>
	public void Reset( Tile tileResetTo=null )
	{
		// clear out all the current elements of the array that may be set
		for( int i = 0; i < matchCountTotal && i < mMatchingTile.Length; ++i )
		{
			// Only slots below matchCountTotal were ever written by AddMatch, so clearing those is
			// enough. This loop must run before matchCountTotal is zeroed below, because it uses
			// the old count as its bound.
			mMatchingTile[i] = null;
		}
		
		// reset everything else including match totals
		matchCountMinimum 				= 3;
		matchCountTotal 				= 0;
		matchCountForScore 				= 0;
		matchCountBarricade				= 0;
		matchCountSlates				= 0;
        matchCountCollected				= 0;
        matchCountCollectedProjectile	= 0;
		matchAwardForced				= Game.MatchAward.None;
		matchTypeOfAward				= Tile.MatchType.UNCLASSIFIED;

		// reset to a tile if one is provided
		if( tileResetTo != null && tileResetTo.IsMatchEligible() )
		{
			// Counters are already zeroed, so this tile lands in slot 0. An ineligible or null
			// tile leaves the tracker empty.
			AddMatch( tileResetTo );
		}
	}
	/// <summary>
	/// Set Match Type to something other than what the standard type has it as.
	/// </summary>
	public void SetForcedAward( Game.MatchAward award )
	{
		matchAwardForced = award;
	}
	/// <summary>
	/// Returns pending matched tile by "Index"
	/// </summary>
	/// <param name="index">
	///  The zero based index of the "matched" tile.
	/// </param>
	public Tile GetMatchedTile( int index )
	{
		// An index outside the current match range returns null rather than a stale slot.
		if( LbUtil.INRANGE( index, 0, matchCountTotal ) )
		{
			return( mMatchingTile[index] );
		}
		return( null );
	}
	/// <summary>
	/// Evaulates a tile to determine if it should be added to the match list
	/// </summary>
	/// <param name="tile">
	/// The tile to evaluate for matching against already added tiles in matches
	/// <param name="returns">
	/// Result of evaluation;
	/// Accept 			- if the tile match evaulated, so it was added to the match list
	/// Reject			- if the tile did not match evaulate and can NOT be added to the match list
	/// DelayEvaluation - if the tile passed the first stage evaulation,  however it is not a candidate
	/// 			ready for final evaluation. As such, that means it must a still be actively gravitating.
	/// 			Those kind of tiles are to be accumulated into near match lists to be evaulated when
	/// 			available,  or discard if impossible.
	/// </param>
	public Result EvaluateTile( Tile tile )
	{
		// Only directly matchable tiles can be Accepted or Delayed. Everything else, including an
		// eligible tile that doesn't match, falls through to Reject.
		bool tileAdded;

		// quick null test
		if (tile == null)
			return(Result.Reject);

		// tiles must be able to participate in at least combos first
		if( tile.IsDirectlyMatchable() == true )
		{
			// good match eligibility lets proceed
			if( tile.IsMatchEligible() == true )
			{
				// add the initial tile to the match,  we only need to
				// compare if the matching list already has contents
				if( matchCountTotal == 0 )
				{
					// The first eligible tile is taken without comparison. It can still be
					// Rejected if the array is full.
					tileAdded = AddMatch(tile);
					return( tileAdded ? Result.Accept : Result.Reject );
				}
				else
				// with two or more, we can run the test of two last entered to see
				// if we have a match to continue on with
				if( tile.Matches( mMatchingTile[matchCountTotal - 1] ) )
				{
					// Each new tile is compared only with the most recently added one, so a chain
					// holds together through consecutive pairs.
					tileAdded = AddMatch(tile);
					return( tileAdded ? Result.Accept : Result.Reject );
				}
			}
			else
			// we didn't pass the near match conditions as described,  however
			// we may still need to consider it to be part of a match NEXT time around
			// the update loop is corrected.   Essentially - there may be tiles that
			// would never be considered part of a match at this time,  however if
			// they are immediately a near match condition setter ,  then we evaulate them
			// again on the next pass through to collect those into the near match evaulation
			// bank reserves
			if( 
				(tile.nearParent == true)
				&&(tile.IsMatched() == false)
				)
			{
				// Only directly matchable tiles that fail eligibility, are flagged nearParent and
				// are not already matched are held back for a later pass.
				return( Result.DelayEvaluation );
			}
		}
		
		return( Result.Reject );
	}
	
	/// <summary>
	/// Add match to list without verification
	/// </summary>
	public bool AddMatch( Tile tile, Tile.MatchType forceMatchTypeOfAward=Tile.MatchType.UNCLASSIFIED )
	{
		if (tile == null)
			return(false);

		// Capacity is the full on-screen board. When it is full the tile is dropped, false is
		// returned, and no counter or award type changes.
		if( matchCountTotal < mMatchingTile.Length )
		{
			if( forceMatchTypeOfAward != Tile.MatchType.UNCLASSIFIED )
			{
				// A forced type overrides whatever the tile itself would contribute.
				matchTypeOfAward = forceMatchTypeOfAward;
			}
			else
			// tile must be marked and a matchable type to be counted towards
			// the total matchType for award purposes. CollectableGameTiles do not count
			// even though they ARE matchable
			if( tile.IsSimpleMatchable() )
			{
				// Each simple-matchable tile overwrites the value, so the last such tile added
				// decides the award type. Tiles that are not simple-matchable leave it unchanged.
				matchTypeOfAward = tile.GetMatchType();
			}

			// The store must happen before the increment so the new tile's index equals the
			// previous count.
			mMatchingTile[matchCountTotal] = tile;	// set match pointer
			matchCountTotal++;						// increment match count
			return(true);
		}
		return(false);
	}
	/// <summary>
	/// Specialized additive case where we will ONLY add a tile as a match target
	/// IF:
	/// IsDestructable
	/// And
	/// IsMatchEligible
	/// </summary>
	public bool AddOnlyIfDestructable( Tile tile )
	{
		if( tile != null )
		{
			if( tile.IsDestructible() == true )	{
				if( tile.IsMatchEligible() == true )	{
					return(AddMatch( tile ));
				}
			}
		}
		return(false);
	}
	/// <summary>
	/// Specialized additive case where we will ONLY add a tile as a match target
	/// IF:
	/// IsDestructable
	/// And
	/// IsNOT a combo:game tile
	/// And
	/// IsMatchEligible
	/// </summary>
	public bool AddOnlyIfDestructableNonCombo( Tile tile )
	{
		if( tile != null )
		{
			if( tile.IsDestructible() == true )	{
				if( tile.IsComboGameTile() == false )	{
					if( tile.IsMatchEligible() == true )	{
						return(AddMatch( tile ));
					}
				}
			}
		}
		return(false);
	}
	/// <summary>
	/// Specialized additive case where we will ONLY add a tile as a match target
	/// IF:
	/// tile.IsIndirectlyMatchable()	and
	/// tile.IsMatchEligible()
	/// </summary>
	public bool AddOnlyIfIndirectlyMatched( Tile tile )
	{
		if( tile != null )
		{
			if( tile.IsIndirectlyMatchable() == true )	{
				if( tile.IsMatchEligible() == true )	{
					// Indirect matches always carry Matches_Adjacent as their award type.
					return(AddMatch( tile, Tile.MatchType.Matches_Adjacent ));
				}
			}
		}
		return(false);
	}
	/// <summary>
	/// Specialized additive case where we will ONLY add a tile as a match target
	/// IF:
	/// IsEnemyContactMatchable() and
	/// IsMatchEligible()
	/// </summary>
	public bool AddOnlyIfEnemyContactMatchable( Tile tile )
	{
		if( tile != null )
		{
			if( tile.IsEnemyContactMatchable() == true )	{
				if( tile.IsMatchEligible() == true )	{
					return(AddMatch( tile ));
				}
			}
		}
		return(false);
	}
	/// <summary>
	/// Specialized additive case where we will ONLY add a tile as a match target
	/// IF:
	/// IsDropTile() and
	/// IsInPlay()
	/// </summary>
	/// <returns><c>true</c>, if tile was added as a match to despawn, <c>false</c> otherwise.</returns>
	/// <param name="tile">Tile.</param>
	public bool AddOnlyIfDespawnableDropTile( Tile tile )
	{
		if( tile != null )
		{
			// must be present on the board
			if( tile.IsDropTile() == true && tile.IsInPlay() == true ) {
				// must be finished arriving/aligned (it would be "moving" otherwise)
				if( tile.alignedWithParent != true ) {
					// A tile still moving into place is never despawned here.
					return( false );
				}
				// tile is finished moving, lets make sure it's not a match
				if( tile.IsMatched() == true ) {
					// true, that means we don't match it!  (already matched situation)
					return( false );
				}
				else {
					// test if tile is in a column that is firing drop tiles at the
					// bottom exit spawn pos of the column, if yes, we will add this as a match
					// so we can despawn it immediately
					if ( GameControl.Zones().DropTileWillDespawnAtGPos(tile,tile.mGPos) ) {
						// Added only when the zone reports this column's exit will despawn it at
						// its current position.
						return( AddMatch( tile ) );
					}
				}
			}
		}
		return(false);
	}
	/// <summary>
	/// to tell us if we have a potential match
	/// </summary>
	public bool HaveMatches()
	{
		// look for a forced award
		if( matchAwardForced != Game.MatchAward.None )
		{
			// A forced award counts as a match even below the minimum, or with zero tiles.
			return( true );
		}
		return(matchCountTotal >= matchCountMinimum );
	}
	/// <summary>
	/// Fetch the value to use for assigning a MatchTracker is a valid match AND
	/// can be used to set in the tiles flush state if and when applied.
	/// </summary>
	public Game.MatchAward GetMatchResults()
	{
		// look for a forced award
		if( matchAwardForced != Game.MatchAward.None )
		{
			return( matchAwardForced );
		}
		// normally,  look for any adjustment to the matches in place
		
		if( matchCountTotal >= matchCountMinimum )
		{
			// The award level is the raw tile count cast to the enum. For example, 3 tiles give
			// (MatchAward)3 and 5 tiles give (MatchAward)5, so enum values must stay aligned with
			// counts.
			return((Game.MatchAward)matchCountTotal);
		}
	  return(Game.MatchAward.None);
	}
	/// <summary>
	/// Tally up all special case tiles that need to be awarded or accounted for in the
	/// match awards
	/// </summary>
	public void TallyScoreRelatedSpecialTiles()
	{
		// checkup stuff for assignment
		matchCountForScore = 0;
		// All counters restart at zero, so calling this twice does not double-count.
		matchCountBarricade = 0;
		matchCountSlates = 0;
		matchCountCollected = 0;
		matchCountCollectedProjectile = 0;
		// scan for different String reward types
		for( int i = 0; i < matchCountTotal; i++ )
		{
			Tile tile = mMatchingTile[i];
			if( tile != null )
			{
				// accumulate total tiles around for score
				if( tile.IsGridTile() == false && tile.IsComboGameTile() == false ) {
					// One tile can bump several counters. Grid and combo tiles are left out of the
					// score count only.
					matchCountForScore++;
				}
				if( tile.IsBarrierPropTile() ) {
					matchCountBarricade++;
				}
				if( tile.IsSlatePropTile() ) {
					matchCountSlates++;
				}
				if( tile.IsCollectibleGameTile() ) {
					matchCountCollected++;
				}
				// collection RAW type matchups
				if( tile.IsCollectibleProjectileTile() ) {
					matchCountCollectedProjectile++;
				}
			}
		}
	}
	/// <summary>
	/// Tally up all of one type of Tile that are in the matching list
	/// </summary>
	public int CountMatchedTilesOfType( Tile.Type type )
	{
		int count=0;
		// scan for different String reward types
		for( int i = 0; i < matchCountTotal; i++ )
		{
			// AddMatch never stores null, so entries below matchCountTotal are non-null as long as
			// the array is filled only through it.
			if( mMatchingTile[i].mTileType == type )
			{
				count++;
			}
		}
		return(count);
	}
	/// <summary>
	/// Locates a tile in the match list that is a *GameTile* and NOT swapped,  if
	/// it can not be found,  it will look for a GameTile that WAS swapped, in that case
	/// if it's parent contains a Matchable item, then it'll break the source tile
	/// and propagate it's matchaward-upgrade into the destination tile before returning NULL
	/// </summary>
	public Tile GetMatchedSelectedGameTile()
	{
		// Prefers the swapped tile unless its linked tile's parent holds a powerup. In that case
		// upgrades are swapped into the first unswapped GameTile, which is then returned. The
		// result can be null.
		Tile checkTile;
		Tile resultTile;
		Tile matchTile;

		// scan for default GameTile first
		resultTile = null;
		matchTile = null;
		for( int i = 0; i < matchCountTotal; ++i )
		{
			if( mMatchingTile[i].IsGameTile() == true &&
				mMatchingTile[i].isSwapped == false )
			{
				matchTile = mMatchingTile[i];
				break;
			}
		}

		// scan for a GameTile that IS swapped, and if it's
		// Parent has a 'Powerup' then we will consider
		// it an option pick for the powerup to use as source of creation
		for( int i = 0; i < matchCountTotal; ++i )
		{
			// Only the first swapped tile is examined. The break below runs whatever that tile's
			// outcome was.
			if( mMatchingTile[i].isSwapped == true )
			{
				checkTile = mMatchingTile[i].GetLinkedMatchableTile();
				if( checkTile != null ) {
					Tile parentTile = checkTile.GetParentTile();
					if( parentTile != null ) {
						if( parentTile.IsHoldingPowerup() == true ) {
							// one scenario to consider - is that this match is rainbow or any
							// kind says it was a match being resolved by a swapped bomb event
							// if that's the case - and we found an match tile NOT
							// swapped, then the matchAreward in the tile will set back to
							// what it should have been in the first place
							mMatchingTile[i].SwapMatchAwardUpgradesWithTile(matchTile);
						}
						else
						{
							resultTile = mMatchingTile[i];
						}
					}
				}
				break;
			}
		}

		// scan for a GameTile that WAS swapped as described quick above
		return( resultTile != null ? resultTile : matchTile );
	}
	/// <summary>
	/// Applies the current award to every tile, chooses one tile to respawn a powerup, plays sound,
	/// broadcasts the event, then always resets. Returns true only if awards were applied.
	/// </summary>
	public bool ApplyMatchAwardsAndReset( Tile.MotionType motion, Tile tileResetTo=null )
	{
		bool appliedMatchAwards = false;
		// Because matchCountTotal must also be positive, a forced award with no tiles applies
		// nothing.
		Game.MatchAward awardLevel = GetMatchResults();
		// do we apply award modifiers to the match tiles or not,  if we have
		// no tiles or we are told not ot then skip it
		if( awardLevel > Game.MatchAward.None && matchCountTotal > 0 &&
			GameControl.Board().IsBoardModeSet(Game.BoardMode.SkipMatchEvaluations) == false )
		{
			appliedMatchAwards = true;
			for( int i=0; i < matchCountTotal; ++i )
			{
				// Every tile receives the same award level and award type.
				mMatchingTile[i].SetMatchAward( awardLevel, matchTypeOfAward, motion );
			}

			// PowerUp spawn match tile selection
			// get the MatchAward stored off at the end of the match that matters most
			Game.MatchAward fetchAward = Game.MatchAward.None;
			// The highest upgrade is read only after every tile has received its award. The
			// comparison relies on the enum's numeric order.
			for( int i=0; i < matchCountTotal; ++i )
			{
				if( mMatchingTile[i].mMatchAwardUpgrade > fetchAward )
				{
					fetchAward = mMatchingTile[i].mMatchAwardUpgrade;
				}
			}
			// now get the Selected game tile
			Tile matchTile = GetMatchedSelectedGameTile();

			// @note - This should be the only place that power-ups are respawned
			// from now on
			if( matchTile != null ) {
				// Only Line, Cross and Rainbow upgrades set a respawn ID, and only when the
				// level's tile set defines that bomb. Otherwise mRespawnTileID is left untouched.
				TileSet.ID respawnTileID = TileSet.ID.INVALID;
				if( fetchAward == Game.MatchAward.Award_Line &&
					LevelData.Instance.GetTileSet().FindTileSetID(Tile.Type.ComboLineBomb,
					Tile.MatchType.UNCLASSIFIED,out respawnTileID) )
				{
					matchTile.mRespawnTileID = respawnTileID;
				}
				else
				if( fetchAward == Game.MatchAward.Award_Cross &&
					LevelData.Instance.GetTileSet().FindTileSetID(Tile.Type.ComboCrossBomb,
					Tile.MatchType.UNCLASSIFIED,out respawnTileID) )
				{
					matchTile.mRespawnTileID = respawnTileID;
				}
				else
				if( fetchAward == Game.MatchAward.Award_Rainbow &&
					LevelData.Instance.GetTileSet().FindTileSetID(Tile.Type.ComboRainbowBomb,
					Tile.MatchType.UNCLASSIFIED,out respawnTileID) )
				{
					matchTile.mRespawnTileID = respawnTileID;
				}

				// Sound and the player event are skipped when no tile could be selected.
				PlayMatchResultsSoundFX(awardLevel);

				// inform the world, our player performed a matchup
				if(IsPlayerMatchAward(awardLevel)) {
					GameEventSys.evtTile.Broadcast(LbEventID.PlayerAwardMatch,matchTile,awardLevel);
				}
			}
		}
		
		// regardless, we need to reset our accumulated state,  even if it produced no BOOM
		// in the game
		Reset( tileResetTo );
		
		// Reset has already run here whether or not awards were applied.
		return( appliedMatchAwards );
	}

	//================================
	//--------------------------------

	public void PlayMatchResultsSoundFX(Game.MatchAward award)
	{
		if (!IsPlayerMatchAward(award))
		{
			return;
		}

		// Streak rule: a gap over 1.2 s restarts at 1, a gap between 0.01 s and 1.2 s adds 1, and
		// a gap of 0.01 s or less leaves the count unchanged. Several matches resolved at the same
		// moment therefore count once.
		float deltaT = Time.time - _lastMatchTime;
		if( deltaT > 1.2f )
		{
			_recentMatchCount = 1;
		}
		else
		if( deltaT > 0.01f )
		{
			_recentMatchCount += 1;
		}
		_lastMatchTime = Time.time;

		switch(award)
		{
			case Game.MatchAward.Award_Line:
			case Game.MatchAward.Award_LineLine:
				AppConfig.Instance.AudioSystem.Play("LineBombExplode");
				break;		
			case Game.MatchAward.Award_Cross:
			case Game.MatchAward.Award_LineCross:
			case Game.MatchAward.Award_CrossCross:
				AppConfig.Instance.AudioSystem.Play("CrossBombExplode");
				if( award == Game.MatchAward.Award_LineCross || award == Game.MatchAward.Award_CrossCross )
				{
					AppConfig.Instance.AudioSystem.Play("DoubleBombSweet");
				}
				break;
			case Game.MatchAward.Award_Rainbow:
			case Game.MatchAward.Award_SuperRainbow:
			case Game.MatchAward.Award_LineRainbow:
			case Game.MatchAward.Award_CrossRainbow:
				AppConfig.Instance.AudioSystem.Play("SuperBombExplode");
				if( award == Game.MatchAward.Award_LineRainbow || award == Game.MatchAward.Award_CrossRainbow || award == Game.MatchAward.Award_SuperRainbow )
				{
					AppConfig.Instance.AudioSystem.Play("DoubleBombSweet");
				}
				break;

			default:
				{
					// The streak maps to a number of semitone steps. A streak of 2 gives 1 step, 3
					// gives 3, 4 gives 5, 5 gives 6, 6 gives 8, and 7 or more gives 9. A streak of
					// 1 or 0 stays at the base pitch.
					int increment = 0;
					switch(_recentMatchCount)
					{
						case 2: increment = 1; break;
						case 3: increment = 3; break;
						case 4: increment = 5; break;
						case 5: increment = 6; break;
						case 6: increment = 8; break;
						default: if (_recentMatchCount >= 7) increment = 9; break;
					}
	
					// Each step multiplies by the twelfth root of 2, one equal-tempered semitone.
					// For example, 3 steps give about 1.189 and 9 steps give about 1.682.
					float pitch = 1;
					for (int i = 0; i < increment; ++i)
						pitch *= 1.0594631f;
	
					AppConfig.Instance.AudioSystem.Play("Match", false, pitch);
				}
				break;
		}
	}

	// make sure we have the right type
	public static bool IsPlayerMatchAward(Game.MatchAward type)
	{
		// Player and enemy awards are identified purely by numeric range, so inserting or
		// reordering Game.MatchAward values changes which awards qualify.
		const int playerAwardMinId = 2;
		const int playerAwardMaxId = 27;
		return (LbUtil.INRANGE((int)type, playerAwardMinId, playerAwardMaxId));
	}
	
	// make sure we have the right type
	public static bool IsEnemyMatchAward(Game.MatchAward type)
	{
		// This enemy range sits directly above the player range, and the two must not overlap.
		const int enemyAwardMinId = 28;
		const int enemyAwardMaxId = 32;
		return (LbUtil.INRANGE((int)type, enemyAwardMinId, enemyAwardMaxId));
	}
}

/*
 * Owns one board of a level. It builds the grid of tiles from level data and derives from it a
 * walkable list, an optional path graph, waypoints and enemy spawner nodes. It then spawns, places
 * and targets heroes and enemies on that grid. Callers drive it in a fixed order: InitForLevel
 * first, then ResetZone, then status changes that OnUpdatePlay turns into OnStartPlay or
 * OnResumePlay, and DeinitForLevel to return pooled tiles. Rules and Properties bit flags switch
 * whole behaviours on or off, while game events arrive through NotifyEvent and are passed to
 * actors or turned into spawn points, kill counts and exit locks.
 */
#define LANSALIX_DEVELOPMENT
using UnityEngine;
using System;

//##############################################################################
//##############################################################################

/**
 * @class BoardZone
 * @desc Complete definition of a game board that can host an independent "level".
 */
public class BoardZone : MonoBehaviour, ILbEventListener
{
	#region Game Mechanics

	/// <summary>
	/// Bit flags combined with |; each member is a distinct power of two, so a zone may set any
	/// mix, for example UsesPathNodes | OneActorPerPathNode is 3.
	/// </summary>
	[System.Flags]
	public enum Rules
	{
		None							= 0,
		UsesPathNodes					= 1 << 0,	// use a path graph containing nodes to help define actor navigation
		OneActorPerPathNode				= 1 << 1,	// have actors assigned to path nodes occupy one node at a time
		UsesDefaultActorSpawning		= 1 << 2,	// periodically spawn enemies according to the default escalation plan
		UsesDropTilePayloadSpawning		= 1 << 3,	// periodically spawn new tile payloads as drop tiles land on gridtiles
	}

	/// <summary>
	/// Bit flags cleared by ResetZone; this class sets MonitorSurvivorHealth again each time it
	/// spawns a hero.
	/// </summary>
	[System.Flags]
	public enum Properties
	{
		None							= 0,
		MonitorSurvivorHealth			= 1 << 0,	// monitor actor hero alive, dead, or victory conditions

	}

	/// <summary>
	/// Indexes the boards of a level; PrimaryZone is 0, so COUNT equals the number of real zones,
	/// three here. RespawnHeros maps each pair of zones to the door prop that leads between them.
	/// </summary>
	public enum ZoneID
	{
		PrimaryZone						= 0,
		SubZone01,
		SubZone02,
// leave this at end
		COUNT,
	}

	//==========================================================================
	
	public enum Status
	{
		/// <summary>
		/// OnZoneTransitionShow spawns the game tiles of a zone in this status and moves it on to
		/// WaitingToResumePlay.
		/// </summary>
		WaitingToSpawn,
		/// <summary>
		/// OnUpdatePlay turns WaitingToStartPlay into OnStartPlay and WaitingToResumePlay into
		/// OnResumePlay, and both of those end in Playing.
		/// </summary>
		WaitingToStartPlay,
		WaitingToResumePlay,
		Playing,
		/// <summary>
		/// Set by OnEndPlay; IsAlive still checks survivors in this status as well as in Playing.
		/// </summary>
		WaitingToReset,

	}

	#endregion


	#region Variables

//------------------------------------------------------------------------------
// ~~~ Runtime ~~~

	[System.NonSerialized] public ZoneID					mZoneID;			// set for historical purposes
	/// <summary>
	/// Sized for the largest possible board; InitGridTilesForLevel narrows it with SetColumns and
	/// SetRows and fills it in row-major order, reusing any tile already present in a slot.
	/// </summary>
	[System.NonSerialized] public LbManagedArray<GridTile> 	maGridTiles = new LbManagedArray<GridTile>(LevelData.msMaxColumns, LevelData.msMaxRows);							// all existing tiles whether or not they are part of the game board
	/// <summary>
	/// Rebuilt by InitGridTilesForLevel with exactly as many slots as walkable tiles and set to
	/// null by DeinitGridTilesForLevel, so it is only valid between those calls.
	/// </summary>
	[System.NonSerialized] public LbManagedArray<GridTile> 	maWalkableGridTiles;								// all walkable tiles 
	/// <summary>
	/// Scratch list for the bounded SetPathToRandomNode overload; each call empties and refills it.
	/// </summary>
	[System.NonSerialized] public LbManagedArray<GridTile> 	maSearchResultGridTiles;							// tiles found by the last search 
	/// <summary>
	/// Emptied on each InitGridTilesForLevel; its capacity is the level's treasure limit.
	/// </summary>
	[System.NonSerialized] public LbManagedArray<GridTile> 	maTreasureGridTiles = new LbManagedArray<GridTile>(LevelData.msMaxTreasuresAllowed);					// list of all tiles on the board that have treasure for this level state
	
	protected Rules				mRules;				// what complicated things does this zone do
	protected Properties		mProperties;		// what is this zone 
	protected Status			mStatus;			// current status of zone

	protected BoardPanelWidget			mBoardPanelWidget;				// this is the ui overlay that will control scrolling and the display of the gridtiles for this zone
	/// <summary>
	/// Breadth-first search used by every FindPath call in this class, with room for one entry per
	/// cell of the largest board.
	/// </summary>
	protected LbSearchBreadthFirst<PathNode>	mPathSearch = new LbSearchBreadthFirst<PathNode>(LevelData.msMaxColumns * LevelData.msMaxRows);					// searchable pathnode graph

	/// <summary>
	/// Built from scratch by InitPathNodeGraph and dropped by DeinitPathNodeGraph; both run from
	/// the level init and deinit only when UsesPathNodes is set.
	/// </summary>
	protected LbGraph					mPathGraph;						// searchable pathnode graph
	/// <summary>
	/// Filled by InitSpawnNodeList; which of its nodes count as active is recomputed from the
	/// current spawn wave by SyncSpawnerNodes.
	/// </summary>
	protected PathNodeTracker<GridTile>	mEnemySpawnNodes = new PathNodeTracker<GridTile>();		// all enemy spawners for this zone
	protected WaypointNodeTracker		mWaypointNodes = new WaypointNodeTracker(); 			// all waypoints for this board
	/// <summary>
	/// Tracks spawn waves and action points; it answers CanSpawnEnemy and performs the enemy spawn
	/// from OnUpdatePlay.
	/// </summary>
	protected SpawnActionTracker		mSpawnTracker = new SpawnActionTracker();

	/// <summary>
	/// Both lists are assigned in InitForLevel from the zone manager, so every actor method here
	/// needs that call to have run first.
	/// </summary>
	protected ActorTracker				mHeroList;
	protected ActorTracker				mEnemyList;
#endregion


	#region Initialization Functions

	/**
	 * GameMechanicsType
	 * @desc The level-data setting for mechanics must match this value.  No exceptions.
	 */
	public virtual Game.Mechanics GameMechanicsType(){	return Game.Mechanics.Standard;	}


	//==========================================================================

	public void ClearRules(){							mRules = 0;								}
	public void SetRule( Rules rule ){					mRules |= rule;					}
	/// <summary>
	/// True when any bit of the argument is set, so IsRuleSet(UsesPathNodes | OneActorPerPathNode)
	/// is true even when only one of the two rules is on.
	/// </summary>
	public bool IsRuleSet( Rules rule ){				return (mRules & rule) != 0;				}
	public void ClearProperties(){						mProperties = 0;						}
	public void SetProperty( Properties property ){		mProperties |= property;			}
	/// <summary>
	/// Same any-bit test as IsRuleSet.
	/// </summary>
	public bool IsPropertySet( Properties property ){	return (mProperties & property) != 0;		}

	//==========================================================================

	public virtual void InitForLevel()
	{
		// Order matters: the grid must exist before the path graph and the spawner list, because
		// both walk maGridTiles. The spawn tracker is reset here without a zone and only receives
		// this zone later in ResetZone.
		mStatus = Status.WaitingToSpawn;
		mSpawnTracker.Reset( null );
		mEnemyList = GameControl.Zones().EnemyList;
		mHeroList = GameControl.Zones().HeroList;

		InitGridTilesForLevel();

		if( IsRuleSet( Rules.UsesPathNodes ) )			InitPathNodeGraph();  

		InitSpawnNodeList();
	}

	//==========================================================================

	public virtual void DeinitForLevel()
	{
		// Mirrors InitForLevel: grid tiles are returned, the path graph is released only if
		// UsesPathNodes built it, and spawner nodes are forgotten.
		DeinitGridTilesForLevel();

		if( IsRuleSet( Rules.UsesPathNodes ) )			DeinitPathNodeGraph(); 

		mEnemySpawnNodes.Clear();
	}

	//==========================================================================

	public virtual void ResetZone()
	{
		// clear all local properties
		ClearProperties();
		// Handing this zone to the tracker and awarding the first action point with true restarts
		// the spawn plan; SyncSpawnerNodes(true) then re-evaluates every spawner against the
		// tracker's current wave.
		mSpawnTracker.Reset(this);
		mSpawnTracker.AwardActionPoint(true);
		SyncSpawnerNodes(true); //--> activate all spawner nodes
		// Scroll goes to column 0, row 0; only the primary zone then moves it to the screen page
		// holding the hero start tile.
		mBoardPanelWidget.ResetScrollPos(0,0);

		if( mZoneID == ZoneID.PrimaryZone )
		{
			GridTile startNode = GetHeroStartPathNode();
			if( startNode != null )
			{
				// Integer division gives the page number, and each page advances by one less than
				// a screen, so neighbouring pages overlap by one cell. For example, with 8 columns
				// on screen and a start column of 10, col = (10 / 8) * 7 = 7.
				int col = (startNode.mGPos.mCol / LevelData.msMaxColumnsOnScreen) * (LevelData.msMaxColumnsOnScreen-1);
				int row = (startNode.mGPos.mRow / LevelData.msMaxRowsOnScreen) * (LevelData.msMaxRowsOnScreen-1);

				mBoardPanelWidget.ResetScrollPos( col, row );
			}
		}
	}


	//==========================================================================

	public virtual void InitGridTilesForLevel()
	{
		int gridColumns = 0;
		int gridRows = 0;

		MonoSingleton<LevelData>.Instance.GetBoardDimensions( mZoneID, ref gridColumns, ref gridRows );

		// The panel widget is created once and kept across levels; if creation fails, the method
		// returns before any tile is set up.
		if( mBoardPanelWidget == null )
		{
			mBoardPanelWidget = MonoSingleton<UIController>.Instance.InstantiateBoardPanelWidget( this, gridColumns, gridRows );
			if( mBoardPanelWidget == null )		return;
		}

		TileSet tileSet = MonoSingleton<LevelData>.Instance.GetTileSet();

		/* setup game board grid */
		maGridTiles.SetColumns( gridColumns );
		maGridTiles.SetRows( gridRows );
		int walkableGridTiles = 0;
		// First pass: allocate missing tiles, initialise every tile from the tile set for this
		// zone and count the walkable ones so the walkable list can be sized exactly.
		for( int row = 0; row < gridRows; ++row )
		{
			for( int col = 0; col < gridColumns; ++col )
			{
				GridTile gridTile = maGridTiles.GetItem(col, row);
			
				if( gridTile == null )
				{
					gridTile = GameControl.Zones().AllocGridTileAtGPos(mBoardPanelWidget.mUiGrid, col, row);
					if( gridTile != null )
					{
						gridTile.SetTileName( string.Format("gridloc_{0}_{1}", col, row) );
						gridTile.mGPos.Set( col, row );

						// Row-major slot: with 10 columns, the tile at column 3, row 2 goes into
						// slot 3 + 10 * 2 = 23.
						maGridTiles[ (col) + (gridColumns*row) ] = gridTile;
					}
				}

				if( gridTile != null )
				{
					// Runs for reused tiles as well as new ones, so each level re-reads every
					// tile's description for this zone.
					gridTile.OnSpawned();
					gridTile.InitFromGridTileDesc( tileSet, mZoneID );
					if( gridTile.IsWalkableGridTile() )
					{
						++walkableGridTiles;
					}
				}
			}
		}

		// separate list for walkable (gametile spawn-able tiles)
		maWalkableGridTiles = new LbManagedArray<GridTile>(walkableGridTiles);
		// Second pass walks in grid order, lowest row first and lowest column within a row, so
		// every later "first match" search of the walkable list, such as the hero fallback tile,
		// finds the earliest tile in that order.
		for( int row = 0; row < gridRows; ++row )
		{
			for( int col = 0; col < gridColumns; ++col )
			{
				GridTile gridTile = maGridTiles.GetItem(col, row);

				if( gridTile != null && gridTile.IsWalkableGridTile() )
				{
					maWalkableGridTiles.AddItem(gridTile);
				}
			}
		}

		// Only created when missing; DeinitGridTilesForLevel nulls it, so each level gets a list
		// sized to its own walkable count.
		if( maSearchResultGridTiles == null )
			maSearchResultGridTiles = new LbManagedArray<GridTile>(walkableGridTiles);

		maTreasureGridTiles.RemoveAllItems();
		
		// Layout and panel finalisation run only after every tile has been placed.
		mBoardPanelWidget.mUiGrid.Reposition();
		mBoardPanelWidget.FinalizePanel();
	}

	//==========================================================================

	public virtual void DeinitGridTilesForLevel()
	{
		// The panel is deinitialised but kept, so the next InitGridTilesForLevel reuses it.
		if( mBoardPanelWidget != null )		mBoardPanelWidget.Deinit();

		// return pooled frontend game tiles
		GridTile gridTile = maGridTiles.FirstItem();
		while( gridTile != null )
		{
			// Each tile goes back to the zone manager's pool; RemoveAllItems then empties the
			// slots, so the next level allocates fresh tiles instead of reusing released ones.
			GameControl.Zones().ReleasePooledGridTile(gridTile);
			gridTile = maGridTiles.NextItem();
		}
		maGridTiles.RemoveAllItems();

		if( maWalkableGridTiles != null )
		{
			maWalkableGridTiles.RemoveAllItems();
			maWalkableGridTiles = null;
		}

		if( maSearchResultGridTiles != null )
		{
			maSearchResultGridTiles.RemoveAllItems();
			maSearchResultGridTiles = null;
		}
	}

	//==========================================================================

	public void ChangeGridTilesToDefault()
	{
		TileSet tileSet = MonoSingleton<LevelData>.Instance.GetTileSet();

		GridTile gridTile = maGridTiles.FirstItem();
		while( gridTile != null )
		{

			// Restores each tile to the grid tile type recorded in its description.
			tileSet.ChangeTileToType( gridTile, gridTile.mDesc.mGridTileID, false );

			gridTile = maGridTiles.NextItem();
		}
	}

	//==========================================================================

	public void ShowVisibleGridTiles()
	{
		// The visible range is inclusive at both ends. Only playable, walkable or solid-edge tiles
		// are woken; every other tile is left as it is.
		for( int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); col++ )
		{
			for( int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast() ; row++ )
			{
				GridTile gridTile = maGridTiles.GetItem(col, row);

				if( gridTile != null )
				{
					if( gridTile.IsPlayableGridTile() || gridTile.IsWalkableGridTile() || gridTile.IsSolidEdgeGridTile() )
					{
						gridTile.Unhibernate(false);
					}
				}
			}
		}
	}


	//==========================================================================

	#region Path Node Graph and Spawn Nodes

	/**
	 * InitPathNodeGraph
	 * @desc InitPathNodeGraph constructs a node graph intended to be used to
	 * search for pathways thru the game board.
	 */
	public void InitPathNodeGraph()
	{
		//-- construct node graph
		mPathGraph = new LbGraph();

		// add all waypoint nodes
		GridTile gridTile = maGridTiles.FirstItem();
		// First pass adds only walkable tiles as nodes, so the edges added below never touch a
		// non-walkable tile.
		while( gridTile != null )
		{
			if( gridTile != null && gridTile.IsWalkableGridTile() )
			{
				mPathGraph.AddNode(gridTile);
			}

			gridTile = maGridTiles.NextItem();
		}

		// automatically establish which nodes are connected together, to help games make simpler game boards
		gridTile = maGridTiles.FirstItem();
		while( gridTile != null )
		{
			if( gridTile != null && gridTile.IsWalkableGridTile() )
			{
				int col = gridTile.mGPos.mCol;
				int row = gridTile.mGPos.mRow;
				// Only the right and down neighbours are linked; because edges are undirected,
				// left and up links come from the neighbour's own turn, so each pair is added
				// once.
				bool checkDiagonals = true;

				// right
				GridTile siblingGT = maGridTiles.GetItem(col+1, row);
				if( siblingGT != null && siblingGT.IsWalkableGridTile() )
				{
					mPathGraph.AddUndirectedEdge( gridTile, siblingGT );
					checkDiagonals = false;
				}

				// down
				siblingGT = maGridTiles.GetItem(col, row+1);
				if( siblingGT != null && siblingGT.IsWalkableGridTile() )
				{
					mPathGraph.AddUndirectedEdge( gridTile, siblingGT );
					checkDiagonals = false;
				}

				// Diagonals, down-right and down-left, are tried only when neither the right nor
				// the down neighbour is walkable; left or up neighbours do not count. For example,
				// a tile whose only walkable neighbours are to its left and down-right still gets
				// the diagonal edge.
				if( checkDiagonals == true )
				{
					// add diagonal connections only if no other linear nodes were found
					siblingGT = maGridTiles.GetItem(col+1, row+1);
					if( siblingGT != null && siblingGT.IsWalkableGridTile() )
					{
						mPathGraph.AddUndirectedEdge( gridTile, siblingGT );
					}

					siblingGT = maGridTiles.GetItem(col-1, row+1);
					if( siblingGT != null && siblingGT.IsWalkableGridTile() )
					{
						mPathGraph.AddUndirectedEdge( gridTile, siblingGT );
					}
				}
			}

			gridTile = maGridTiles.NextItem();
		}

		// Waypoints are wired into the path search only when the level defines at least one.
		if( InitGridTileWaypointList( ref mWaypointNodes ) )
		{
			mWaypointNodes.ConnectWaypoints( mPathSearch );
		}
	}


	//==========================================================================

	/**
	 * DeinitPathNodeGraph
	 */
	public void DeinitPathNodeGraph()
	{
		mPathGraph = null;
	}


	//==========================================================================

	/**
	 * InitSpawnNodeList
	 */
	public virtual void InitSpawnNodeList() 
	{ 
		// Only tiles marked as enemy spawners are tracked; hero spawners are found by scanning the
		// walkable list instead.
		InitGridTileSpawnerList( ref mEnemySpawnNodes, GridTile.StarterType.EnemySpawner ); 
	}


	//==========================================================================

	/**
	 * InitGridTileWaypointList
	 */
	public bool InitGridTileWaypointList( ref WaypointNodeTracker tracker )
	{		
		// Clearing first means a second call does not duplicate nodes.
		tracker.Clear();

		GridTile	gridTile = maGridTiles.FirstItem();
		while( gridTile != null )
		{
			GridTile.BehaviorType	behaviorType;

			// A tile becomes a waypoint only if it is walkable, level data has a behaviour type
			// for its position, and that type is a waypoint type. Its tracker index is its offset
			// from the first waypoint type, so the first waypoint type lands at 0 and the next at
			// 1.
			if( gridTile.IsWalkableGridTile()
			 && MonoSingleton<LevelData>.Instance.GetGridTileBehaviorType(mZoneID, gridTile.mGPos.mCol, gridTile.mGPos.mRow, out behaviorType)
			 && GridTile.IsTypeWaypoint(behaviorType) == true 
			  )
			{
				// index will be turned into a different theoretical value based upon the first element of the waypoint tier
				int index = behaviorType - GridTile.msWaypointFirst;

				// inject node into tracker
				tracker.AddNodeAtIndex( gridTile, index );
			}

			gridTile = maGridTiles.NextItem();
		}

		// True when at least one waypoint was found; InitPathNodeGraph connects waypoints only in
		// that case.
		return( tracker.Count > 0 );
	}


	//==========================================================================

	public bool InitGridTileSpawnerList( ref PathNodeTracker<GridTile> tracker, GridTile.StarterType spawnerType )
	{
		tracker.Clear();

		GridTile	gridTile = maGridTiles.FirstItem();
		while( gridTile != null )
		{
			// Matches on spawner type alone; walkability is not checked here.
			if( gridTile.IsSpawnerGridTile(spawnerType) )
			{
				tracker.TrackNode(gridTile);
			}

			gridTile = maGridTiles.NextItem();
		}

		return( tracker.Count > 0 );
	}


	//==========================================================================

	/**
	 * GetSpawnMarker
	 */
	protected GameTile GetSpawnMarker()
	{
		// Prefers a spawn-location prop already embedded in a walkable tile; otherwise it takes a
		// pooled prop and changes it to the tile set's spawn-location type. Returns null when
		// neither is available.
		GameTile result = null;

		// search for an embedded spawn location
		GridTile gridTile = maWalkableGridTiles.FirstItem();
		while( gridTile != null )
		{
			GameTile gameTile = gridTile.GetOwnedTileBySlot( GridTile.OwnedSlot.GameTile );
			if( gameTile != null )
			{
				if( gameTile.mTileType == Tile.Type.PropSpawnLocation )
				{
					result = gameTile;
					break;
				}
			}

			gridTile = maWalkableGridTiles.NextItem();
		}

		// if didn't find one, get one from the pools
		if( result == null )
		{
			TileSet.ID spawnMarkerID;
			if( MonoSingleton<LevelData>.Instance.GetTileSet().FindTileSetID( Tile.Type.PropSpawnLocation, Tile.MatchType.UNCLASSIFIED, out spawnMarkerID ) )
			{
				// The pooled prop is changed but not placed on any tile here.
				result = GameControl.Board().RetrievePooledPropTile();
				GameControl.Board().ChangeGameTile( result, spawnMarkerID );
			}
		}

		return result;
	}


	//==========================================================================

	/**
	 * ReleaseSpawnMarker
	 */
	protected void ReleaseSpawnMarker()
	{
		// search for an embedded spawn location
		GridTile gridTile = maWalkableGridTiles.FirstItem();
		// Despawns only the first embedded spawn-location prop in walkable order, then stops.
		while( gridTile != null )
		{
			GameTile gameTile = gridTile.GetOwnedTileBySlot( GridTile.OwnedSlot.GameTile );
			if( gameTile != null )
			{
				if( gameTile.mTileType == Tile.Type.PropSpawnLocation )
				{
					gameTile.DespawnTile();
					return;
				}
			}

			gridTile = maWalkableGridTiles.NextItem();
		}
	}


	#endregion


	//==========================================================================

	public BoardPanelWidget GetUIPanelWidget()	{ 	return mBoardPanelWidget;	}

	#endregion


	//==========================================================================

	public virtual void SpawnInitialHeros()
	{
		// if in maze, there are no heroes; force early exit
		if( MonoSingleton<LevelData>.Instance.UsingGameMechanics( Game.Mechanics.NoHero ) )			return;
		// Only the primary zone spawns initial heroes; other zones get theirs from RespawnHeros in
		// OnStartPlay.
		if( mZoneID != ZoneID.PrimaryZone )					return;

		if( maWalkableGridTiles.Length == 0 )
		{
			LbUtil.Error("{0} has no walkable tiles.  Unable to spawn a hero!", mZoneID.ToString() );
			return;
		}

		// must have a start location of some sort
		int index;
		// Every hero-spawner tile gets its own hero, so a level with two such tiles starts with
		// two heroes; the survivor-health property is set before each spawn.
		for( index = maWalkableGridTiles.FirstItemIndex(); index > -1; index = maWalkableGridTiles.NextItemIndex(index) )
		{
			GridTile gridTile = maWalkableGridTiles[index];

			// when using multiple heros, only start in hero-spawner locations
			if( gridTile.mDesc.mStartsWith == GridTile.StarterType.HeroSpawner )
			{
				SetProperty(Properties.MonitorSurvivorHealth);

				SpawnActor(Actor.Type.Hero, gridTile);
			}
		}
	}


	//==========================================================================

	public virtual void RespawnHeros()
	{
		// if in maze, there are no heroes; force early exit
		if( MonoSingleton<LevelData>.Instance.UsingGameMechanics( Game.Mechanics.NoHero ) )			return;

		if( maWalkableGridTiles.Length == 0 )
		{
			LbUtil.Error("{0} has no walkable tiles.  Unable to spawn a hero!", mZoneID.ToString() );
			return;
		}

		 // attempt door transport first
		if( GameControl.Zones().SelectedZonePrevious != null )
		{
			// The door depends on the zone being entered and the zone just left: entering the
			// primary zone from SubZone01 looks for the door to SubZone1, and from anywhere else
			// the door to SubZone2; the other two zones follow the same pattern.
			Tile.Type lookForDoorType = Tile.Type.UNTYPED;

			switch( mZoneID )
			{
			case ZoneID.PrimaryZone:	
				{	lookForDoorType = ( GameControl.Zones().SelectedZonePrevious.mZoneID == ZoneID.SubZone01 )	? Tile.Type.PropDoorToSubZone1 : Tile.Type.PropDoorToSubZone2;		}	
				break;

			case ZoneID.SubZone01: 		
				{	lookForDoorType = ( GameControl.Zones().SelectedZonePrevious.mZoneID == ZoneID.PrimaryZone )	? Tile.Type.PropDoorToPrimaryZone : Tile.Type.PropDoorToSubZone2;	}		
				break;

			case ZoneID.SubZone02:		
				{	lookForDoorType = ( GameControl.Zones().SelectedZonePrevious.mZoneID == ZoneID.SubZone01 )	? Tile.Type.PropDoorToSubZone1 : Tile.Type.PropDoorToPrimaryZone;	}	
				break;
			}

			// Stays UNTYPED only when mZoneID is none of the three zones.
			if( lookForDoorType != Tile.Type.UNTYPED )
			{
				int index;
				for( index = maWalkableGridTiles.FirstItemIndex(); index > -1; index = maWalkableGridTiles.NextItemIndex(index) )
				{
					GridTile gridTile = maWalkableGridTiles[index];

					// Doors are static props owned by a walkable tile; the hero spawns on the
					// door's parent tile and the method ends at the first match.
					GameTile propTile = gridTile.GetOwnedTileBySlot( GridTile.OwnedSlot.PropStatic );
					if( propTile != null )
					{
						// found a door
						if( propTile.mTileType == lookForDoorType )
						{
							SetProperty(Properties.MonitorSurvivorHealth);
							SpawnActor(Actor.Type.Hero, propTile.mParentGridTile);
							return;
						}
					}
				}
			}
		}

		// otherwise pick a proper spot of some sort
		int gridTileIndex;
		// Second choice: the first hero-spawner tile in grid order, and only one hero, unlike
		// SpawnInitialHeros.
		for( gridTileIndex = maWalkableGridTiles.FirstItemIndex(); gridTileIndex > -1; gridTileIndex = maWalkableGridTiles.NextItemIndex(gridTileIndex) )
		{
			GridTile gridTile = maWalkableGridTiles[gridTileIndex];

			// when using multiple heros, only start in hero-spawner locations
			if( gridTile.mDesc.mStartsWith == GridTile.StarterType.HeroSpawner )
			{
				SetProperty(Properties.MonitorSurvivorHealth);
				SpawnActor( Actor.Type.Hero, gridTile );
				return;
			}
		}

		// otherwise, use the very first walkable tile and abort search
		if( maWalkableGridTiles.FirstItem() != null )
		{
			// Last resort: the first walkable tile in grid order.
			SetProperty(Properties.MonitorSurvivorHealth);
			SpawnActor( Actor.Type.Hero, maWalkableGridTiles.FirstItem() );
			return;
		}
	}


	//==========================================================================

	public void SpawnInitialEnemies()
	{
		// Only tiles whose description starts with a specific enemy get one here; spawner tiles
		// are left to the spawn tracker.
		if( maWalkableGridTiles.Length == 0 )
		{
			LbUtil.Error("{0} has no walkable tiles.  Unable to spawn enemies!", mZoneID.ToString() );
			return;
		}

		int index;
		for( index = maWalkableGridTiles.FirstItemIndex(); index > -1; index = maWalkableGridTiles.NextItemIndex(index) )
		{
			GridTile gridTile = maWalkableGridTiles[index];

			// only spawn at locations that start with a specific enemy
			if( gridTile.mDesc.mStartsWith == GridTile.StarterType.SpecificEnemy )
			{
				SpawnActor( Actor.Type.Enemy, gridTile );
			}
		}
	}

	/// <summary>
	/// Returns 0 before the first InitGridTilesForLevel and after DeinitGridTilesForLevel, while
	/// the list is null.
	/// </summary>
	public int CountWalkableGridTiles()		{ 	return maWalkableGridTiles == null ? 0 : maWalkableGridTiles.Count;		}
	public virtual int CountPowerups()			{	return 0;				}

	//==========================================================================

	public void SyncGridTiles()
	{
		GridTile gridTile = maGridTiles.FirstItem();
		while( gridTile != null )
		{
			// Recomputes each tile's bounds; ActorStandingOnGridTile compares against these, so
			// this must run before any assignment sync.
			if( gridTile != null )
				gridTile.CalculateBounds();

			gridTile = maGridTiles.NextItem();
		}
	}

	//==========================================================================

	public void SyncEnemyGridAssignment()
	{
		// have all enemies find the game tiles their associated with
		Actor enemy = mEnemyList.FirstItem();
		while( enemy != null )
		{
			// Each enemy moves to the walkable tile under its centre, or loses its tile if there
			// is none.
			UpdateActorGridTileAssignment( enemy );
			enemy = mEnemyList.NextItem();
		}
	}

	//==========================================================================

	public virtual void SyncSpawnerNodes(bool reset = false)
	{
		// The wave comes from the spawn tracker; reset is true only from ResetZone.
		mEnemySpawnNodes.SyncActiveBySpawnWave( mSpawnTracker.GetCurrentWaveID(), reset );
	}

	//==========================================================================

	public GridTile PickNextActorSpawnNode( Actor.Type type )
	{
		// Only enemies have spawn nodes; for any other type this returns null.
		if( type == Actor.Type.Enemy )
		{
			if( mEnemySpawnNodes.CountActive > 0 )
			{
				return mEnemySpawnNodes.NextNode();
			}
		}

		return null;
	}

	public bool IsNextEnemySpawnNodeBlocked()
	{
		// With no active spawners this reports blocked, so OnUpdatePlay advances instead of
		// spawning. An active node counts as blocked when its walkable space is full or an actor
		// is assigned to it.
		if( mEnemySpawnNodes.CountActive > 0 )		
		{
			GridTile gridTile = mEnemySpawnNodes.CurrentNode();

			if( gridTile != null && gridTile.IsBlockedWalkableGridTile() ) 
				return true;

			if( gridTile != null && gridTile.assignedActor != null )
				return true;

			// all clear
			return false;
		}

		return true;
	}


	//==========================================================================

	public GridTile AdvanceNextEnemySpawnNode()
	{
		// Returns null when no spawner is active; OnUpdatePlay ignores the result and uses this
		// call only to step past a blocked node.
		if( mEnemySpawnNodes.CountActive > 0 )
		{
			return mEnemySpawnNodes.NextNode();
		}

		return null;
	}

	public virtual int CountTotalEnemySpawnNodes()	{	return (mEnemySpawnNodes == null) ? 0 : mEnemySpawnNodes.Count;			}
	public virtual int CountActiveEnemySpawnNodes()	{	return (mEnemySpawnNodes == null) ? 0 : mEnemySpawnNodes.CountActive;	}
	public virtual int CountVisibleEnemySpawnNodes(){	return (mEnemySpawnNodes == null) ? 0 : mEnemySpawnNodes.CountVisible;	}


	//==========================================================================

	public virtual int CountTotalDropTileSpawnNodes()
	{
		// The base zone reports no drop-tile spawners.
		return 0;
	}


	//==========================================================================

	public virtual int CountActiveDropTileSpawnNodes()
	{
		return 0;
	}


	//==========================================================================

	public virtual GridTile NextDropTileSpawnNode()
	{
		return null;
	}


	//==========================================================================

	public virtual bool DropTileReachedBottom()
	{
		return false;
	}


	//==========================================================================

	public virtual bool IsDropTileFloorAtGPos( GridPos gpos )
	{
		GridTile gridTile = null;

		// With payload spawning, a walkable tile one row below (row + 1) makes the position a
		// floor. Without that rule, or when that test fails, the position is a floor only if it is
		// the lowest playable tile of its column.
		if( IsRuleSet( Rules.UsesDropTilePayloadSpawning ) )
		{
			gridTile = MonoSingleton<GameControl>.Instance.mGameBoard.GetGridTileAtGPos( gpos.mCol, gpos.mRow+1 );
			if( gridTile != null && gridTile.IsWalkableGridTile() )
			{
				return true;
			}
		}

		gridTile = GameControl.Board().GetLowestPlayableGridTile( gpos.mCol );
		return( gridTile != null && gridTile.mGPos.Equals( gpos ) );
	}

	public virtual bool DropTileWillDespawnAtGPos(Tile tile, GridPos gpos)
	{
		// With payload spawning, the answer depends only on whether a payload could spawn one row
		// below; the lowest-playable test is not reached.
		if( IsRuleSet( Rules.UsesDropTilePayloadSpawning ) )
		{
			return( CanSpawnDropTilePayloadAtGPos( gpos.mCol, gpos.mRow+1 ) != null );
		}

		GridTile gridTile = GameControl.Board().GetLowestPlayableGridTile( gpos.mCol );
		return( gridTile != null && gridTile.mGPos.Equals( gpos ) );
	}

	//==========================================================================

	public virtual GridTile CanSpawnDropTilePayloadAtGPos(int col, int row)
	{
		// Reads the tile from the game board, not from this zone's grid, and returns it only when
		// it is walkable and not already blocked.
		GridTile gridTile = MonoSingleton<GameControl>.Instance.mGameBoard.GetGridTileAtGPos( col, row );

		if( gridTile != null && gridTile.IsWalkableGridTile() )
		{
			// optimization, bail on gridtiles that are already full
			if( gridTile.IsBlockedWalkableGridTile() == true )		return null;
			
			return( gridTile );
		}

		return null;
	} 


	//==========================================================================

	public virtual void SpawnDropTilePayloadAtGPos(int col, int row)	{}

	//##################################################################
	// Actor Path Nodes 
	//##################################################################

	public GridTile GetExitTilePathNode()
	{
		// The exit is found through the starter game tile in the snapshot: the first walkable tile
		// that starts with a specific prop whose type is a zone exit. Returns null when the level
		// has none.
		GridTile gridTile = maWalkableGridTiles.FirstItem();
		while( gridTile != null )
		{
			// must be a specific prop, to be valid
			if( gridTile.mDesc.mStartsWith == GridTile.StarterType.SpecificProp )
			{
				Tile.Type tileType = MonoSingleton<LevelData>.Instance.GetTileSet().GetTileType( gridTile.mDescSnapshot.mStarterGameTileID );
				if( Tile.IsTypeZoneExit(tileType) )
				{
					return gridTile;
				}
			}

			gridTile = maWalkableGridTiles.NextItem();
		}

		return null;
	}


	//==========================================================================

	public GridTile GetHeroStartPathNode()
	{
		// search for explicitly labeled node
		GridTile gridTile = maWalkableGridTiles.FirstItem();
		// First hero-spawner tile in walkable order, or null; ResetZone scrolls to it.
		while( gridTile != null )
		{
			if( gridTile.mDesc.mStartsWith == GridTile.StarterType.HeroSpawner )
			{
				return gridTile;
			}

			gridTile = maWalkableGridTiles.NextItem();
		}

		return null;
	}


	//==========================================================================

	public PathNode SetPathToRandomNode( Actor actor )
	{
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Count - 1. Only one destination is tried, and null is returned without retrying when no
		// path exists.
		if( maWalkableGridTiles.Count > 0 )
		{
			int randomIndex = UnityEngine.Random.Range( 0, maWalkableGridTiles.Count );
			GridTile destination = maWalkableGridTiles[ randomIndex ];

			if( mPathSearch.FindPath( actor.mCurrentGridPathNode, destination, ref actor.mPathFollowing ) )
			{
				actor.StartFollowingPath(destination);
				return destination;
			}
		}

		return null;
	}


	//==========================================================================

	public PathNode SetPathToRandomNode( Actor actor, int colMin, int rowMin, int colMax, int rowMax )
	{
		// Collects walkable tiles inside the column and row bounds into the shared scratch list,
		// then picks one at random; an empty result returns null.
		maSearchResultGridTiles.RemoveAllItems();

		GridTile gridTile = maWalkableGridTiles.FirstItem();
		while( gridTile != null )
		{
			if( gridTile.mGPos.InRange( colMin, colMax, rowMin, rowMax ) )
			{
				maSearchResultGridTiles.AddItem( gridTile );
			}

			gridTile = maWalkableGridTiles.NextItem();
		}

		if( maSearchResultGridTiles.Count > 0 )
		{
			int randomIndex = UnityEngine.Random.Range( 0, maSearchResultGridTiles.Count );
			GridTile destination = maSearchResultGridTiles[ randomIndex ];

			if( mPathSearch.FindPath( actor.mCurrentGridPathNode, destination, ref actor.mPathFollowing ) )
			{
				actor.StartFollowingPath(destination);
				return destination;
			}
		}

		return null;
	}


	//==========================================================================

	public PathNode FindPathToWaypoint( Actor actor )
	{
		PathNode destination = null;

		// First choice is the waypoint after the actor's current node in sequence. Otherwise every
		// waypoint is tried, and the nearest by straight-line distance that has a path is kept;
		// until one is found, each waypoint is tried whatever its distance. Returns null when
		// there are no waypoints.
		if( mWaypointNodes.Count > 0 )
		{
			// find next waypoint in list, in order / sequence
			destination = mWaypointNodes.NextAfter( actor.mCurrentGridPathNode );
			if( destination == null )
			{
				// else search for closest waypoint
				float dist = float.MaxValue;

				foreach( WaypointNode waypoint in mWaypointNodes )
				{
					float traveldist = Vector2.Distance( waypoint.mXform.position, actor.mCurrentGridPathNode.mXform.position );

					if( destination == null || traveldist < dist )
					{
						// attempt to establish valid route first
						if( mPathSearch.FindPath( actor.mCurrentGridPathNode, waypoint.mPathNode, ref actor.mPathFollowing ) )
						{
							destination = waypoint.mPathNode;
							dist = traveldist;
						}
					}
				}
			}
			else
			{
				// otherwise, use preferred route.  It will always be valid.
				mPathSearch.FindPath( actor.mCurrentGridPathNode, destination, ref actor.mPathFollowing );
			}
		}

		return destination;
	}


	//==========================================================================

	public bool SetActorPathToNode( Actor actor, PathNode destination )
	{
		// Returns false without starting movement when no path exists; otherwise it passes on the
		// result of StartFollowingPath.
		if( mPathSearch.FindPath( actor.mCurrentGridPathNode, destination, ref actor.mPathFollowing ) )
		{
			return actor.StartFollowingPath(destination);
		}

		return false;
	}


	//==========================================================================

	public bool SetActorPathToGameBoard( Actor actor )
	{
		// Always false in this class.
		return(false);
	}


	//==========================================================================

	public bool SetActorExitPath( Actor actor )
	{
		// The exit node is looked up by scanning the walkable list.
		if( mPathSearch.FindPath( actor.mCurrentGridPathNode, GetExitTilePathNode(), ref actor.mPathFollowing ) )
		{
			return actor.StartFollowingPath( GetExitTilePathNode() );
		}

		return false;
	}


	//==========================================================================

	public bool SetActorPatrolPath( Actor actor )
	{
		// FindPathToWaypoint already fills the actor's path; this only starts following it.
		PathNode destination = FindPathToWaypoint( actor );

		if( destination != null )
		{
			return actor.StartFollowingPath( destination );
		}

		return false;
	}

	//==========================================================================

	public void AwardActionPoint()
	{
		// no need to keep track of spawn points when no enemies
		if( mEnemySpawnNodes.CountActive > 0 )
		{
			// The argument is false here, whereas ResetZone awards the first point with true.
			mSpawnTracker.AwardActionPoint(false);
		}
	}


	//##################################################################
	// Actor Logic 
	// ##################################################################

	//==========================================================================

	public virtual void ChangeHealth( float amount ) {}

	public virtual bool IsAlive()
	{
		// Survivors are checked only while playing or waiting to reset, and only when
		// MonitorSurvivorHealth is set; in every other case the zone counts as alive. With
		// monitoring on, an empty hero list means dead.
		if( mStatus == BoardZone.Status.Playing || mStatus == BoardZone.Status.WaitingToReset )
		{
			if( IsPropertySet( Properties.MonitorSurvivorHealth ) )
			{
				Actor hero = mHeroList.FirstItem();
				return( hero != null );
			}
		}

		return true;
	}

	public bool IsPlaying() 
	{ 
		return( mStatus == Status.Playing ); 
	}


	//==========================================================================

	public virtual bool CanSpawnEnemy()
	{
		// Passes the spawn tracker the number of live enemies and the number killed so far;
		// NotifyEvent raises the kill count on ActorDeath.
		return mSpawnTracker.CanSpawnEnemy( mEnemyList.Count, mEnemyList.killedCount );
	}


	//==========================================================================

	public virtual Actor SpawnHero( ActorHero.HeroType heroType = ActorHero.HeroType.UNTYPED, PathNode specificLocation = null )
	{
		Actor hero = null;

		// set model
		HeroSet heroSet = MonoSingleton<LevelData>.Instance.GetHeroSet();
		HeroSet.ID heroID = HeroSet.ID.INVALID;
		// An UNTYPED request uses the hero that matches the local player's avatar; any other type
		// is looked up directly.
		if( heroType == ActorHero.HeroType.UNTYPED )
		{
			heroID = heroSet.FindHeroSetIDForAvatarType( MonoSingleton<AppConfig>.Instance.DataManager.LocalPlayerData.Avatar );
		}
		else
		{
			heroID = heroSet.FindHeroSetIDForHeroType( heroType );
		}

		if( heroID != HeroSet.ID.INVALID )
		{
			// don't set initial position until we can determine what type of hero
			PathNode	initPosNode = null;
			GridTile	initPosGridTile = null;
			if( specificLocation != null )
			{
				initPosNode = specificLocation;
				initPosGridTile = specificLocation as GridTile;
			}
			else
			{
				// PickNextActorSpawnNode returns nodes only for enemies, so without a specific
				// location the hero is positioned with a null node.
				initPosGridTile = PickNextActorSpawnNode(Actor.Type.Hero);
				initPosNode = initPosGridTile;
			}

			// Spawned at the origin, then moved onto its node and recorded with that node as its
			// spawn node before OnActorAdded registers it.
			hero = heroSet.SpawnInstance( heroID, Vector3.zero );
			if( hero != null )
			{
				hero.SetPosition( initPosNode );
				hero.pathNodeSpawned = initPosNode;

				OnActorAdded( hero );
			}
		}

		return hero;
	}


	//==========================================================================

	public virtual Actor SpawnActor( Actor.Type type, PathNode specificLocation = null )
	{
		Actor actor = null;

		PathNode	spawnNode = null;
		GridTile	spawnGridTile = null;

		// spawn at specific location
		if( specificLocation != null )
		{
			spawnNode = specificLocation;
			spawnGridTile = specificLocation as GridTile;
		}
		else
		{
			spawnGridTile = PickNextActorSpawnNode( type );
			spawnNode = spawnGridTile;
		}

		// no valid spawn node
		if( spawnNode == null )
		{
			return null;
		}

		// Heroes here always use the avatar's hero; SpawnHero is the path for a specific hero
		// type.
		if( type == Actor.Type.Hero )
		{
			// get hero model for random mixer
			HeroSet heroSet = MonoSingleton<LevelData>.Instance.GetHeroSet();
			HeroSet.ID heroID = heroSet.FindHeroSetIDForAvatarType( MonoSingleton<AppConfig>.Instance.DataManager.LocalPlayerData.Avatar );

			// actors always spawn at their spawn nodes
			actor = heroSet.SpawnInstance( heroID, Vector3.zero );
			if( actor != null )
			{
				actor.SetPosition( spawnNode );
				actor.pathNodeSpawned = spawnNode;
			}
		}
		else if( type == Actor.Type.Enemy )
		{
			// Enemy choice: a specific-enemy tile uses its recorded enemy; a spawner uses its
			// recorded enemy unless that is INVALID, in which case it picks a random one; any
			// other node gives a random enemy. Every branch replaces the Enemy01 default.
			EnemySet.ID enemyID = EnemySet.ID.Enemy01;

			// incoming gridtile knows precisely what to spawn
			if( spawnGridTile != null && spawnGridTile.mDescSnapshot.mStartsWith == GridTile.StarterType.SpecificEnemy )
			{
				enemyID = spawnGridTile.mDescSnapshot.mStarterEnemyID;
			}
			// incoming spawner can only spawn specific enemy or random enemies
			else if( spawnGridTile != null  && spawnGridTile.mDescSnapshot.mStartsWith == GridTile.StarterType.EnemySpawner )
			{
				if( spawnGridTile.mDescSnapshot.mStarterEnemyID != EnemySet.ID.INVALID )
				{
					enemyID = spawnGridTile.mDescSnapshot.mStarterEnemyID;
				}
				else
				{
					enemyID = GameControl.Zones().GetRandomEnemySetID();
				}
			}
			// else pure random enemies
			else
			{
				enemyID = GameControl.Zones().GetRandomEnemySetID();
			}

			EnemySet enemySet = MonoSingleton<LevelData>.Instance.GetEnemySet();
			actor = enemySet.SpawnInstance( enemyID, Vector3.zero );
			if( actor != null )
			{
				actor.SetPosition( spawnNode );
				actor.pathNodeSpawned = spawnNode;
			}
		}

		// if spawn was successful, add it to the tracker array and update the OnSpawned
		if( actor != null )
		{
			// Only successful spawns reach OnActorAdded, which sets list membership and the
			// internal ID.
			OnActorAdded( actor );
		}

		return actor;
	}

	//==========================================================================

	public void DespawnActor( Actor actor )
	{
		// The removal hook runs before the instance goes back to its set; any actor that is not a
		// hero is treated as an enemy.
		OnActorRemoved( actor );

		if( actor.type == Actor.Type.Hero )
			MonoSingleton<LevelData>.Instance.GetHeroSet().DespawnInstance( actor as ActorHero );
		else
			MonoSingleton<LevelData>.Instance.GetEnemySet().DespawnInstance( actor as ActorEnemy );
	}


	//==========================================================================

	public void DespawnAllActors()
	{
		// Returns every hero and enemy instance to its set directly, without calling
		// OnActorRemoved.
		MonoSingleton<LevelData>.Instance.GetHeroSet().DespawnAll();
		MonoSingleton<LevelData>.Instance.GetEnemySet().DespawnAll();
	}
	
	//==========================================================================

	public virtual Actor GetActor( Actor.Type type )
	{
		// Returns only the first actor of the matching list, or null for other types.
		if( type == Actor.Type.Hero )			return mHeroList.FirstItem();
		else if( type == Actor.Type.Enemy )		return mEnemyList.FirstItem();

		return null;
	}


	//==========================================================================

	public virtual bool SetActorTarget( Actor actor, Actor.Type typeToTarget )
	{
		// Actors without a current tile get no target. Closeness is Manhattan distance between
		// grid positions, and the strict less-than keeps the earlier actor on ties; for example,
		// positions (2,3) and (5,1) are 3 + 2 = 5 apart.
		GridTile gridTile = actor.pathGridNodeCurrent;

		if( gridTile != null )
		{
			// loop thru actors, find closest target of specified type
			int closest = int.MaxValue;
			Actor target = null;

			// Any type other than Hero searches the enemy list.
			ActorTracker actorList = (typeToTarget == Actor.Type.Hero) ? mHeroList : mEnemyList;

			Actor candidate = actorList.FirstItem();
			while( candidate != null )
			{
				GridTile targetTile = candidate.pathGridNodeCurrent;

				if( targetTile != null )
				{
					int gpdist = gridTile.mGPos.ManhattanDistance( targetTile.mGPos );

					// record first target, and the next target if is closer
					if( gpdist < closest )
					{
						closest = gpdist;
						target = candidate;
					}
				}

				candidate = actorList.NextItem();
			}

			if( target != null )
			{
				actor.SetTarget(target);
				return true;
			}
		}


		return false;
	}

	//==========================================================================

	public virtual bool SetActorTargetAndPath( Actor.Type typeToTarget, Actor actor )
	{
		GridTile gridTile = actor.pathGridNodeCurrent;

		if( gridTile != null )
		{
			// loop thru actors, find closest target of specified type
			int closest = int.MaxValue;
			Actor target = null;

			// Only heroes are considered, so any other type finds no target and returns false. A
			// closer hero is taken only if a path to it exists.
			if( typeToTarget == Actor.Type.Hero )
			{
				Actor candidate = mHeroList.FirstItem();
				while( candidate != null )
				{
					GridTile targetTile = candidate.pathGridNodeCurrent;

					if( targetTile != null )
					{
						int gpdist = gridTile.mGPos.ManhattanDistance( targetTile.mGPos );

						// record first target, and the next target if is closer
						if( gpdist < closest )
						{
							// attempt to find valid path first
							if( mPathSearch.FindPath( gridTile, targetTile, ref actor.mPathFollowing ) )
							{
								closest = gpdist;
								target = candidate;
							}
						}
					}

					candidate = mHeroList.NextItem();
				}
			}

			if( target != null )
			{
				actor.SetTarget( target );
				actor.StartFollowingPath( target.mCurrentGridPathNode );
				return true;
			}
		}

		return false;
	}

	//==========================================================================

	public virtual bool GetEnemiesOnGridTile( GridTile gridTile, ref ActorTracker enemySearchList )
	{
		// pre-clean list
		enemySearchList.RemoveAllItems();

		// Reports at most one enemy, the one assigned to the tile; the list is emptied first
		// either way.
		if( gridTile.assignedEnemy != null )
		{
			enemySearchList.AddItem( gridTile.assignedEnemy );
			return true;
		}

		return false;
	}

	//==========================================================================

	public virtual bool GetEnemiesBlockingGridTile( Actor actorMoving, GridTile gridTile, ref ActorTracker enemySearchList )
	{
		// pre-clean list
		enemySearchList.RemoveAllItems();

		// easy out if the same actor is already there
		if( gridTile.assignedEnemy != null && actorMoving != gridTile.assignedEnemy )
		{
			enemySearchList.AddItem( gridTile.assignedActor );
			return true;
		}

		// Otherwise collects enemies whose next path node is this tile. A moving hero is blocked
		// only by enemies one turn from acting; a moving enemy is blocked by enemies whose
		// internal ID is not higher than its own. For example, enemy 4 is blocked by enemy 2
		// heading to the same tile, but enemy 2 is not blocked by enemy 4.
		Actor	actor = mEnemyList.FirstItem();
		while( actor != null )
		{
			// ignore self in list check
			if( actorMoving != actor )
			{
				// first compare next path node
				if( actor.PeekAtNextGridTilePathNode() == gridTile )
				{
					// hero always wins if enemy is mid-turn
					if( actorMoving.type == Actor.Type.Hero )
					{
						if( actor.TurnsTillNextAction() == 1 )
						{
							enemySearchList.AddItem( actor );
						}
					}
					// enemies cascade in assigned list
					else if( actor.mInternalID <= actorMoving.mInternalID )
					{
						enemySearchList.AddItem( actor );
					}
				}
			}

			actor = mEnemyList.NextItem();
		}

		return( enemySearchList.Count > 0 );
	}


	//==========================================================================

	public virtual bool GetHerosOnGridTile( GridTile gridTile, ref ActorTracker searchList )
	{
		// pre-clean list
		searchList.RemoveAllItems();

		Actor	actor = mHeroList.FirstItem();
		while( actor != null )
		{
			// Bounds are refreshed before the centre-only test.
			actor.CalculateBounds();
			if( ActorStandingOnGridTile( actor, gridTile, true ) )
			{
				searchList.AddItem( actor );
			}

			actor = mHeroList.NextItem();
		}

		return( searchList.Count > 0 );
	}

	//==========================================================================

	public GridTile GetGridTileUnderActor( Actor actor )
	{
		// Uses the centre-only test and returns the first walkable tile in grid order that
		// contains the actor's centre.
		GridTile gridTile = maWalkableGridTiles.FirstItem();
		while( gridTile != null )
		{
			if( ActorStandingOnGridTile( actor, gridTile, true ) == true )
			{
				return gridTile;
			}

			gridTile = maWalkableGridTiles.NextItem();
		}

		return null;
	}


	//==========================================================================

	public bool ActorStandingOnGridTile( Actor actor, GridTile gridTile, bool CenterCheckOnly = false )
	{
		// test against the actors center point first - most common case
		if( LbUtil.INRANGE( actor.mBounds.center.x, gridTile.mBounds.min.x, gridTile.mBounds.max.x ) )
		{
			if( LbUtil.INRANGE( actor.mBounds.center.y, gridTile.mBounds.min.y, gridTile.mBounds.max.y ) )
			{
				return true;
			}
		}

		// the other cases
		if( !CenterCheckOnly )
		{
			// When more than the centre is allowed, the actor also stands on the tile if its
			// minimum corner or its maximum corner lies inside the tile's bounds; the other two
			// corners are not tested.
			if( LbUtil.INRANGE( actor.mBounds.min.x, gridTile.mBounds.min.x, gridTile.mBounds.max.x ) )
			{
				if( LbUtil.INRANGE( actor.mBounds.min.y, gridTile.mBounds.min.y, gridTile.mBounds.max.y ) )
				{
					return true;
				}
			}

			if( LbUtil.INRANGE( actor.mBounds.max.x, gridTile.mBounds.min.x, gridTile.mBounds.max.x ) )
			{
				if( LbUtil.INRANGE( actor.mBounds.max.y, gridTile.mBounds.min.y, gridTile.mBounds.max.y ) )
				{
					return true;
				}
			}
		}

		return false;
	}


	//==========================================================================

	public void UpdateActorGridTileAssignment( Actor actor )
	{
		// A null result clears the actor's tile.
		GridTile newAssignment = GetGridTileUnderActor( actor );
		AssignActorToGridTile( actor, newAssignment );
	}


	//==========================================================================

	public void AssignActorToPathNode( Actor actor, PathNode node )
	{
		AssignActorToGridTile( actor, node as GridTile );
	}


	//==========================================================================

	public void AssignActorToGridTile( Actor actor, GridTile gridTile )
	{
		// Null clears the assignment; assigning the tile the actor already holds does nothing.
		if( gridTile == null ) 
		{
			ClearActorGridTileAssignment( actor );
		}
		else if( actor.pathGridNodeCurrent != gridTile )
		{
			// Under one actor per node, an occupied tile silently refuses and the actor keeps its
			// old tile; otherwise the old tile is released before the new one records the actor.
			// Without the rule, tiles do not record their actor at all.
			if( IsRuleSet(Rules.OneActorPerPathNode) )
			{
				// ignore if another actor is already there
				if( gridTile.assignedActor != null )		return;

				ClearActorGridTileAssignment( actor );

				gridTile.assignedActor = actor;
				actor.pathGridNodeCurrent = gridTile;
			}
			else
			{
				actor.pathGridNodeCurrent = gridTile;
			}
		}
	}


	//==========================================================================

	public void ClearActorGridTileAssignment( Actor actor )
	{
		if( actor.pathGridNodeCurrent != null )
		{
			// The tile's back reference is cleared only if it still points at this actor.
			if( IsRuleSet(Rules.OneActorPerPathNode) && actor.pathGridNodeCurrent.assignedActor == actor )
			{
				actor.pathGridNodeCurrent.assignedActor = null;
			}

			actor.pathGridNodeCurrent = null;
		}
	}


	//==========================================================================

	public virtual void DropEnemyLoot( Actor enemy )
	{
		// Loot drops only for enemies that have a current tile.
		GridTile gridTile = enemy.pathGridNodeCurrent;
		if( gridTile != null )
		{
			DropLootAtGPos(gridTile.mGPos);
		}
	}


	//==========================================================================

	public virtual PropTile DropLootAtGPos( GridPos gpos, TileSet.ID desiredTileSetID = TileSet.ID.INVALID )
	{
		// INVALID means a random powerup. Returns null when the pool yields no prop, and then
		// nothing is placed.
		if( desiredTileSetID == TileSet.ID.INVALID )
		{
			desiredTileSetID = GameControl.Board().GetRandomPowerupTileSetID();
		}

		PropTile droploot = GameControl.Board().RetrievePooledPropTile();
		if( droploot != null )
		{
			GameControl.Board().ChangeGameTile( droploot, desiredTileSetID );
			GameControl.Board().PutGameTileOnGPos( droploot, gpos );
		}

		return droploot;
	}


	//==========================================================================

	public void FireProjectile( Actor shooter, TileSet.ID tileID, Game.MatchAward match )
	{
		if( shooter != null && shooter.mTargetActor != null )
		{
			// Needs both a shooter and its target; the projectile flies from one target point to
			// the other, with damage taken from the current match score and a fixed scale of 0.45.
			Vector3 source = shooter.GetTargetMePos();
			Vector3 dest = shooter.mTargetActor.GetTargetMePos();

			ProjectileTile projectile = GameControl.Board().FireProjectile( tileID, source, dest, shooter.mTargetActor );
			if( projectile != null )
			{
				projectile.mMatchAwardOnHit = match;
				projectile.mDamage = GameControl.Score().GetScoreForMatch();
				projectile.transform.localScale = 0.45f * Vector3.one;
			}
		}
	}

	//==========================================================================

	public virtual void OnNextWaveStarted( )
	{
		// pre-synchronize actors and gridtiles, so spawning begins as soon as the next board is displayed
		SyncSpawnerNodes(false);
		mEnemyList.ResetStatistics();
	}

	//==========================================================================

	public void SetWaitingToStartPlay()			{	mStatus = Status.WaitingToStartPlay;	}
	public void SetWaitingToResumePlay()		{	mStatus = Status.WaitingToResumePlay;	}
	public void SetWaitingToSpawn()				{	mStatus = Status.WaitingToSpawn;		}
	public bool IsWaitingToSpawn()				{	return( mStatus == Status.WaitingToSpawn );		}

	public virtual void OnStartPlay()
	{
		// Tile bounds are synced before enemies are reassigned, because assignment tests actor
		// bounds against tile bounds, and spawners follow. Heroes are spawned only under default
		// spawning: the primary zone spawns at hero spawners, while other zones use the door-based
		// respawn.
		mStatus = Status.Playing;
		SyncGridTiles();
		SyncEnemyGridAssignment();
		SyncSpawnerNodes(false);

		// if a level does not need/use default spawning, zone-handlers will spawn at their leisure
		if( IsRuleSet(Rules.UsesDefaultActorSpawning) )
		{
			// HINT: The hero-spawning will allocate a unique heroset instance and set it to spawn at the level start location; this would generate the intial "OnActorAdded" event
			if( mZoneID == ZoneID.PrimaryZone )		SpawnInitialHeros();
			else									RespawnHeros();
			
			// Records the hero count after the spawn.
			mHeroList.RecordInitialCount();
		}
	}

	public virtual void OnResumePlay()
	{
		// Same syncing as OnStartPlay, but under default spawning heroes always return through
		// RespawnHeros.
		mStatus = Status.Playing;
		SyncGridTiles();
		SyncEnemyGridAssignment();
		SyncSpawnerNodes(false);

		// if a level does not need/use default spawning, zone-handlers will spawn at their leisure
		if( IsRuleSet(Rules.UsesDefaultActorSpawning) )
		{
			RespawnHeros();
		}
	}

	public virtual BoardManager.UpdateStatus OnUpdatePlay()
	{
		// Nothing happens unless the game is playing. The status hooks run on the first update
		// after SetWaitingToStartPlay, SetWaitingToResumePlay, OnSelected(false) or
		// OnZoneTransitionShow.
		if( MonoSingleton<GameControl>.Instance.IsPlaying() )
		{
			// on-start hook
			if( mStatus == Status.WaitingToStartPlay )			OnStartPlay();
			else if( mStatus == Status.WaitingToResumePlay )	OnResumePlay();

			// check enemy checks first
			if( IsRuleSet(Rules.UsesDefaultActorSpawning) && CanSpawnEnemy() )
			{
				// detect blocked spawn nodes, but allow all others to spawn together
				if( IsNextEnemySpawnNodeBlocked() )
					AdvanceNextEnemySpawnNode();
				else
					mSpawnTracker.SpawnEnemy( this, mEnemyList.Count, mEnemyList.killedCount );
			}
		}
		
		// Reports settled tiles on every call, whatever happened.
		return( BoardManager.UpdateStatus.TilesSettled );
	}

	public virtual void OnEndPlay()
	{
		mStatus = Status.WaitingToReset;
	}

	//==========================================================================

	public virtual void OnActorAdded( Actor actor )
	{
		// The list's AddItem result becomes the actor's internal ID, which
		// GetEnemiesBlockingGridTile uses to order enemies.
		actor.mZoneID = mZoneID;

		if( actor.type == Actor.Type.Hero )
		{
			actor.mInternalID  = mHeroList.AddItem(actor);
		}
		else
		{
			actor.mInternalID  = mEnemyList.AddItem(actor);
		}

		actor.OnSpawnedComplete();
	}


	//==========================================================================

	public virtual void OnActorRemoved( Actor actor )
	{
	}

	//==========================================================================

	public void OnSelected( bool selected=true )
	{
		// stop processing thru renderer
		if( mBoardPanelWidget != null )
		{
			// Deselecting also marks the zone to resume play, so returning to it runs
			// OnResumePlay.
			if( selected == true )	mBoardPanelWidget.Activate();
			else					mBoardPanelWidget.Deactivate();
		}

		if( selected == false )
		{
			mStatus = Status.WaitingToResumePlay;
		}
	}

	//==========================================================================

	public void OnScrollZoneBegin( int ColumnGoal, int RowGoal )
	{
		// reactivate all gridnodes that are affected by the hibernate
		GridTile gridTile = maGridTiles.FirstItem();
		while( gridTile != null )
		{
			// Tiles inside the screen-sized window that starts at the goal column and row are
			// woken before the scroll; every tile's owned tiles and every actor are then told that
			// the scroll has begun.
			if( gridTile.mGPos.InRange( ColumnGoal, (ColumnGoal+LevelData.msMaxColumnsOnScreen), RowGoal, (RowGoal+LevelData.msMaxRowsOnScreen) ) )
			{
				gridTile.Unhibernate(false);
			}
			gridTile.SendToOwnedTiles( LbEventID.ZoneScrollBegin, null);
			gridTile = maGridTiles.NextItem();
		}

		Actor hero = mHeroList.FirstItem();
		while( hero != null )
		{
			MonoSingleton<LbEventSys>.Instance.SendTo( hero, LbEventID.ZoneScrollBegin );
			hero = mHeroList.NextItem();
		}

		Actor enemy = mEnemyList.FirstItem();
		while( enemy != null )
		{
			MonoSingleton<LbEventSys>.Instance.SendTo( enemy, LbEventID.ZoneScrollBegin );
			enemy = mEnemyList.NextItem();
		}
	}

	//==========================================================================

	public void OnScrollZoneEnd()
	{
		SyncGridTiles();

		GridTile gridTile = maGridTiles.FirstItem();
		while( gridTile != null )
		{
			gridTile.SendToOwnedTiles( LbEventID.ZoneScrollEnd, null);

			// After the scroll, tiles outside the panel are hibernated again.
			if( gridTile.IsVisibleInUIPanel() == false )
			{
				gridTile.Hibernate(false);
			}

			gridTile = maGridTiles.NextItem();
		}

		Actor hero = mHeroList.FirstItem();
		while( hero != null )
		{
			MonoSingleton<LbEventSys>.Instance.SendTo( hero, LbEventID.ZoneScrollEnd );
			hero = mHeroList.NextItem();
		}

		Actor enemy = mEnemyList.FirstItem();
		while( enemy != null )
		{
			MonoSingleton<LbEventSys>.Instance.SendTo( enemy, LbEventID.ZoneScrollEnd );
			enemy = mEnemyList.NextItem();
		}

		// now execute recalcs since all nodes are visible
		SyncSpawnerNodes(false);
	}

	/// <summary>
	/// Hibernates every tile in the visible range, with the bounds inclusive.
	/// </summary>
	public void OnZoneTransitionHide()
	{
		// hibernate all gridtiles in field of view
		for( int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); col++ )
		{
			for( int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast() ; row++ )
			{
				GridTile gridTile = maGridTiles.GetItem(col, row);

				if( gridTile != null )
				{
					gridTile.Hibernate(false);
				}
			}
		}
	}

	public void OnZoneTransitionShow()
	{
		// The first time a zone is shown, its game tiles are spawned and it moves to
		// WaitingToResumePlay, so the next update runs OnResumePlay.
		if( IsWaitingToSpawn() )
		{
			GameControl.Board().SpawnAllGameTiles();
			SetWaitingToResumePlay();
		}

		ShowVisibleGridTiles();
	}

	public virtual bool NotifyEvent( LbEventID eventID, LbEventData data = null )
	{
		// Inactive zones ignore all events. Returns true only when a drop-tile despawn is consumed
		// under payload spawning; every other event returns false, even after it is handled.
		if( !gameObject.activeInHierarchy )			return false;
		
		if( eventID == LbEventID.PlayerTookAction )
		{
			// Each player action earns a spawn point and is forwarded to every hero, then to every
			// enemy.
			mSpawnTracker.AwardActionPoint(false);

			Actor hero = mHeroList.FirstItem();
			while( hero != null )
			{
				hero.NotifyEvent(eventID, data);
				hero = mHeroList.NextItem();
			}

			Actor enemy = mEnemyList.FirstItem();
			while( enemy != null )
			{
				enemy.NotifyEvent(eventID, data);
				enemy = mEnemyList.NextItem();
			}
		}
		else if( eventID == LbEventID.PlayerAwardMatch )
		{
			EventTile matchEvent = data.AsType<EventTile>();

			// Only rainbow awards hurt enemies: each enemy that matches the match type of the
			// event's game tile loses the board's direct-match damage.
			if( matchEvent != null && matchEvent.mAward == Game.MatchAward.Award_Rainbow )
			{
				// find all enemies of the type that matches incoming rainbow
				Actor enemy = mEnemyList.FirstItem();
				while( enemy != null )
				{
					if( enemy.Matches( matchEvent.mGameTile.mTileMatchType ) )
					{
						enemy.ChangeHealth( -GameControl.Board().ActorDirectMatchDamage );
					}
					enemy = mEnemyList.NextItem();
				}
			}
		}
		else if( eventID == LbEventID.PlayerAwardPowerup )
		{
			EventPowerup powerupEvent = data.AsType<EventPowerup>();

			// unlock keyed prop tiles
			if( powerupEvent != null && powerupEvent.PowerupSender() != null && powerupEvent.PowerupSender().IsKeyPropTile() )
			{
				UnlockFromPowerup( powerupEvent );
			}
		}
		else if( eventID == LbEventID.ActorDeath )
		{
			EventActor actorEvent = data.AsType<EventActor>();

			if( actorEvent != null && actorEvent.mSender.type == Actor.Type.Enemy )
			{
				// Only enemy deaths raise the kill count that CanSpawnEnemy reads.
				++mEnemyList.killedCount;
			}
		}
		else if( eventID == LbEventID.ZoneLockExit )
		{
			// A positive first parameter locks the exit; zero or less unlocks it.
			if( data != null )			LockExit( data.miParam0 > 0 );
		}
		else if( eventID == LbEventID.DropTileDespawned )
		{
			if( IsRuleSet(Rules.UsesDropTilePayloadSpawning) )
			{
				// The position comes from the event system's shared buffer rather than from data,
				// and the payload goes one row below the despawned tile.
				SpawnDropTilePayloadAtGPos( LbEventSys.msDataBuffer.miParam0, LbEventSys.msDataBuffer.miParam1+1 );
				return true;
			}
		}

		return false;
	}


	//==========================================================================

	public virtual void Awake()
	{
	}


	//==========================================================================

	public virtual void Start()
	{
	}


	//==========================================================================

	public virtual void Update()
	{
	}

	#region Local Private Helpers

	protected void LockExit( bool bLock )
	{
		// Locking records the lock overlay in the exit tile's snapshot, so it appears whenever the
		// tile spawns, and spawns it now if the tile is awake and has no overlay.
		GridTile exitGT = GetExitTilePathNode();

		if( exitGT != null )
		{
			if( bLock )
			{
				TileSet tileSet = MonoSingleton<LevelData>.Instance.GetTileSet();

				TileSet.ID lockID = TileSet.ID.INVALID;
				if( tileSet.FindTileSetID( Tile.Type.PropLockExit, Tile.MatchType.UNCLASSIFIED, out lockID  ) )
				{
					exitGT.UpdateSnapshotWithTileID( GridTile.OwnedSlot.Overlay, lockID, Tile.Type.UNTYPED );
				}

				if( exitGT.IsNodeHibernated() == false )
				{
					GameTile lock_gtile = exitGT.GetOwnedTileBySlot( GridTile.OwnedSlot.Overlay );
					if( lock_gtile == null )		
					{
						exitGT.SpawnGameTileBySlot( GridTile.OwnedSlot.Overlay );
					}
				}
			}
			else
			{
				// Unlocking an awake tile gives its overlay a shuffle-out award; a hibernated tile
				// simply loses the overlay from its snapshot.
				if( exitGT.IsNodeHibernated() == false )
				{
					GameTile lock_gtile = exitGT.GetOwnedTileBySlot( GridTile.OwnedSlot.Overlay );
					if( lock_gtile != null )		lock_gtile.SetMatchAward( Game.MatchAward.Award_SysShuffleOut, Tile.MatchType.UNCLASSIFIED, Tile.MotionType.Unspecified );
				}
				else
				{
					exitGT.ClearSnapshotBySlot( GridTile.OwnedSlot.Overlay );
				}
			}
		}
	}

	protected void UnlockFromPowerup( EventPowerup puEvent )
	{
		// Scans walkable tiles for a snapshot overlay whose type matches the key type of the
		// powerup's sender; each matching tile is unlocked.
		if( puEvent.PowerupSender() == null )	return;

		TileSet tileSet = MonoSingleton<LevelData>.Instance.GetTileSet();

		GridTile gridTile = maWalkableGridTiles.FirstItem();
		while( gridTile != null )
		{
			TileSet.ID overlayID = tileSet.OverlayTileSetIDFromDesc( gridTile.mDescSnapshot );
			if( overlayID != TileSet.ID.INVALID )
			{
				Tile.Type overlayType = tileSet.GetTileType(overlayID);
				if( tileSet.MatchesLockKey( overlayType, puEvent.PowerupSender().mTileType ) )
				{
					// unlock the gridtile so it gets spawned when shown
					gridTile.OnGridTileUnlocked();
				}
			}

			gridTile = maWalkableGridTiles.NextItem();
		}
	}

	#endregion
}

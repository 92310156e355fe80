/*
 * Manages the board's zones for one level: it keeps a zone array indexed by zone ID, tracks which
 * zone is selected, and forwards most spawn, drop-tile, pathing and enemy-lookup queries to that
 * zone, returning 0, null or false when none is selected. InitForLevel and InitForPlay clear
 * actors, reset statistics, tools and zones, then select the primary zone. Start must run first,
 * because it fills the zone array, builds the grid-tile pool and registers the event listeners
 * that NotifyEvent routes to the selected zone, all zones, the tools or the enemy list. Scrolling
 * and door transitions run through screen fades and events, with OnZoneTransitionEnd switching the
 * selection to the zone stored when the fade began.
 */
#define LANSALIX_DEVELOPMENT

using System.Collections.Generic;
using UnityEngine;

// The BoardManagerZones has an array of ManagedZone as child components
[AddComponentMenu("GamePlay Systems/MatchZ/Manager/Zone Manager")]
public class BoardManagerZones : MonoBehaviour, ILbEventListener
{
	// PUBLIC DATA MEMBERS

	public BoardZone		zonePrefabDefault;
	public BoardZone		zonePrefabDropDefense;
	public BoardZone		zonePrefabDropHazards;
	public BoardZone		zonePrefabProjectiles;
	public BoardZone		zonePrefabDropTreasure;

	// NON-SERIALIZED
	public static uint msGridTilePoolSize = (uint) (LevelData.msMaxColumns * LevelData.msMaxRows);
	/// <summary>
	/// Filled by CalculateDefaultGridBounds from the first grid tile of the selected grid, with its
	/// size scaled by 1.5.
	/// </summary>
	[System.NonSerialized] public Bounds			mDefaultGridBounds = new Bounds();
	/// <summary>
	/// Shared scratch list. AreEnemiesOnGridTile and AreEnemiesBlockingGridTile pass it only to get
	/// a bool result, so each call overwrites its contents. Being static, it is shared by every
	/// instance of this class.
	/// </summary>
	public static ActorTracker				mActorsFound = new ActorTracker();


// PRIVATE OR PROTECTED DATA MEMBERS

	protected BoardZone[]				mZones = new BoardZone[(int)BoardZone.ZoneID.COUNT];
	protected BoardZone					mZoneSelected;
	protected BoardZone					mZoneSelectedPrevious;
	/// <summary>
	/// Last scroll direction. A scroll trigger crossed while the hero faces neither way along the
	/// trigger's axis reverses this direction. InitForPlay resets it to Forward.
	/// </summary>
	protected Actor.Facing				mPreviousScrollFacing;
	protected ActorTracker				mHeroList = new ActorTracker();
	protected ActorTracker				mEnemyList = new ActorTracker();
	protected LbManagedArray<HeroAbility> mToolTracker = new LbManagedArray<HeroAbility>(LevelData.msMaxPlayerTools, false);

	/// <summary>
	/// Aliases the selected zone's maGridTiles. It is null until SelectedZone is first assigned, so
	/// SendToAllGridTiles and CalculateDefaultGridBounds need a selected zone.
	/// </summary>
	[System.NonSerialized] public LbManagedArray<GridTile>	mGridSelected = null;
	/// <summary>
	/// Written in the fade callback of OnZoneTransitionBegin and read by OnZoneTransitionEnd.
	/// </summary>
	protected BoardZone.ZoneID			mTransitionID;
	protected GameTile					mTransitionGameTile;

	private ObjectPool<GridTile>		mPoolGridTiles;

	// NON-SERIALIZED
	protected LbRNGShuffleBag<EnemySet.ID>		mBagEnemySet = new LbRNGShuffleBag<EnemySet.ID>(100);		// max of 100 possible enemies in an enemy set
	protected LbFilteredRNGRange					mFilteredBagEnemySet = new LbFilteredRNGRange();


// PUBLIC INTERFACE

	// PROPERTIES

	public BoardZone SelectedZone
	{
		// The value must be non-null, because its grid and ID are read. The old zone is deselected
		// and recorded as previous before the new zone's grid is aliased, its ID is published to
		// LevelData and it receives OnSelected(true).
		set
		{
			if (mZoneSelected != null)
			{
				mZoneSelected.OnSelected(false);
				SelectedZonePrevious = mZoneSelected;
			}

			mZoneSelected		= value;
			mGridSelected		= mZoneSelected.maGridTiles;
			MonoSingleton<LevelData>.Instance.mZoneIDSelected	= mZoneSelected.mZoneID;

			mZoneSelected.OnSelected(true);
		}
		get { return mZoneSelected; }
	}

	public BoardZone SelectedZonePrevious
	{
		protected set { mZoneSelectedPrevious = value; }
		get { return mZoneSelectedPrevious; }
	}

	public LbManagedArray<GridTile> SelectedGrid
	{
		protected set { mGridSelected = value; }
		get { return mGridSelected; }
	}

	public ActorTracker HeroList
	{
		// The setter discards its value, so the tracker instance stays fixed for the object's
		// lifetime.
		protected set {}
		get { return mHeroList; }
	}

	public ActorTracker EnemyList
	{
		protected set {}
		get { return mEnemyList; }
	}

	public LbManagedArray<HeroAbility> ToolList
	{
		get { return mToolTracker; }
	}
	


	// INITIALIZE AND DEINITIALIZE


	// Call to initialize for a game, each time game is loaded or started.
	public void InitForGame()
	{
	}


	// Called each time a game is ended
	public void DeinitForGame()
	{

	}


	// Call each time a level is loaded
	public void InitForLevel()
	{
		// Actors are removed before statistics are reset, so the removals do not count toward the
		// new level. Zones are set up before hero abilities.
		RemoveAllActors();
		
		mHeroList.ResetStatistics();
		mEnemyList.ResetStatistics();

		InitBoardZonesForLevel();
		InitHeroAbilitiesForLevel();
		
		EnemySet enemyset = MonoSingleton<LevelData>.Instance.GetEnemySet();
		if (enemyset != null)
		{
			// With no enemy set, the bag is not refilled and keeps whatever it held before.
			enemyset.InitShuffleBagEnemyTypes( ref mBagEnemySet );
		}

		mFilteredBagEnemySet.SetCurrentRNGMethodology(mBagEnemySet);
	}

	// Call each time a level deinitializes
	public void DeinitForLevel()
	{
		// Tears down in the reverse order of InitForLevel: abilities first, then zones.
		RemoveAllActors();

		DeinitHeroAbilitiesForLevel();
		DeinitBoardZonesForLevel();
	}


	/// <summary>
	/// Empty in this class. Overriding it is the per-level zone setup hook; without it, mZones
	/// holds only what SetupZoneComponents found.
	/// </summary>
	public virtual void InitBoardZonesForLevel()
	{
	}


	public virtual void DeinitBoardZonesForLevel()
	{
	}


	public virtual void InitHeroAbilitiesForLevel()
	{
	}


	public virtual void DeinitHeroAbilitiesForLevel()
	{
	}


	/// <summary>
	/// Resets a level to its starting state: scroll origin, actors, statistics, tools and every
	/// existing zone. It requires the primary zone slot to be filled, because that zone is selected
	/// and dereferenced.
	/// </summary>
	public void InitForPlay()
	{
		LbCodeTimer.Begin("BoardManagerZones::InitForPlay");
		MonoSingleton<LevelData>.Instance.ScrollPosColumn = 0;
		MonoSingleton<LevelData>.Instance.ScrollPosRow	  = 0;
		
		RemoveAllActors();

		mHeroList.ResetStatistics();
		mEnemyList.ResetStatistics();

		{
			HeroAbility ability = mToolTracker.FirstItem();
			while (ability != null)
			{
				ability.ResetTool();
				ability = mToolTracker.NextItem();
			}
		}

		for (int zoneIndex = 0; zoneIndex < (int)BoardZone.ZoneID.COUNT; zoneIndex++)
		{
			BoardZone zone = GetZone((BoardZone.ZoneID)zoneIndex);
			if (zone != null)
			{
				zone.ResetZone();
				zone.SetWaitingToSpawn();
			}
		}

		mPreviousScrollFacing = Actor.Facing.Forward;
		// Clearing the field directly keeps the setter from deselecting a stale zone or recording
		// it as previous.
		mZoneSelected = null;
		SelectedZone = GetZone(BoardZone.ZoneID.PrimaryZone);
		SelectedZone.SetWaitingToStartPlay();

		// Must come after the selection, because it reads the newly aliased grid.
		CalculateDefaultGridBounds();
		LbCodeTimer.EndLogResult("BoardManagerZones::InitForPlay");
	}


	/// <summary>
	/// Unlike InitForPlay, this keeps the selected zone and its scroll position, and only clears
	/// actors before resuming.
	/// </summary>
	public void InitForRespawn()
	{
		RemoveAllActors();

		if(mZoneSelected != null)
		{
			mZoneSelected.SetWaitingToResumePlay();
		}
	}


	// Helper function to instantiate zone prefabs. It add them as children nodes to mainpanel and initializes them for a level.
	public BoardZone AddInitZoneForLevel( BoardZone.ZoneID zoneID, BoardZone zonePrefab )
	{
		if (zonePrefab == null)
			return null;

		// Assigning transform.parent keeps the world transform, so the local scale is copied back
		// from the prefab and the position is zeroed under the main panel.
		BoardZone zone = Object.Instantiate(zonePrefab) as BoardZone;
		if (zone != null)
		{
			zone.transform.parent		= MonoSingleton<UIController>.Instance.MainPanel.transform;
			zone.transform.localScale	= zonePrefab.transform.localScale;
			zone.transform.localPosition= Vector3.zero;

			zone.mZoneID				= zoneID;
			zone.InitForLevel();

			// Overwrites any zone already in this slot without deinitializing it.
			mZones[(int)zoneID]			= zone;
		}

		return zone;
	}


	public void DeinitRemoveZonesForLevel()
	{
		// Each filled slot is deinitialized, destroyed at once and cleared, so GetZone returns
		// null for it afterwards.
		for (int i = 0; i < (int)BoardZone.ZoneID.COUNT; i++)
		{
			if (mZones[i] != null)
			{
				mZones[i].DeinitForLevel();
				Object.DestroyImmediate(mZones[i]);
				mZones[i] = null;
			}
		}
	}


	/// <summary>
	/// Returns null when the level has no tool set or the set has no prefab for toolID. Otherwise
	/// the new instance is initialized and tracked so that InitForPlay and SendToZoneTools reach
	/// it.
	/// </summary>
	public HeroAbility AddInitPlayerToolForLevel(Game.ActorAbilityType toolID)
	{
		CollectionHeroAbilities toolset = MonoSingleton<LevelData>.Instance.GetPlayerToolSet();
		if (toolset == null)
			return null;

		HeroAbility toolPrefab = toolset.GetPrefab(toolID);
		if (toolPrefab == null)
			return null;

		HeroAbility ability		= Object.Instantiate(toolPrefab) as HeroAbility;
		if (ability != null)
		{
			ability.InitForLevel();
			mToolTracker.AddItem(ability);
		}

		return ability;
	}


	public void DeinitRemovePlayerToolsForLevel()
	{
		// Each tool is deinitialized, dropped from the tracker and has its game object destroyed.
		HeroAbility ability = mToolTracker.FirstItem();
		while (ability != null)
		{
			ability.DeinitForLevel();
			mToolTracker.RemoveItem(ability);
			Object.DestroyImmediate(ability.gameObject);
			ability = mToolTracker.NextItem();
		}
	}


	/// <summary>
	/// Returns null if SetupTilePools has not created the pool or the pool yields nothing. A
	/// retrieved tile gets OnSpawned before it is handed out.
	/// </summary>
	public GridTile RetrievePooledGridTile()
	{
		GridTile tile = null;
		if (mPoolGridTiles != null)
		{
			tile = mPoolGridTiles.Retrieve();
			if (tile != null)
			{
				tile.OnSpawned();
			}
		}
		return tile;
	}


	public void ReleasePooledGridTile( GridTile tile )
	{
		// Null and inactive tiles are ignored. An active tile is always despawned, but it goes
		// back to the pool only if a pool exists.
		if (tile != null && tile.gameObject.activeInHierarchy == true)
		{
			tile.OnDespawned();
			if (mPoolGridTiles != null)
			{
				mPoolGridTiles.Release(tile);
			}
		}
	}


	public void ReleaseAllPooledGridTiles()
	{
		if (mPoolGridTiles != null)
		{
			// Every entry goes through ReleasePooledGridTile, so the inactive check there applies
			// to each one.
			List<GridTile> listPool = mPoolGridTiles.ToList;
			foreach( GridTile tile in listPool )
			{
				ReleasePooledGridTile(tile);
			}
		}
	}
	
	
	/// <summary>
	/// Returns null when no board is given or the pool has no tile. A tile that is returned is
	/// reparented under the board grid, given the level tile set's atlas and, if asked, an NGUI
	/// widget collider.
	/// </summary>
	public GridTile AllocGridTileAtGPos(UIGrid UiGridBoard, int col, int row, bool addCollider = false)
	{
		TileSet tileset = MonoSingleton<LevelData>.Instance.GetTileSet();
		if(UiGridBoard != null)
		{
			GridTile tile = RetrievePooledGridTile();
			if(tile != null)
			{
				tile.transform.parent = UiGridBoard.transform;
				UISprite spriteTile = tile.GetSprite();
				if (spriteTile != null)
				{
					tileset.ApplySpriteAtlasInUseToSprite(spriteTile);
				}
				if (addCollider)
				{
					NGUITools.AddWidgetCollider(tile.gameObject);
				}
				return tile;
			}
		}
		
		return null;
	}


	// Recalculate the grid bounds, so that it's based on the scrolling position of the level
	// Call this only, during beginning of a level, and after changing the scroll position
	public void CalculateDefaultGridBounds()
	{
		// Only size is scaled; the center stays put. For example, a size of (2, 2, 0) becomes (3,
		// 3, 0).
		if (mGridSelected[0] != null)
		{
			mGridSelected[0].CalculateBounds();
			mDefaultGridBounds = mGridSelected[0].mBounds;
			mDefaultGridBounds.size = 1.5f * mDefaultGridBounds.size;
		}
	}


	// Returns the zone with the specified ID
	public BoardZone GetZone( BoardZone.ZoneID zoneID )
	{
		// IDs at or past COUNT return null instead of indexing out of range.
		if((int)zoneID < (int)BoardZone.ZoneID.COUNT)
			return mZones[(int)zoneID];

		return null;
	}


	public EnemySet.ID GetRandomEnemySetID()
	{
		// The LevelData flag chooses between the filtered sequence, whose integer result is cast
		// back to an ID, and the plain shuffle bag.
		if ( MonoSingleton<LevelData>.Instance.mbFilterEnemyRandomness )
		{
			return (EnemySet.ID)mFilteredBagEnemySet.Next();
		}
		return mBagEnemySet.NextItem();
	}


	public HeroAbility GetPlayerTool( Game.ActorAbilityType type )
	{   // linear search - OK since only 2 to 5 tools
		HeroAbility ability = mToolTracker.FirstItem();
		while (ability != null)
		{
			if(ability.GetToolType() == type)
				return ability;

			ability = mToolTracker.NextItem();
		}

		return null;
	}


	// Counts the number of hero that are not in the dead or escaped state
	public int HeroLifesigns()
	{
		// The result is at most 1. It reflects only whether the selected zone reports IsAlive, and
		// is 0 when no zone is selected.
		int count = 0;
		if (mZoneSelected != null)
		{
			count += (mZoneSelected.IsAlive()? 1 : 0 );
		}
		return count;
	}


	// Counts the number of heroes that died
	public int HeroDeaths()
	{
		// killedCount is incremented by the ActorDeath branch of NotifyEvent, and escapedCount by
		// OnHeroArrived when a hero reaches an exit tile.
		return mHeroList.Dead();
	}


	public bool AllHerosEscaped()
	{
		return mHeroList.AllEscaped();
	}
	
	
	/// <summary>
	/// This and the following count, drop-tile, loot and spawn methods forward to the selected zone
	/// and return 0, null or false when there is none.
	/// </summary>
	public int CountTotalEnemySpawnNodes()
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.CountTotalEnemySpawnNodes();
		}
		return 0;
	}


	public int CountActiveEnemySpawnNodes()
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.CountActiveEnemySpawnNodes();
		}
		return 0;
	}
	
	
	public int CountVisibleEnemySpawnNodes()
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.CountVisibleEnemySpawnNodes();
		}
		return 0;
	}


	public int CountTotalDropTileSpawnNodes()
	{
		if (mZoneSelected != null)
		{
			return mZoneSelected.CountTotalDropTileSpawnNodes();
		}
		return 0;
	}


	public int CountActiveDropTileSpawnNodes()
	{
		if (mZoneSelected != null)
		{
			return mZoneSelected.CountActiveDropTileSpawnNodes();
		}
		return 0;
	}


	public GridTile NextDropTileSpawnNode()
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.NextDropTileSpawnNode();
		}
		return null;
	}


	public bool DropTileReachedBottom()
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.DropTileReachedBottom();
		}
		return false;
	}


	public bool IsDropTileFloorAtGPos( GridPos gpos )
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.IsDropTileFloorAtGPos(gpos );
		}
		return false;
	}


	public bool DropTileWillDespawnAtGPos( Tile tile, GridPos gpos )
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.DropTileWillDespawnAtGPos( tile, gpos );
		}
		return false;
	}
	

	// Enemy has died, assess the possibility of droping treasure
	public void DropEnemyLoot(Actor enemy)
	{
		if(mZoneSelected != null)
		{
			mZoneSelected.DropEnemyLoot(enemy);
		}
	}


	public Actor SpawnActor(Actor.Type type, PathNode specificLocation = null)
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.SpawnActor(type, specificLocation);
		}

		return null;
	}


	public Actor SpawnHero(ActorHero.HeroType heroType = ActorHero.HeroType.UNTYPED, PathNode specificLocation = null)
	{
		if (mZoneSelected != null)
		{
			return mZoneSelected.SpawnHero(heroType, specificLocation);
		}

		return null;
	}
	

	/// <summary>
	/// actor must be non-null. Heroes and enemies leave their trackers; any actor is then despawned
	/// from the selected zone, not from the zone named by its mZoneID.
	/// </summary>
	public void RemoveActor(Actor actor)
	{
		if (actor.type == Actor.Type.Hero)
		{
			mHeroList.RemoveItem(actor);
		}
		else if (actor.type == Actor.Type.Enemy)
		{
			mEnemyList.RemoveItem(actor);
		}

		if(mZoneSelected != null)
		{
			mZoneSelected.DespawnActor(actor);
		}
	}
	

	/// <summary>
	/// After both trackers are walked, DespawnAllActors lets the selected zone clear any actors it
	/// still holds.
	/// </summary>
	public void RemoveAllActors()
	{
		Actor actor = mHeroList.FirstItem();

		while (actor != null)
		{
			RemoveActor(actor);
			actor = mHeroList.NextItem();
		}


		actor = mEnemyList.FirstItem();

		while (actor != null)
		{
			RemoveActor(actor);
			actor = mEnemyList.NextItem();
		}

		if(mZoneSelected != null)
		{
			mZoneSelected.DespawnAllActors();
		}
	}


	/// <summary>
	/// Looks up any zone by ID, not just the selected one.
	/// </summary>
	public Actor GetActorFrom(BoardZone.ZoneID zoneID, Actor.Type type)
	{
		BoardZone zone = GetZone (zoneID);
		if (zone != null)
		{
			return zone.GetActor(type);
		}
		return null;
	}

	public ActorHero GetPlayerHero()
	{
		// Null when the hero list is empty or its first entry is not an ActorHero.
		return mHeroList.FirstItem() as ActorHero;
	}


	/// <summary>
	/// Uses the selected zone, while the path setters below use the zone named by the actor's own
	/// mZoneID.
	/// </summary>
	public bool SetActorPathToDest(Actor actor, PathNode destination)
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.SetActorPathToNode(actor, destination);
		}

		return false;
	}
	

	public bool SetActorPathToGameBoard(Actor actor)
	{
		BoardZone zone = GetZone(actor.mZoneID);
		if( zone != null)
		{
			return zone.SetActorPathToGameBoard(actor);
		}
		return false;
	}
	
	
	public bool SetActorExitPath(Actor actor)
	{
		BoardZone zone = GetZone(actor.mZoneID);
		if( zone != null)
		{
			return zone.SetActorExitPath(actor);
		}
		return false;
	}
	

	public bool SetActorPatrolPath(Actor actor)
	{
		BoardZone zone = GetZone(actor.mZoneID);
		if( zone != null)
		{
			return zone.SetActorPatrolPath(actor);
		}
		return false;
	}


	public bool SetActorTargetAndPath( Actor.Type typeToTarget, Actor actor )
	{
		BoardZone zone = GetZone(actor.mZoneID);
		if( zone != null)
		{
			return zone.SetActorTargetAndPath(typeToTarget, actor );
		}
		return false;
	}


	// Returns an actor list of enemies that are on the specified node
	// Return false if matches have been found, return true is no enemies were found
	public bool GetEnemiesOnGridTile(GridTile gridTile, ref ActorTracker enemySearchList)
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.GetEnemiesOnGridTile(gridTile, ref enemySearchList);
		}
		return false;
	}


	// Returns true is enemies are on the specified grid node
	public bool AreEnemiesOnGridTile(GridTile gridTile)
	{
		// The bool comes straight from GetEnemiesOnGridTile, and the matches left in the shared
		// mActorsFound are overwritten by the next call.
		return GetEnemiesOnGridTile(gridTile, ref mActorsFound);
	}


	// Returns an actor list of enemies that are on the specified node
	// Return false if matches have been found, return true is no enemies were found
	public bool GetEnemiesBlockingGridTile(Actor actorMoving, GridTile gridTile, ref ActorTracker enemySearchList )
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.GetEnemiesBlockingGridTile(actorMoving, gridTile, ref enemySearchList);
		}
		return false;
	}


	// Returns true is enemies are on the specified grid node
	public bool AreEnemiesBlockingGridTile(Actor actorMoving, GridTile gridTile)
	{
		return GetEnemiesBlockingGridTile(actorMoving, gridTile, ref mActorsFound);
	}


	// Returns an actor list of enemies that are on the specified node
	// Return false if matches have been found, return true is no enemies were found
	public bool GetHerosOnGridTile(GridTile gridTile, ref ActorTracker searchList)
	{
		if(mZoneSelected != null)
		{
			return mZoneSelected.GetHerosOnGridTile(gridTile, ref searchList);
		}
		return false;
	}


// PRIVATE INTERFACE

	bool SendToSelectedZone(LbEventID eventID, LbEventData data)
	{
		bool rval = false;

		// Send to selected zone only. It then expands via hierarchy to the objects it contains
		if (mZoneSelected != null)
		{
			rval = mZoneSelected.NotifyEvent(eventID, data); 
		}

		return rval;
	}


	bool SendToZones(LbEventID eventID, LbEventData data)
	{
		bool rval = false;

		// Send to all zones
		for (int i = 0; i < (int)BoardZone.ZoneID.COUNT; i++)
		{
			BoardZone zone = GetZone((BoardZone.ZoneID)i);
			if (zone != null)
			{
				// |= does not short-circuit, so every zone is notified, and the result is true if
				// any zone returned true.
				rval |= zone.NotifyEvent(eventID, data);
			}
		}

		return rval;
	}


	void SendToZoneTools(LbEventID eventID, LbEventData data)
	{
		// Send to all active tools
		HeroAbility ability = mToolTracker.FirstItem();
		while (ability != null)
		{
			ability.NotifyEvent(eventID, data);
			ability = mToolTracker.NextItem();
		}
	}


	// GAME LOOP

	public BoardManager.UpdateStatus OnUpdatePlay()
	{
		// The status returned is TilesSettled whether or not a zone is selected.
		if (mZoneSelected != null)
		{
			mZoneSelected.OnUpdatePlay();
		}

		return BoardManager.UpdateStatus.TilesSettled;
	}
	
	
	public void OnPausePlay()
	{
		// Paired with the CtrlContinuePlay branch of NotifyEvent, which sends EnemyHoldEnd to the
		// same list.
		Actor enemy = mEnemyList.FirstItem();
		while (enemy != null)
		{
			MonoSingleton<LbEventSys>.Instance.SendTo(enemy, LbEventID.EnemyHoldBegin);
			enemy = mEnemyList.NextItem();
		}
	}


	#region Zone Scrolling / Zone Transition
	
	public void OnZoneScrollTriggered(Actor hero, GameTile triggerTile)
	{
		// A level that fits on screen in both dimensions never scrolls.
		if (MonoSingleton<LevelData>.Instance.Columns() <= LevelData.msMaxColumnsOnScreen &&
			MonoSingleton<LevelData>.Instance.Rows() <= LevelData.msMaxRowsOnScreen)
		{
			return;
		}
		
		int zonePositionColumn = MonoSingleton<LevelData>.Instance.ScrollPosColumn;
		int zonePositionRow = MonoSingleton<LevelData>.Instance.ScrollPosRow;
		
		// Facing left puts the trigger in the rightmost visible column; facing right puts it in
		// the leftmost. With 8 columns on screen and a trigger in column 20, facing left gives 20
		// - 8 + 1 = 13 (columns 13 to 20 visible), and facing right gives 20. The clamp caps a
		// 30-column level at 22.
		if (triggerTile.mTileType == Tile.Type.PropScrollLeftRight)
		{
			if (hero.facing == Actor.Facing.Left)
			{
				zonePositionColumn = triggerTile.mGPos.mCol - LevelData.msMaxColumnsOnScreen + 1;
				mPreviousScrollFacing = Actor.Facing.Left;
			}
			else if (hero.facing == Actor.Facing.Right)
			{
				zonePositionColumn = triggerTile.mGPos.mCol;
				mPreviousScrollFacing = Actor.Facing.Right;
			}
			else if (mPreviousScrollFacing == Actor.Facing.Left)
			{
				zonePositionColumn = triggerTile.mGPos.mCol;
				mPreviousScrollFacing = Actor.Facing.Right;
			}
			else if (mPreviousScrollFacing == Actor.Facing.Right)
			{
				zonePositionColumn = triggerTile.mGPos.mCol - LevelData.msMaxColumnsOnScreen + 1;
				mPreviousScrollFacing = Actor.Facing.Left;
			}

			zonePositionColumn = Mathf.Clamp(
					zonePositionColumn, 
					0,
					MonoSingleton<LevelData>.Instance.Columns() - LevelData.msMaxColumnsOnScreen );
		}
		else if (triggerTile.mTileType == Tile.Type.PropScrollUpDown)
		{
			// Same scheme on rows: Up puts the trigger at the last visible row, Down at the first,
			// and the clamp keeps the row in the range 0 to Rows minus the rows on screen.
			if (hero.facing == Actor.Facing.Up)
			{
				zonePositionRow = triggerTile.mGPos.mRow - LevelData.msMaxRowsOnScreen + 1;
				mPreviousScrollFacing = Actor.Facing.Up;
			}
			else if (hero.facing == Actor.Facing.Down)
			{
				zonePositionRow = triggerTile.mGPos.mRow;
				mPreviousScrollFacing = Actor.Facing.Down;
			}
			else if (mPreviousScrollFacing == Actor.Facing.Up)
			{
				zonePositionRow = triggerTile.mGPos.mRow;
				mPreviousScrollFacing = Actor.Facing.Down;
			}
			else if (mPreviousScrollFacing == Actor.Facing.Down)
			{
				zonePositionRow = triggerTile.mGPos.mRow - LevelData.msMaxRowsOnScreen + 1;
				mPreviousScrollFacing = Actor.Facing.Up;
			}

			zonePositionRow = Mathf.Clamp(
					zonePositionRow, 
					0,
					MonoSingleton<LevelData>.Instance.Rows() - LevelData.msMaxRowsOnScreen );
		}
		
		// LevelData has the last say on whether the computed origin may be scrolled to.
		if (MonoSingleton<LevelData>.Instance.ScrollingGoalIsValid(zonePositionColumn, zonePositionRow))
		{
			OnZoneScrollBegin(zonePositionColumn, zonePositionRow);
		}
	}

	/// <summary>
	/// Requires a selected zone. The broadcast goes out before the zone starts its own scroll.
	/// </summary>
	public void OnZoneScrollBegin(int columnDesired, int rowDesired)
	{
		MonoSingleton<LbEventSys>.Instance.Broadcast( LbEventID.ZoneScrollBegin, columnDesired, rowDesired );
		mZoneSelected.OnScrollZoneBegin(columnDesired, rowDesired);
	}
	
	public void OnZoneScrollEnd()
	{
		mZoneSelected.OnScrollZoneEnd();
	}
	
	/// <summary>
	/// The door type is read only after the fade to black finishes, inside the callback. A tile
	/// type that matches no door case leaves the current zone ID and takes the same-zone path.
	/// </summary>
	public void OnZoneTransitionBegin(GameTile tileTransition)
	{
		GameControl.Board().SetBoardMode(Game.BoardMode.ZoneTransition);

		MonoSingleton<UIController>.Instance.StartCoroutine(
			MonoSingleton<UIController>.Instance.FadeBlack(
				false,
				0.4f,
				delegate
				{
					BoardZone.ZoneID zoneid = mZoneSelected.mZoneID;
					switch (tileTransition.mTileType)
					{
					case Tile.Type.PropDoorToPrimaryZone:
						zoneid = BoardZone.ZoneID.PrimaryZone;
						break;
					case Tile.Type.PropDoorToSubZone1:
						zoneid = BoardZone.ZoneID.SubZone01;
						break;
					case Tile.Type.PropDoorToSubZone2:
						zoneid = BoardZone.ZoneID.SubZone02;
						break;
					}
					
					if (zoneid == mZoneSelected.mZoneID)
					{
						// Same zone: no transition follows, so fade back in and resume play
						GameControl.Board().ClearBoardMode(Game.BoardMode.ZoneTransition);
						MonoSingleton<UIController>.Instance.StartCoroutine(MonoSingleton<UIController>.Instance.FadeBlack(true, 0.4f, null));
						return;
					}

					// Stored for OnZoneTransitionEnd, which switches the selection to this zone.
					mTransitionID = zoneid;
					mTransitionGameTile = tileTransition;
					
					MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.ZoneTransition);			
				}));
	}


	public GameTile GetTransitionTile()
	{
		return mTransitionGameTile;
	}

	/// <summary>
	/// Actors are removed and game tiles released while the old zone is still selected, so its
	/// DespawnAllActors runs before the setter switches to the target. The target zone must exist,
	/// because it is dereferenced right after selection.
	/// </summary>
	public void OnZoneTransitionEnd()
	{
		GameControl.Board().ClearBoardMode(Game.BoardMode.ZoneTransition);

		MonoSingleton<UIController>.Instance.StartCoroutine(
			MonoSingleton<UIController>.Instance.FadeBlack( 
				true,
				0.4f,
				null));
		
		SelectedZone.OnZoneTransitionHide();
		
		RemoveAllActors();
		
		GameControl.Board().ReleaseAllPooledGameTiles();
		
		SelectedZone = GetZone(mTransitionID);
		SelectedZone.OnZoneTransitionShow();
		
		if(mTransitionID == BoardZone.ZoneID.PrimaryZone)
		{
			MonoSingleton<AppConfig>.Instance.AudioSystem.Play("Footsteps");
		}
		else
		{
			MonoSingleton<AppConfig>.Instance.AudioSystem.Play("EnterNewArea");
		}
		MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.ZoneTransitionCompleted);
	}

	#endregion
	
	#region Event Notifications

	public void OnHeroArrived(Actor hero, GridTile gridTile)
	{
		// Check trigger for source zone. Pass in arrived hero
		if (hero == null || gridTile == null)
		{
			return;
		}

		// Only the static prop slot is checked. A transition tile wins over an exit tile, and an
		// exit tile wins over a scroll tile.
		GameTile propTile = gridTile.GetOwnedTileBySlot( GridTile.OwnedSlot.PropStatic );
		if (propTile != null)
		{
			if (propTile.IsZoneTransitionTile())
			{
				OnZoneTransitionBegin(propTile);
				return;
			}
			else if (propTile.IsZoneExitTile())
			{
				// The escape is counted before RemoveActor takes the hero out of the list.
				mHeroList.escapedCount++;
				RemoveActor(hero);
				return;
			}
			else if (propTile.IsZoneTransitionScroll())
			{
				OnZoneScrollTriggered(hero, propTile);
				return;
			}
		}
	}

	public virtual bool NotifyEvent(LbEventID eventID, LbEventData data)
	{
		bool rval = false;

		// rval changes only in the ActorDeath and PlayerAwardMatch/Collection branches, and false
		// is returned for every other event.
		if (eventID == LbEventID.CtrlGotoInitPlay)
		{
			InitForPlay();
		}
		
		else if (eventID == LbEventID.CtrlRestartPlay)
		{
			InitForPlay();
		}
		
		else if (eventID == LbEventID.CtrlContinuePlay)
		{

			Actor enemy = mEnemyList.FirstItem();
			while (enemy != null)
			{
				MonoSingleton<LbEventSys>.Instance.SendTo(enemy, LbEventID.EnemyHoldEnd);
				enemy = mEnemyList.NextItem();
			}
		}

		else if (eventID == LbEventID.ActorArrived)
		{
			EventActor d = data.AsType<EventActor>();
			if (d != null && d.mSender != null && d.mSender.type == Actor.Type.Hero)
			{
				// Only heroes' arrivals are acted on, using the grid node their path currently
				// occupies.
				OnHeroArrived(d.mSender, d.mSender.pathGridNodeCurrent ) ;
			}
		}
		
		else if (eventID == LbEventID.ZoneScrollEnd)
		{
			OnZoneScrollEnd();
		}
		
		else if (eventID == LbEventID.ZoneLockExit)
		{
			// Send to current zone only. It then expands via hierarchy to the objects it contains
			SendToSelectedZone(eventID, data);
		}
			
		else if (eventID == LbEventID.ActorDeath)
		{
			EventActor d = data.AsType<EventActor>();
			if (d != null)
			{
				// A death goes to the dead actor's own zone, which need not be the selected one.
				// d.mSender must be non-null here.
				BoardZone zone = GetZone(d.mSender.mZoneID);
				if (zone != null)
				{
					rval = zone.NotifyEvent(eventID, data);
				}
				
				if (d.mSender.type == Actor.Type.Hero)
				{
					// Add to dead list
					mHeroList.killedCount++;
				}
			}
		}

		else if (eventID == LbEventID.EnemyHoldBegin || eventID == LbEventID.EnemyHoldEnd)
		{
			Actor enemy = mEnemyList.FirstItem();
			while (enemy != null)
			{
				enemy.NotifyEvent(eventID, data);
				enemy = mEnemyList.NextItem();
			}
		}
		
		else if (eventID == LbEventID.ActorKillEnemiesInZone)
		{
			Actor enemy = mEnemyList.FirstItem();
			while (enemy != null)
			{
				enemy.Kill();

				enemy = mEnemyList.NextItem();
			}
		}
	
		else if (eventID == LbEventID.TileSelected)
		{
			SendToZoneTools(eventID, data);
		}

		else if (eventID == LbEventID.PlayerAwardMatch || eventID == LbEventID.PlayerAwardCollection)
		{
			// Send to current zone only. It then expands via hierarchy to the objects it contains
			if (mZoneSelected != null)
			{
				rval = MonoSingleton<LbEventSys>.Instance.SendTo(mZoneSelected, eventID, data); 
			}

			// Send to all active tools
			SendToZoneTools(eventID, data);
		}
		
		else if (eventID == LbEventID.PlayerToolFinished)
		{
			SendToZoneTools(eventID, data);
		}

		else if (eventID == LbEventID.PlayerAwardPowerup)
		{
			// Send to current zone only. It then expands via hierarchy to the objects it contains
			SendToSelectedZone(eventID, data); 
		}

		else if (eventID == LbEventID.PlayerTookAction)
		{
			// Send to all zones
			if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.TurnBased)
			{
				SendToZones(eventID, data);
			}

			// Send to all active tools
			SendToZoneTools(eventID, data);
		}

		return rval;
	}



	// Foreach grid tile, send an event and a notification to given event payload to tiles
	// within grid nodes
	public bool SendToAllGridTiles(LbEventID eventID, LbEventData data = null)
	{
		// Hibernated nodes are skipped. The result is true whatever happens.
		GridTile gridTile = mGridSelected.FirstItem();
		while (gridTile != null)
		{
			if(!gridTile.IsNodeHibernated() )
			{
				gridTile.SendToOwnedTiles(eventID, data);
			}
			gridTile = mGridSelected.NextItem();
		}
		
		return true;
	}


	public bool SendToAllActors(LbEventID eventID, LbEventData data = null)
	{
		// Heroes are sent the event before enemies. The result is true whatever happens.
		Actor actor = mHeroList.FirstItem();
		while(actor != null)
		{
			MonoSingleton<LbEventSys>.Instance.SendTo(actor, eventID, data);
			actor = mHeroList.NextItem();
		}
		Actor enemy = mEnemyList.FirstItem();
		while (enemy != null)
		{
			MonoSingleton<LbEventSys>.Instance.SendTo(enemy, eventID, data);
			enemy = mEnemyList.NextItem();
		}

		return true;
	}

	#endregion


	// MonoBehavior API

	public virtual void Start()
	{
		// The zones and the tile pool are set up before the listeners are added, so events
		// arriving later find them ready. Each registration below is mirrored in OnDestroy; adding
		// an event needs an entry in both places and a branch in NotifyEvent.
		SetupZoneComponents();
		SetupTilePools();

		// Executive board events
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlGotoInitPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlRestartPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlContinuePlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ActorArrived);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ActorDeath);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ActorKillEnemiesInZone);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.TileSelected);

		// Player gestures
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardMatch);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardCollection);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardBooster);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardPowerup);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerTookAction);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerToolFinished);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.EnemyHoldBegin);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.EnemyHoldEnd);

		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ZoneScrollEnd);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ZoneLockExit);
	}


	void OnDestroy()
	{
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.CtrlGotoInitPlay);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.CtrlRestartPlay);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.CtrlContinuePlay);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.ActorArrived);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.ActorDeath);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.ActorKillEnemiesInZone);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.TileSelected);
		
		// Player gestures
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.PlayerAwardMatch);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.PlayerAwardCollection);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.PlayerAwardBooster);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.PlayerAwardPowerup);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.PlayerTookAction);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.PlayerToolFinished);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.EnemyHoldBegin);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.EnemyHoldEnd);

		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.ZoneScrollEnd);
		MonoSingleton<LbEventSys>.Instance.RemoveListener(this, LbEventID.ZoneLockExit);
	}


	protected virtual void SetupZoneComponents()
	{
		// Only the first BoardZone component on this object is stored, and it goes into slot 0;
		// any others are left out of mZones.
		BoardZone[] zones = GetComponents<BoardZone>();
		if ( zones != null && zones.Length > 0 )
		{
			mZones[0] = zones[0];
		}
	}


	protected bool SetupTilePools()
	{
		GridTile gridTilePrefab = GameControl.Board().gridTilePrefab;
		if (gridTilePrefab == null)
		{
			// Without a grid tile prefab the pool stays null, and RetrievePooledGridTile then
			// returns null.
			return false;
		}


		mPoolGridTiles	= new ObjectPool<GridTile>(
			() =>
			{ 
				// New tiles are created under the board panel with the tile disabled.
				GridTile tile = Object.Instantiate(gridTilePrefab) as GridTile;
				if(tile != null)
				{
					tile.transform.parent = MonoSingleton<UIController>.Instance.BoardPanel.transform;
					tile.EnableTile(false);
					return tile;
				}
				return null;
			},
			msGridTilePoolSize,
			10,
			0 );
		
		return mPoolGridTiles != null;
	}


	protected void FreeTilePools()
	{
		// Only drops the reference; no tiles are released or destroyed here.
		mPoolGridTiles = null;
	}
	

}

using UnityEngine;

/// <summary>
/// A tile object that exists on the board.
/// This object presumes a specific location on the board.
/// GridTiles cannot move.
/// GridTiles are immune to gravity.
/// GridTiles represents the "main" or the "original" gameTile on the board.
/// GridTiles hold references to another gameTile, which would act as the "ghost" TILE.
/// *Swapable, *Clickable, and *Draggable Movement controls in GridTile may be reassigned
/// to its linked gameTile/tile.
/// GridTiles (behavioral) are caused by inclinations, namely *Playable and *Walkable.
/// </summary>
[AddComponentMenu("GamePlay Systems/MatchZ/Tiles/Grid Tile")]
public class GridTile : Tile
{
	#region Enums/Types
	/// <summary>
	/// Inclinations towards behavior.
	/// </summary>
	public enum BehaviorType : byte
	{
		Playable = 0,
		Walkable,
		Edge,
		WAYPOINT_01,
		WAYPOINT_02,
		WAYPOINT_03,
		WAYPOINT_04,
		WAYPOINT_05,
		WAYPOINT_06,
		WAYPOINT_07,
		WAYPOINT_08,
		WAYPOINT_09,
		WAYPOINT_10,
		WAYPOINT_11,
		WAYPOINT_12,
		// NOTE: Update msWaypointLast if appending children to WAYPOINT_XX!
	}

	/// <summary>
	/// Contains what a gridtile initially started with.
	/// </summary>
	public enum StarterType : byte
	{
	    Empty,
	    RandomBasicTile,
		SpecificEnemy,
		SpecificCombo,
		SpecificSpecial,
		SpecificProp,
		HeroSpawner,
		EnemySpawner,
		SpecificBasicTile,
		RandomBarrier,
		SpecificCollectible,
		DropTileSpawner,
		SpecificPowerup,
		VirtualPowerupDigit,
		VirtualPowerupWordHorizontal,
		VirtualPowerupWordVertical,
		Teleporter,
		BonusSpawner,
	}

    /// <summary>
    /// Underlay types.
    /// </summary>
    public enum UnderlayType : byte
    {
	    NoUnderlay,
	    
	    SlateHP1, 
	    SlateHP2, 
	    SlateHP3,
    }

    /// <summary>
    /// Overlay types.
    /// </summary>
    public enum OverlayType : byte
    {
	    NoOverlay,
	    
	    Chains, 
	    LockExit, 
	    LockSubZone1,
		LockSubZone2,
		LockGate_A, 
	    LockGate_B, 
	    LockGate_C, 
	    LockGate_D,
    }

    /// <summary>
    /// GameTile(s) that a GridTile can own.
    /// </summary>
    public enum OwnedSlot
    {
	    GameTile,
		PropStatic,
	    PowerupDropped,
	    Underlay,
	    Overlay,
	    OverlayTool,
	    /// <summary>
	    /// Not a slot: it sizes maOwnedTile and bounds every loop over the slots.
	    /// </summary>
	    COUNT
    };
	#endregion

	#region Variables
	public	static 	BehaviorType		msWaypointFirst			= BehaviorType.WAYPOINT_01;
						// NOTE: Update msWaypointLast if appending children to WAYPOINT_XX!
	public	static 	BehaviorType		msWaypointLast			= BehaviorType.WAYPOINT_12;
	/// <summary>
	/// Evaluated once at static initialization: 1 + WAYPOINT_12 (14) - WAYPOINT_01 (3) = 12. Later
	/// changes to msWaypointFirst or msWaypointLast do not update it.
	/// </summary>
	public	static	int					msCountWaypointTypes	= (byte)(1 + (byte)msWaypointLast - (byte)msWaypointFirst);

	protected		GridTile			mLinkedGridTile						= null;
	[System.NonSerialized]	public			GridTileDesc		mDesc								= null;

    // This bit deserves an important note on the paradigm that is GridTile Ownership and
    // the mechanics that will follow beyond this point:
    //
    // THE MAIN GAMETILE CONTENT OWNERSHIP PARADIGM:
    // -----------------------------------------------------------------------------------
    // Only the GridTile that was created during level designing may own a GameTile instance.
    // BlankGridTiles/DynamicGridTiles (being "walking" GRIDTILES and being assigned an actual
    // cell location) may never own a GameTile instance; they only provide logical walkable areas.
    // -----------------------------------------------------------------------------------
    // BUT, while we say that these GridTiles may own GameTiles, IN PLAY the way we decide
    // which GridTile VISUALLY owns the current GameTiles is that the main GridTile would actually
    // alter which GameTile is visually registered to it. This is done through the use of
    // the GridTile's mLinkedGridTile variable, which points to the "current" BlankGridTile/
    // DynamicGridTile the GameTile is visually registered to. In other words, while the GridTile
    // may technically still own content, it will decide which among its content is visually
    // visible at any given moment through some object-referencing rerouting by assigning
    // mLinkedGridTile.

    [System.NonSerialized]	protected		Actor				mAssignedActor						= null;
	
	[System.NonSerialized]	public			bool				mVisibleToPlayerTool				= false;

	// The GameTile(s) the GridTile owns.
	protected		GameTile[]			maOwnedTile							= new GameTile[(int)OwnedSlot.COUNT];

	/// <summary>
	/// Live content saved across hibernation; mDesc keeps the design data.
	/// </summary>
	[System.NonSerialized]
	public			GridTileDesc		mDescSnapshot						= new GridTileDesc();
	#endregion
	
	#region Properties
	/// <summary>
	/// Always aligned with the parent; assignments are ignored.
	/// </summary>
	public override		bool			alignedWithParent					{ get { return true; } set { } }

	public override		Actor			assignedActor			{
		get { return mAssignedActor; }
		set { if (mAssignedActor != value) { mAssignedActor = value; } }
	}

	public				Actor			assignedHero
	{
		get	{ return (mAssignedActor != null && mAssignedActor.type == Actor.Type.Hero) ? mAssignedActor : null; }
	}

	public				Actor			assignedEnemy
	{
		get { return (mAssignedActor != null && mAssignedActor.type == Actor.Type.Enemy) ? mAssignedActor : null; }
	}
	#endregion

	#region Methods/Functions: Common Dependencies
	public override Vector3 GetGraphPosition(bool centered = true)
	{
		Vector3 position = mXform.position;
		if (centered) return position;

		// Also offset by half the screen height.
		position.y = position.y - (0.5f * mHeightScreenRel);
		return position;
	}
	#endregion

	#region Methods/Functions: Legacy - Current_UI_3D
	public override	void		LocalPositionAdjustDepth()
	{
		// Grid tiles always sit at local depth 0.
		SetLocalPosition(mXform.localPosition.x, mXform.localPosition.y, 0.0f);
	}
    #endregion
    
	#region Methods/Functions: Play properties
	public override void ResetPlayProperties()
	{
		base.ResetPlayProperties();

		// Drops any pending swap link without moving tiles back.
		LinkWith(null);
	}
	#endregion

	#region Methods/Functions: Functional queries
	/// <summary>
	/// Determines if either the temporary OR the permanent GameTile is holding a prop.
	/// </summary>
	/// <returns>true if holding prop, false otherwise. </returns>
	public override bool IsHoldingProp()
	{
		// A buried cell has no live content, so the answer comes from the design starter.
		if (IsBuried()) return mDesc.mStartsWith == StarterType.SpecificProp;
		return maOwnedTile[(int)OwnedSlot.PropStatic] != null;
	}
	
	/// <summary>
	/// Determines if either the temporary OR the permanent GameTile is a powerup.
	/// </summary>
	/// <returns>true if holding powerup, false otherwise. </returns>
	public override bool IsHoldingPowerup()
	{
		if (IsBuried()) return mDesc.mStartsWith == StarterType.SpecificPowerup;
		return maOwnedTile[(int)OwnedSlot.PowerupDropped] != null;
	}
	#endregion
	
	#region Methods/Functions: Conditional queries (needed in GameControl)
	public override Tile GetParentTile()
	{
		return this;
	}

	public override Tile GetLinkedMatchableTile()
	{
		// Returns the game tile owned by the linked grid tile, not this grid tile's own.
		return mLinkedGridTile ? mLinkedGridTile.GetOwnedGameTile() : null;
	}
	#endregion

	#region Methods/Functions: Linked-movement control
	/// <summary>
	/// The other GridTile this GridTile is linked with.
	/// </summary>
	public void LinkWith(GridTile other)
	{
		mLinkedGridTile = other;
	}

	/// <summary>
	/// Retrieves the grid tile where the visually registered game tile is currently pointing to.
	/// </summary>
	public GridTile GetLinkedGridTile()
	{
		return mLinkedGridTile;
	}

	public GameTile GetLinkedGameTile()
	{
		return mLinkedGridTile ? mLinkedGridTile.GetOwnedGameTile() : null;
	}
	#endregion

	#region Methods/Functions: Match Requirements
	/// <summary>
	/// Determines if this gridTile (or loosely, the attached matchables) can be matched
	/// due to external influence (as opposed to directly).
	/// </summary>
	public override bool IsIndirectlyMatchable()
	{
		// Early out.
		if (IsEnemyContactMatchable()) return true;

		// Check.
		GameTile underlay = GetOwnedTileBySlot(OwnedSlot.Underlay);
		if (underlay != null && underlay.IsIndirectlyMatchable()) return true;

		// From parent
		return base.IsIndirectlyMatchable();
	}
	#endregion

	#region Methods/Functions: Match Types
	public override Tile.MatchType GetMatchType()
	{
		// An assigned enemy's match type replaces the tile's own.
		if (mAssignedActor != null && mAssignedActor.type == Actor.Type.Enemy)
			return mAssignedActor.mActorMatchType;
		return mTileMatchType;
	}
	#endregion

	#region Methods/Functions: Instance
	public virtual void InitFromGridTileDesc(TileSet tileSet, BoardZone.ZoneID zoneID)
	{
		// mDesc is replaced with the level data for this zone and cell. A hash code of 0 means
		// there is nothing to cache.
		mDesc = MonoSingleton<LevelData>.Instance.GetZoneGridDesc(zoneID, mGPos.mCol, mGPos.mRow);

		// Cach various IDs in case we need them for tiles (dramatically faster comparisons).
		if (mDesc.mStartsWithHashCode != 0)
		{
			if (mDesc.mStartsWith == StarterType.SpecificEnemy)
			{
				// Find an index of the matching hashcode.
				int index = LbUtil.FindIndexFromHashCodeInList(mDesc.mStartsWithHashCode, EnemySet.msEnemySetIDNameList);
				// The cast relies on the name list sharing the enum's order. A missing name (-1)
				// leaves the cached ID unchanged.
				if (index > -1)
				{
					// Cache it as an enum.
					mDesc.mStarterEnemyID = (EnemySet.ID)index;
				}
			}
			else if (mDesc.mStartsWith == StarterType.EnemySpawner)
			{
			    int index = LbUtil.FindIndexFromHashCodeInList(mDesc.mStartsWithHashCode, LevelData.msSpawnerIDNames);
			    if (index > -1)
			    {
			        // Each spawner name index becomes one bit of the spawner ID: index 0 gives 1,
			        // index 3 gives 8. Mathf.Pow returns a float, which is cast to the enum.
			        mSpawnerID = (Game.SpawnerID)Mathf.Pow(2, index);
			    }
			}
			else if (mDesc.mStartsWith == StarterType.HeroSpawner)
			{
				// Find an index of the matching hashcode.
				int index = LbUtil.FindIndexFromHashCodeInList(mDesc.mStartsWithHashCode, HeroSet.msHeroSetIDNameList);
				if (index > -1)
				{
					// Cache it as an enum.
					mDesc.mStarterHeroID = (HeroSet.ID)index;
				}
			}
			else
			{
				// Find an index of the matching hashcode.
				int index = LbUtil.FindIndexFromHashCodeInList(mDesc.mStartsWithHashCode, TileSet.msTileSetIDNameList);
				if (index > -1)
				{
					// Cache it as an enum.
					mDesc.mStarterGameTileID = (TileSet.ID)index;
				}
			}
		}

		InitializeSnapshot();
		tileSet.ChangeTileToType(this, mDesc.mGridTileID);
	}

	/// <summary>
	/// Destroys content and puts the grid tile to sleep.
	/// </summary>
	public virtual void Hibernate(bool initializing = false)
	{
		if (gameObject.activeInHierarchy || initializing)
		{
			gameObject.SetActive(false);

			// When initializing there is no spawned content. UpdateSnapshot would also clear the
			// snapshot built by InitializeSnapshot, because no tiles are owned yet.
			if (!initializing)
			{
				// The snapshot must be taken before the despawn calls, because they empty
				// maOwnedTile and remove the enemy it is read from.
				UpdateSnapshot();

				OnBecameInvisibleDespawnOwnedTiles();
				OnBecameInvisibleDespawnAssignedEnemies();
			}
		}
	}
	
	/// <summary>
	/// Initializes the grid tile and sets it to its default starting position.
	/// </summary>
	public virtual void Unhibernate(bool initializing = false)
	{
		if (!gameObject.activeInHierarchy || initializing)
		{
			gameObject.SetActive(true);

			// A slate underlay means the cell is buried. Only the buried tile, underlay and
			// overlay spawn, with no enemy and no dropped powerup; enemies wait for
			// OnGridTileExcavated.
			bool hasUnderlaySlate = mDescSnapshot.HasUnderlaySlate();
			if (hasUnderlaySlate)
			{
				OnBecameVisibleSpawnBuriedGameTiles();
			}
			else
			{
				OnBecameVisibleSpawnGameTiles();
				OnBecameVisibleSpawnAssignedEnemies(initializing);
			}
		}
	}

	/// <summary>
	/// Sets a starting snapshot of the grid tile using its description data.
	/// </summary>
	public void InitializeSnapshot(bool generateRandomTiles = false)
	{
		mDescSnapshot.SetDefaults();

		mDescSnapshot.mStartsWith = mDesc.mStartsWith;
		mDescSnapshot.mStarterGameTileID = mDesc.mStarterGameTileID;
		mDescSnapshot.mDroppedPowerupTileID = TileSet.ID.INVALID;

		switch (mDesc.mStartsWith)
		{
			case StarterType.SpecificEnemy:
				mDescSnapshot.mStarterEnemyID = mDesc.mStarterEnemyID;
				// -1 is a sentinel: the first spawn records the actor's own starting health
				// instead of overriding it.
				mDescSnapshot.mStarterEnemyHealth = -1;
				mDescSnapshot.mStarterEnemyActionPoints = 0;
				break;

			case StarterType.EnemySpawner:
				mDescSnapshot.mStarterEnemyID = mDesc.mStarterEnemyID;
				break;

			case StarterType.RandomBasicTile:
				// Without generateRandomTiles the ID stays INVALID, and SpawnGameTileBySlot then
				// spawns nothing for the GameTile slot.
				mDescSnapshot.mStarterGameTileID = generateRandomTiles ? GameControl.Board().GetFilteredRandomGameTileSetID(mGPos) : TileSet.ID.INVALID;
				break;

			case StarterType.DropTileSpawner:
				mDescSnapshot.mStarterGameTileID = generateRandomTiles ? GameControl.Board().GetFilteredRandomGameTileSetID(mGPos) : TileSet.ID.INVALID;
				break;

			case StarterType.RandomBarrier:
				mDescSnapshot.mStarterGameTileID = generateRandomTiles ? GameControl.Board().GetFilteredRandomBarricadeTileSetID(mGPos, mDesc.mStartsWithHashCode) : TileSet.ID.INVALID;
				break;
		}

		mDescSnapshot.mUnderlay = mDesc.mUnderlay;
		mDescSnapshot.mOverlay = mDesc.mOverlay;
	}
	
	public void UpdateSnapshot()
	{
		// Rebuilds the snapshot from live state only. Later writes win: a game tile overrides the
		// enemy's SpecificEnemy starter, and a static prop overrides both. OverlayTool content is
		// not recorded.
		ClearSnapshot();

		if (mAssignedActor != null && mAssignedActor.type == Actor.Type.Enemy)
		{
			ActorEnemy enemy = mAssignedActor as ActorEnemy;

			mDescSnapshot.mStartsWith = StarterType.SpecificEnemy;
			mDescSnapshot.mStarterEnemyID = enemy.mEnemySetID;
			mDescSnapshot.mStarterEnemyHealth = enemy.currentHealth;
			mDescSnapshot.mStarterEnemyActionPoints = enemy.currentActionPoints;
		}

		GameTile tile = GetOwnedTileBySlot(OwnedSlot.GameTile);
		if (tile != null)
		{
			UpdateSnapshotWithTileID(OwnedSlot.GameTile, tile.mTileSetID, tile.mTileType);
		}

		tile = GetOwnedTileBySlot(OwnedSlot.PropStatic);
		if (tile != null)
		{
			UpdateSnapshotWithTileID(OwnedSlot.PropStatic, tile.mTileSetID, tile.mTileType);
		}

		tile = GetOwnedTileBySlot(OwnedSlot.PowerupDropped);
		if (tile != null)
		{
			UpdateSnapshotWithTileID(OwnedSlot.PowerupDropped, tile.mTileSetID, tile.mTileType);
		}

		tile = GetOwnedTileBySlot(OwnedSlot.Underlay);
		if (tile != null)
		{
			UpdateSnapshotWithTileID(OwnedSlot.Underlay, tile.mTileSetID, tile.mTileType);
		}

		tile = GetOwnedTileBySlot(OwnedSlot.Overlay);
		if (tile != null)
		{
			UpdateSnapshotWithTileID(OwnedSlot.Overlay, tile.mTileSetID, tile.mTileType);
		}
	}

	public void UpdateSnapshotWithTileID(OwnedSlot slot, TileSet.ID tilesetID, Tile.Type type = Tile.Type.INVALID)
	{
		// INVALID means the caller did not know the type, so it is looked up from the tile set.
		if (type == Tile.Type.INVALID)
		{
			type = MonoSingleton<LevelData>.Instance.GetTileSet().GetTileType(tilesetID);
		}

		switch (slot)
		{
			case OwnedSlot.GameTile:
			    // A drop spawner keeps its starter type so it survives hibernation. Any other
			    // non-prop content is recorded as RandomBasicTile with its current ID, so a later
			    // ShuffleSnapshot rerolls it.
			    if (this.mDesc.mStartsWith == StarterType.DropTileSpawner)
			    {
			        this.mDescSnapshot.mStartsWith = StarterType.DropTileSpawner;
			        this.mDescSnapshot.mStarterGameTileID = tilesetID;
                }
			    else
			    {
    			    if (Tile.IsTypeProp(type))
    			        this.mDescSnapshot.mStartsWith = StarterType.SpecificProp;
			        else
			            this.mDescSnapshot.mStartsWith = StarterType.RandomBasicTile;
				    this.mDescSnapshot.mStarterGameTileID = tilesetID;
				}
				break;
			
			case OwnedSlot.PropStatic:
                this.mDescSnapshot.mStartsWith = StarterType.SpecificProp;
				this.mDescSnapshot.mStarterGameTileID = tilesetID;
				break;

			case OwnedSlot.PowerupDropped:
				mDescSnapshot.mDroppedPowerupTileID = tilesetID;
				break;
			
			case OwnedSlot.Underlay:
                this.mDescSnapshot.mUnderlay = MonoSingleton<LevelData>.Instance.GetTileSet().UnderlayTypeFromTileType(type);
				break;

			case OwnedSlot.Overlay:
                this.mDescSnapshot.mOverlay = MonoSingleton<LevelData>.Instance.GetTileSet().OverlayTypeFromTileType(type);
				break;
			
			case OwnedSlot.OverlayTool:
				break;
		}
	}

	public void UpdateSnapshotWithGameTile(GameTile gameTile)
	{
		if (gameTile != null)
		{
			GridTile.OwnedSlot slot = DeduceSlotForGameTile(gameTile);
			UpdateSnapshotWithTileID(slot, gameTile.mTileSetID, gameTile.mTileType);
		}
	}
	
	public void ShuffleSnapshot()
	{
		BoardManager board = GameControl.Board();

		switch ( mDescSnapshot.mStartsWith)
		{
			case StarterType.Empty:
			// An empty buried cell still needs hidden content, so it rolls a tile. Starters not
			// listed keep their current ID.
			if (mDescSnapshot.HasUnderlaySlate())
			{
				mDescSnapshot.mStarterGameTileID = board.GetFilteredRandomGameTileSetID(this.mGPos);
			}
			break;

			case StarterType.RandomBasicTile:
			mDescSnapshot.mStarterGameTileID = board.GetFilteredRandomGameTileSetID(this.mGPos);
			break;

			case StarterType.DropTileSpawner:
			mDescSnapshot.mStarterGameTileID = board.GetFilteredRandomGameTileSetID(this.mGPos);
			break;

			case StarterType.SpecificBasicTile:
			mDescSnapshot.mStarterGameTileID = board.GetFilteredRandomGameTileSetID(this.mGPos);
			break;

			case StarterType.RandomBarrier:
			mDescSnapshot.mStarterGameTileID = board.GetFilteredRandomBarricadeTileSetID(this.mGPos, this.mDesc.mStartsWithHashCode);
			break;
		}
	}

	public void ClearSnapshot()
	{
		mDescSnapshot.mStartsWith = StarterType.Empty;
		mDescSnapshot.mStarterEnemyID = EnemySet.ID.INVALID;
		mDescSnapshot.mStarterEnemyHealth = -1;
		mDescSnapshot.mStarterEnemyActionPoints = 0;
		mDescSnapshot.mStarterGameTileID = TileSet.ID.INVALID;
		mDescSnapshot.mDroppedPowerupTileID = TileSet.ID.INVALID;
		mDescSnapshot.mUnderlay = GridTile.UnderlayType.NoUnderlay;
		mDescSnapshot.mOverlay = GridTile.OverlayType.NoOverlay;
	}

	public void ClearSnapshotBySlot(OwnedSlot slot)
	{
		switch (slot)
		{
			case OwnedSlot.GameTile:
			// GameTile and PropStatic share mStartsWith and mStarterGameTileID, so clearing either
			// slot clears the record of both.
			mDescSnapshot.mStartsWith = StarterType.Empty;
			mDescSnapshot.mStarterGameTileID = TileSet.ID.INVALID;
			break;
			
			case OwnedSlot.PropStatic:
			mDescSnapshot.mStartsWith = StarterType.Empty;
			mDescSnapshot.mStarterGameTileID = TileSet.ID.INVALID;
			break;
			
			case OwnedSlot.PowerupDropped:
				mDescSnapshot.mDroppedPowerupTileID = TileSet.ID.INVALID;
				break;
			
			case OwnedSlot.Underlay:
                this.mDescSnapshot.mUnderlay = GridTile.UnderlayType.NoUnderlay;
				break;
			
			case OwnedSlot.Overlay:
                this.mDescSnapshot.mOverlay = GridTile.OverlayType.NoOverlay;
				break;
			
			case OwnedSlot.OverlayTool:
				break;
		}
	}

	public void OnBecameVisibleSpawnGameTiles()
	{
		switch (mDescSnapshot.mStartsWith)
		{
			// Some states simply do not need to spawn a game tile.
			case StarterType.Empty:
			case StarterType.EnemySpawner:
			case StarterType.SpecificEnemy:
			case StarterType.HeroSpawner:
			case StarterType.VirtualPowerupDigit:
			case StarterType.VirtualPowerupWordHorizontal:
			case StarterType.VirtualPowerupWordVertical:
				break;

			// All others should spawn a gametile
			default:
				// Static props are spawned through this slot using the prop pool; the PropStatic
				// slot itself never spawns anything.
				SpawnGameTileBySlot(OwnedSlot.GameTile);
				break;
		}

		SpawnGameTileBySlot(OwnedSlot.PowerupDropped);
		SpawnGameTileBySlot(OwnedSlot.Underlay);
		SpawnGameTileBySlot(OwnedSlot.Overlay);
	}

	public void OnBecameVisibleSpawnBuriedGameTiles()
	{
		switch (mDescSnapshot.mStartsWith)
		{
			// Basic tiles spawn their buried gametile.
			case StarterType.RandomBasicTile:
			case StarterType.SpecificBasicTile:
				SpawnGameTileBySlot(OwnedSlot.GameTile);
				break;

			// All others are an error, but assign a random tile irregardless.
			default:
				// Any other starter, including an enemy, is replaced by a random basic tile, so a
				// buried cell always has content.
				mDescSnapshot.mStartsWith = StarterType.RandomBasicTile;
				mDescSnapshot.mStarterGameTileID = GameControl.Board().GetFilteredRandomGameTileSetID(this.mGPos);
				SpawnGameTileBySlot(OwnedSlot.GameTile);
				break;
		}
			

		SpawnGameTileBySlot(OwnedSlot.Underlay);
		SpawnGameTileBySlot(OwnedSlot.Overlay);

		// Re-reads the snapshot from owned content once spawning is done.
		UpdateSnapshot();
	}

	public void OnExcavatedSpawnGameTiles()
	{
        // The live overlay is captured before InitializeSnapshot resets everything to the design
        // data. The underlay is forced to none because the slate is gone.
        UpdateSnapshot();

		GridTile.UnderlayType underlay = GridTile.UnderlayType.NoUnderlay;
		GridTile.OverlayType overlay = this.mDescSnapshot.mOverlay;

		// Called without generateRandomTiles, so random starters get INVALID IDs and no game tile
		// spawns for them.
		InitializeSnapshot();

		// A buried SpecificBasicTile was the buried content itself, so nothing further spawns
		// after excavation.
		if (mDescSnapshot.mStartsWith == StarterType.SpecificBasicTile)
		{
			mDescSnapshot.mStartsWith = StarterType.Empty;
			mDescSnapshot.mStartsWithHashCode = 0;
		}

        this.mDescSnapshot.mUnderlay = underlay;
        this.mDescSnapshot.mOverlay = overlay;

		OnBecameVisibleSpawnGameTiles();

		GameTile tile = GetOwnedTileBySlot(OwnedSlot.GameTile);
		if (tile != null)
		{
			tile.OnTileRevealed();
		}

		tile = GetOwnedTileBySlot(OwnedSlot.PropStatic);
		if (tile != null)
		{
			tile.OnTileRevealed();
		}

		tile = GetOwnedTileBySlot(OwnedSlot.PowerupDropped);
		if (tile != null)
		{
			tile.OnTileRevealed();
		}
	}


	public GameTile SpawnGameTileBySlot(OwnedSlot slot)
	{
		BoardManager board = GameControl.Board();
		TileSet tileSet = MonoSingleton<LevelData>.Instance.GetTileSet();
		TileSet.ID tilesetID = TileSet.ID.INVALID;
		GameTile result = null;

		switch (slot)
		{
			case OwnedSlot.GameTile:
			if (mDescSnapshot.mStarterGameTileID != TileSet.ID.INVALID)
			{
				Tile.Type type = tileSet.GetTileType(mDescSnapshot.mStarterGameTileID);
				// Props and powerups come from the prop pool and everything else from the game
				// tile pool. Returns null when nothing was spawned.
				if (Tile.IsTypeProp(type) || Tile.IsTypePowerup(type))
				{
					result = board.RetrievePooledPropTile();
				}
				else
				{
					result = board.RetrievePooledGameTile();
				}

				board.ChangeGameTile(result, mDescSnapshot.mStarterGameTileID);
				board.PutGameTileOnGPos(result, mGPos, PutInPlay: true);
			}
			break;
			
			case OwnedSlot.PropStatic:
			break;
			
			case OwnedSlot.PowerupDropped:
			if (mDescSnapshot.mDroppedPowerupTileID != TileSet.ID.INVALID)
			{
				result = board.RetrievePooledPropTile();
				board.ChangeGameTile(result, mDescSnapshot.mDroppedPowerupTileID);
				board.PutGameTileOnGPos(result, mGPos, PutInPlay: true);
			}
			break;
			
			case OwnedSlot.Underlay:
			tilesetID = tileSet.UnderlayTileSetIDFromDesc(mDescSnapshot);
			if (tilesetID != TileSet.ID.INVALID)
			{
				result = board.RetrievePooledPropTile();
				board.ChangeGameTile(result, tilesetID);
				board.PutGameTileOnGPos(result, mGPos, PutInPlay: true);
			}
			break;
			
			case OwnedSlot.Overlay:
			tilesetID = tileSet.OverlayTileSetIDFromDesc(mDescSnapshot);
			if (tilesetID != TileSet.ID.INVALID)
			{
				result = board.RetrievePooledPropTile();
				board.ChangeGameTile(result, tilesetID);
				board.PutGameTileOnGPos(result, mGPos, PutInPlay: true);
			}
			break;
		}

		return result;
	}

	/// <summary>
	/// Disables tiles and forfeits ownership of them.
	/// </summary>
	public void OnBecameInvisibleDespawnOwnedTiles()
	{
		GameTile tile = null;
        for (int i = 0; i < (int)GridTile.OwnedSlot.COUNT; ++i)
        {
            OwnedSlot slot = (OwnedSlot)i;
			tile = GetOwnedTileBySlot(slot);
			if (tile != null)
			{
				// Disowned before release so a pooled tile never keeps a parent reference.
				DisownTile(slot);
				GameControl.Board().ReleasePooledGameTile(tile);
			}
        }
	}

	public void OnBecameVisibleSpawnAssignedEnemies(bool initializing = false)
	{
		switch (mDescSnapshot.mStartsWith)
		{
			case StarterType.SpecificEnemy:
				Actor actor = GameControl.Zones().SpawnActor(Actor.Type.Enemy, this);
				if (!initializing && actor != null)
				{
					// Restoring health only happens outside initialization. Action points are
					// always copied, 0 after a fresh snapshot.
					if (mDescSnapshot.mStarterEnemyHealth == -1)
					{
						mDescSnapshot.mStarterEnemyHealth = actor.currentHealth;
					}
					else
					{
						actor.currentHealth = mDescSnapshot.mStarterEnemyHealth;
					}
					
					actor.currentActionPoints = mDescSnapshot.mStarterEnemyActionPoints;
				}
				break;
		}
	}
	
	public void OnBecameInvisibleDespawnAssignedEnemies()
	{
		if (mAssignedActor != null && mAssignedActor.type == Actor.Type.Enemy)
		{
			GameControl.Zones().RemoveActor(mAssignedActor);
		}
	}

	/// <summary>
	/// Returns the most appropriate tile to match given internal state.
	/// </summary>
	/// <param name="ReplaceWithSwapped">If set to <c>true</c> returns the swapped tile instead of the original.</param>
	/// <param name="ignoreUnsettled">If set to <c>true</c> an unsettled game tile is skipped in favour of the underlay.</param>
	/// <returns>The probable Matchable.</returns>
	public Tile GetMatchableTile(bool ReplaceWithSwapped = false, bool ignoreUnsettled = false)
	{
		GameTile tile = GetOwnedGameTile();

		if (ReplaceWithSwapped)
		{
			GameTile linked = GetLinkedGameTile();
			// && binds before ||, so any non-null linked tile replaces the owned one, and a
			// swapped owned tile is replaced even when linked is null; in that case the underlay
			// fallback below takes over.
			if (tile != null && tile.isSwapped || linked != null)
			{
				tile = linked;
			}
		}

		// Falls back to the underlay when there is no tile, or when ignoreUnsettled is set and the
		// tile is still moving.
		if (tile == null || ignoreUnsettled && !tile.IsMostlySettled())
		{
			tile = GetOwnedTileBySlot(OwnedSlot.Underlay);
		}

		if (tile != null)
		{
			// Directly matchable and indirectly matchable tiles can be target matched.
			if (tile.IsDirectlyMatchable() || tile.IsIndirectlyMatchable())
			{
				return tile;
			}
			// Combos and drop tiles can be target matched.
			else if (tile.IsComboGameTile() || tile.IsDropTile())
			{
				return tile;
			}
		}

		// Return this grid tile as a direct or indirect match, which contains no content.
		if (IsDirectlyMatchable() || IsIndirectlyMatchable())
		{
			return this;
		}

		// Return an empty playable grid tile, for special use cases.
		if (IsEmptyPlayableGridTile())
		{
			return this;
		}

		return null;
	}

	public bool CanReceiveFallingTile()
	{
		// An empty walkable cell takes a falling tile diagonally when the cell above holds content
		// or blocks the column, a diagonal cell above is an empty, visible playable cell under a
		// column-blocking ceiling, and the cells two columns away in this row cannot fall. For a
		// cell at (5,3) this checks (5,4), then (4,4) or (6,4), then (3,3) and (7,3).
		if (IsEmptyPlayableGridTile())
		{
			return true;
		}

		else if (IsEmptyWalkableGridTile())
		{
			BoardManager board = GameControl.Board();

			GridTile northGridTile = board.GetGridTileAtGPos(mGPos.mCol, mGPos.mRow + 1);
			if (northGridTile != null)
			{
				if ((northGridTile.IsPlayableGridTile() && !northGridTile.IsEmptyPlayableGridTile()) || northGridTile.IsColumnBlocker())
				{
					GridTile tileNortheast = board.GetGridTileAtGPos(mGPos.mCol - 1, mGPos.mRow + 1);
					if (tileNortheast != null && tileNortheast.IsVisibleInUIPanel() && tileNortheast.IsEmptyPlayableGridTile())
					{
						Tile ceiling = board.FindCeilingTile(tileNortheast.mGPos.mCol, tileNortheast.mGPos.mRow);
						if (ceiling != null && ceiling.IsColumnBlocker())
						{
							GameTile tileWest = board.GetGameTileAtGPos(mGPos.mCol - 2, mGPos.mRow);
							if (tileWest == null || !tileWest.CanFall())
							{
								GameTile tileEast = board.GetGameTileAtGPos(mGPos.mCol + 2, mGPos.mRow);
								if (tileEast == null || !tileEast.CanFall())
								{
									return true;
								}
							}
						}
					}
					
					tileNortheast = board.GetGridTileAtGPos(mGPos.mCol + 1, mGPos.mRow + 1);
					if (tileNortheast != null && tileNortheast.IsVisibleInUIPanel() && tileNortheast.IsEmptyPlayableGridTile())
					{
						Tile ceiling = board.FindCeilingTile(tileNortheast.mGPos.mCol, tileNortheast.mGPos.mRow);
						if (ceiling != null && ceiling.IsColumnBlocker())
						{
							GameTile tileWest = board.GetGameTileAtGPos(mGPos.mCol - 2, mGPos.mRow);
							if (tileWest == null || !tileWest.CanFall())
							{
								GameTile tileEast = board.GetGameTileAtGPos(mGPos.mCol + 2, mGPos.mRow);
								if (tileEast == null || !tileEast.CanFall())
								{
									return true;
								}
							}
						}
					}
				}
			}
		}
	
		return false;
	}

	public GameTile GetOwnedGameTile()
	{
		return maOwnedTile[(int)OwnedSlot.GameTile];
	}

	public GameTile GetOwnedTileBySlot(OwnedSlot slot)
	{
		return maOwnedTile[(int)slot];
	}

	public bool OwnsTileOfSlotType(OwnedSlot slot)
	{
		return maOwnedTile[(int)slot] != null;
	}

	public GameTile OwnTile(GameTile tile)
	{
		if (tile == null)
			return null;

		GameTile previousTile = null;
		
		OwnedSlot slot = DeduceSlotForGameTile(tile);

		// An inactive tile is never owned and null is returned, the same value as when the slot
		// was empty.
		if (!tile.gameObject.activeInHierarchy)
		{
			LbUtil.Warn("Attempting to track non-active game tile: '{0}'. Ignoring.", tile.name);
			return null;
		}

		// A hibernated node records the tile in its snapshot only. The tile is not stored, its
		// parent is left unchanged, and the tile itself is returned instead of a displaced one.
		if (IsNodeHibernated())
		{
			UpdateSnapshotWithGameTile( tile );
			return tile;
		}

		// The old parent is cleared using the slot deduced for the tile here, so that slot must
		// match the one it held there.
		if (tile.mParentGridTile != null)
		{
		    tile.mParentGridTile.DisownTile(slot);
		}

		previousTile		= maOwnedTile[(int)slot];
		// The displaced tile only loses its parent link. It is returned, not released, so the
		// caller decides what happens to it.
		if (previousTile != null) previousTile.mParentGridTile = null;
		maOwnedTile[(int)slot]	= tile;
		tile.mParentGridTile	= this;
		// mWorldPosHome is where UndoContentSwapping sends the tile back.
		tile.mWorldPosHome		= mXform.position;
		tile.SetGridPos(mGPos);

		return previousTile;
	}

	public void DisownTile(GameTile tile)
	{
		// Same deduction as DeduceSlotForGameTile; tile must not be null. The slot is only cleared
		// if this exact tile occupies it, so a different tile in that slot is never dropped.
		OwnedSlot slot = OwnedSlot.GameTile;
		if (tile.IsUnderlayTile())
		{
			slot = OwnedSlot.Underlay;
		}
		else if (tile.IsOverlayTile())
		{
			slot = OwnedSlot.Overlay;
		}
		else if (tile.IsOverlayToolTile())
		{
			slot = OwnedSlot.OverlayTool;
		}
		else if (tile.IsPowerupTile())
		{
			slot = OwnedSlot.PowerupDropped;
		}
		else if (tile.IsPropTile() && !tile.IsDirectlyMatchable() && !tile.IsIndirectlyMatchable())
		{
			slot = OwnedSlot.PropStatic;
		}

		if (tile == maOwnedTile[(int)slot])
		{
			DisownTile(slot);
		}
	}

	public void DisownTile(OwnedSlot slot = OwnedSlot.GameTile)
	{
		// COUNT and larger values are ignored, as is an already empty slot.
		if ((int)slot < (int)OwnedSlot.COUNT && maOwnedTile[(int)slot] != null)
		{
			maOwnedTile[(int)slot].mParentGridTile = null;
			maOwnedTile[(int)slot] = null;
		}
	}
	
	public void DisownAllTiles()
	{
		for (int i = 0; i < (int)GridTile.OwnedSlot.COUNT; i++)
		{
			DisownTile((GridTile.OwnedSlot)i);
		}
	}

	public void UpdateOwnedTileMovement()
	{
		GameTile tile = null;

		for (int i = 0; i < (int)OwnedSlot.COUNT; ++i)
		{
			tile = maOwnedTile[i];
			if (tile != null)
			{
				tile.UpdateMovementGoal();
			}
		}
	}
	
	public void SendToOwnedTiles(LbEventID eventID, LbEventData data = null)
	{
		GameTile tile = null;

		for (int i = 0; i < (int)OwnedSlot.COUNT; ++i)
		{
			tile = maOwnedTile[i];
			if (tile != null)
			{
				tile.NotifyEventImmediate(eventID, data);
			}
		}
	}

	#region SWAPPING
	public bool TrySwappingContentsWith(GridTile gridTileOther)
	{
		// Target gridTile exists.
		if (gridTileOther != null)
		{
			// Target gridTile may contain content.
			if (gridTileOther.IsPlayableGridTile() || gridTileOther.IsWalkableGridTile())
			{
			    // Swapping only links the two grid tiles and animates the tiles. Ownership stays
			    // unchanged until FinalizeContentSwapping runs, or UndoContentSwapping reverts it.
			    // Only this side must hold a draggable, fully settled tile; the other side may be
			    // empty.
			    GameTile gameTile = this.GetOwnedGameTile();
                if (gameTile == null || !gameTile.IsDraggable() || !gameTile.IsCompletelySettled())
                {
                    return false;
                }

				GameTile gameTileOther = gridTileOther.GetOwnedGameTile();
				if (gameTileOther != null)
				{
					if (!gameTileOther.IsDraggable())
					{
						return false;
					}

					if (!gameTileOther.IsCompletelySettled())
					{
						return false;
					}
				}

				// VISUALLY speaking, the GameTile in this current GridTile will be aliased and routed
				// to gridTileOther; to physically illustrate this alteration, the GameTile will now
				// transition to gridOther.mXform's position (to make it look like the GameTile physically moved).
				// Note that the only special variable that needs changing here is the destination,
				// wherein a custom vector3 is provided.
				LinkWith(gridTileOther);
				gameTile.SwapToWorldPos(gridTileOther.mXform.position);

				// Likewise as the above, do the same thing per gameTileOther.

				//--/ Sanity switcheroo
				gridTileOther.LinkWith(this);

				//--/ Do the switcheroo
				if (gameTileOther != null)
				{
					gameTileOther.SwapToWorldPos(mXform.position);
				}

				// Each side is linked to the other, so finalize or undo can start from either grid
				// tile.
				return true;
			}
		}

		return false;
	}

	public void NudgeContents(UnityEngine.Vector2 direction)
	{
		GameTile gameTile = GetOwnedGameTile();
		if (gameTile != null && gameTile.IsDraggable())
		{
			MonoSingleton<LbEventSys>.Instance.SendTo(gameTile, LbEventID.TileNudge, direction);
		}
	}

	public void FinalizeContentSwapping()
	{
		if (mLinkedGridTile != null)
		{
			// Both tiles are read before either slot is cleared, because DisownTile nulls the
			// slot. Here gameTileThis is the partner's tile and moves to this grid tile, and
			// gameTileOther moves to the partner.
			GameTile gameTileThis = mLinkedGridTile.GetOwnedGameTile();
			GameTile gameTileOther = GetOwnedGameTile();

			mLinkedGridTile.DisownTile(OwnedSlot.GameTile);
			DisownTile(OwnedSlot.GameTile);

			if (gameTileOther != null)
			{
				mLinkedGridTile.OwnTile(gameTileOther);
				gameTileOther.AlignWithParentGridTile();
				gameTileOther.isSwapped = false;
			}

			if (gameTileThis != null)
			{
				OwnTile(gameTileThis);
				gameTileThis.AlignWithParentGridTile();
				gameTileThis.isSwapped = false;
			}

			// Both links are cleared, so calling this again on the partner finds no link and does
			// nothing. The swap finalizes once, from either side.
			mLinkedGridTile.LinkWith(null);
			LinkWith(null);
		}
	}

	public void UndoContentSwapping()
	{
		// Abort undo if no swapping has taken place.
		if (mLinkedGridTile != null)
		{
			GameTile tile = mLinkedGridTile.GetOwnedGameTile();
			if (tile != null)
			{
				// mWorldPosHome is still the owner's position, because ownership never changed
				// during the swap.
				tile.MoveToWorldPosition(tile.mWorldPosHome);
				tile.ResetPlayProperties();
			}

			tile = GetOwnedGameTile();
			if (tile != null)
			{
				tile.MoveToWorldPosition(tile.mWorldPosHome);
				tile.ResetPlayProperties();
			}

			// Undo link the routing.
			mLinkedGridTile.LinkWith(null);
			LinkWith(null);
		}
	}
	#endregion

	public bool IsPlayableGridTile()
	{
		// Edge Case: Buried walkable tile should be treated as playable.
		if (IsWalkableGridTile())
		{
			GameTile tile = GetOwnedTileBySlot(OwnedSlot.Underlay);
			if (tile != null && tile.IsSlatePropTile() && !tile.IsDestroyed())
			{
				return true;
			}
		}

		return mTileType == Tile.Type.GridPlayable;
	}

	public bool IsEmptyPlayableGridTile()
	{
		if (!IsPlayableGridTile())
		{
			return false;
		}

		// Only the GameTile slot counts; underlays and overlays do not make the cell non-empty.
		return maOwnedTile[(int)OwnedSlot.GameTile] == null;
	}

	public bool IsWalkableGridTile()
	{
		return mTileType == Tile.Type.GridWalkable ||
				mTileType == Tile.Type.GridWalkableSelected ||
				mTileType == Tile.Type.GridWalkableSpawner;
	}

	public bool IsEmptyWalkableGridTile()
	{
		if (!IsWalkableGridTile())
		{
			return false;
		}

		if (maOwnedTile[(int)OwnedSlot.GameTile] != null)
		{
			return false;
		}

		return true;
	}

	public bool IsSpawnerGridTile(StarterType spawnerType = StarterType.EnemySpawner)
	{
		// Reads the design data, not the snapshot, so the answer does not change during play.
		return mDesc.mStartsWith == spawnerType;
	}
	
	public bool IsBlockedWalkableGridTile()
	{
		return WalkableGridTileBlockedBy() != null;
	}

	public GameTile WalkableGridTileBlockedBy()
	{
		if (IsWalkableGridTile())
		{
			// Priority is lock, then slate, then barrier; only the first blocker found is
			// returned.
			if (IsLocked())
			{
				return GetOwnedTileBySlot(OwnedSlot.Overlay);
			}
			else if (IsBuried())
			{
				return GetOwnedTileBySlot(OwnedSlot.Underlay);
			}
			else
			{
				GameTile gameTile = GetOwnedGameTile();
				if (gameTile != null && gameTile.IsBarrierPropTile())
				{
					return gameTile;
				}
			}
		}

		return null;
	}

	public bool IsSolidEdgeGridTile()
	{
		return mTileType == Tile.Type.GridEdgeSolid;
	}

	public override bool IsDestructible()
	{
		if (IsWalkableGridTile() || IsPlayableGridTile())
		{
			return true;
		}

		if (IsEnemyContactMatchable())
		{
			return true;
		}

		return base.IsDestructible();
	}
	
	/// <summary>
	/// Determines if the gridTile is an edge gridTile (and thus, can block movement).
	/// </summary>
	/// <returns>true if the gridTile is an edge gridTile, false otherwise. </returns>
	public override bool IsColumnBlocker()
	{
		return IsSolidEdgeGridTile();
	}

	/// <summary>
	/// Determines if gridTile is chained, specifically looks at the tile's overlay.
	/// </summary>
	/// <param name="ignoreMatchedChains">If set to <c>true</c>, returns false if the chain is matched.</param>
	/// <returns>true if the overlay is a chain, false otherwise. </returns>
	public override bool IsChained(bool ignoreMatchedChains = false)
	{
		GameTile chain = GetOwnedTileBySlot(OwnedSlot.Overlay);
		if (chain != null)
		{
			if (ignoreMatchedChains && chain.IsMatched())
			{
				return false;
			}

			return chain.mTileType == Tile.Type.PropChains;
		}

		return false;
	}
	
	/// <summary>
	/// Determines if the gridTile has a lock in the overlay.
	/// </summary>
	/// <returns><c>true</c> if lock is present in the overlay; otherwise, <c>false</c>.</returns>
	public override bool			IsLocked()
	{
		GameTile overlay = GetOwnedTileBySlot(OwnedSlot.Overlay);
		if (overlay != null)
		{
			return overlay.IsLockPropTile();
		}

		return false;
	}
	
	public override bool			IsBuried()
	{
		GameTile underlay = GetOwnedTileBySlot(OwnedSlot.Underlay);
		if (underlay != null)
		{
			return underlay.IsSlatePropTile();
		}

		return false;
	}
	
	public static bool IsTypePlayable(BehaviorType type)
	{
		return type == BehaviorType.Playable;
	}
	
	public static bool IsTypeEdge(BehaviorType type)
	{
		return type == BehaviorType.Edge;
	}
	
	public static bool IsTypeWalkable(BehaviorType type)
	{
		// Every waypoint type also counts as walkable.
		if (type == BehaviorType.Walkable)
			return true;
		return IsTypeWaypoint(type);
	}

	public static bool IsTypeWaypoint(BehaviorType type)
	{
		// Waypoint values must stay contiguous between msWaypointFirst and msWaypointLast;
		// appending past WAYPOINT_12 requires moving msWaypointLast.
		return LbUtil.INRANGE ( (byte)type, (byte)msWaypointFirst, (byte)msWaypointLast );
	}
	#endregion
	
	#region Methods/Functions: Utility
	/// <summary>
	/// Return text/string representation of the object.
	/// </summary>
	/// <returns> GridTile@[(mGPos.mCol), (mGPos.mRow)],
	/// where (mGPos.mCol) denotes grid column position and
	/// (mGPos.mRow) denotes grid row position. </returns>
	public override string ToString()
	{
		return string.Format("GridTile@[{0}, {1}]", mGPos.mCol, mGPos.mRow);
	}
	#endregion

	#region Methods/Functions: Events
	public override void OnChangedType()
	{
        mVFXGroupFilter = GameCollectionVFX.GroupFilter.GridTiles;
		NormalizeUILabelProperties();

		// Detaching first keeps the spawn effect from stacking when the type changes repeatedly.
		GameControl.GameVFX().DetachAllVFX(this);
		GameControl.GameVFX().AttachVFX(this, GameCollectionVFX.TileEffect.Spawned);
	}

	public void OnGridTileExcavated()
	{
        OnExcavatedSpawnGameTiles();
        // Enemies spawn after excavation content with initializing false, so the snapshot's health
        // and action points apply.
        OnBecameVisibleSpawnAssignedEnemies(false);
	}

	public void OnGridTileUnlocked()
	{
		// An awake node awards a shuffle-out to the live overlay. A hibernated node only clears
		// the overlay from the snapshot so it does not respawn when unhibernated.
		if (!this.IsNodeHibernated())
		{
            GameTile overlay = GetOwnedTileBySlot(OwnedSlot.Overlay);
            if (overlay != null)
            {
                overlay.SetMatchAward(Game.MatchAward.Award_SysShuffleOut);
            }
		}
		else
		{
			ClearSnapshotBySlot(GridTile.OwnedSlot.Overlay);
		}
	}
	#endregion

	#region Methods/Functions: Monobehaviour
	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
	}
	#endregion

	#region Methods/Functions: Helpers
	protected OwnedSlot DeduceSlotForGameTile(GameTile tile)
	{
		// Check order decides the slot when a tile fits several categories. A prop that is
		// directly or indirectly matchable stays in the GameTile slot, and anything unmatched
		// falls through to GameTile.
		OwnedSlot slot = OwnedSlot.GameTile;
		if (tile.IsUnderlayTile())
		{
			slot = OwnedSlot.Underlay;
		}
		else if (tile.IsOverlayTile())
		{
			slot = OwnedSlot.Overlay;
		}
		else if (tile.IsOverlayToolTile())
		{
			slot = OwnedSlot.OverlayTool;
		}
		else if (tile.IsPowerupTile())
		{
			slot = OwnedSlot.PowerupDropped;
		}
        else if (tile.IsPropTile() && !tile.IsDirectlyMatchable() && !tile.IsIndirectlyMatchable())
        {
	        slot = OwnedSlot.PropStatic;
		}

		return slot;
	}
	#endregion
}

using UnityEngine;

[AddComponentMenu("GamePlay Systems/MatchZ/Tiles/Drop Tile")]
public class DropTile : GameTile
{
	protected	ActionTracker	mMoveTracker = new ActionTracker();
	
	// properties
	public override bool	isMoving	// overriding base property.
	{
		get
		{
			// Hazard drop tiles always report not moving, whatever the base state says.
			if (IsDropTileHazard())
				return false;
			
			return base.isMoving;
		}
	}
	
	// functions
	public override Tile DespawnTile()
	{
		Tile	retVal = null;
		
		if (IsDropTileHazard())
		{
			// The next hazard stage is the current type offset by mTileTypeChangeAmount, e.g. type
			// value 40 with change 1 gives 41. The respawn ID is looked up only if the result is
			// still a drop hazard.
			Type	nextDropTileType = (Type)((int)mTileType + mTileTypeChangeAmount);
			
			if (Tile.IsTypeDropHazard(nextDropTileType))
				MonoSingleton<LevelData>.Instance.GetTileSet().FindTileSetID(nextDropTileType, Tile.MatchType.UNCLASSIFIED, out mRespawnTileID);
		}
		
		PutOutOfPlay();	
		// The replacement is spawned before this tile goes back to the pool. The result is null
		// when no respawn ID is valid.
		if (RespawnTileIDIsValid())
			retVal = RespawnTile();
			
		GameControl.Board().ReleasePooledDropTile(this);
		
		return retVal;
	}
	
	public override Tile RespawnTile()	// Spawn a new tile and set it's position.
	{
		BoardManager	board = GameControl.Board();
		DropTile		dropTile = board.RetrievePooledDropTile();
		
		// An empty pool gives null. If the type change fails, the pooled tile is returned without
		// being placed on the board.
		if (dropTile != null && MonoSingleton<LevelData>.Instance.GetTileSet().ChangeTileToType(dropTile, mRespawnTileID))
			board.PutGameTileOnGPos(dropTile, mGPos);
		
		return dropTile;
	}
	
	public override void PutInPlay(bool SendEvent = true)
	{
		base.PutInPlay(SendEvent);
		
		// Place timebased actions on cooldown, to prevent dumb jumps.
		mMoveTracker.Init(MonoSingleton<LevelData>.Instance.mDropTileActionTime, MonoSingleton<LevelData>.Instance.mDropTileActionTime);
		// Starts the tracker on a fresh cooldown, so a tile just put in play cannot act at once.
		MarkHasTakenAction(); // force a cooldown.
	}
	
	public void MarkHasTakenAction()	// mark that it can take another timebased action	
	{
		mMoveTracker.MarkHasTakenAction();
	}

	public void AwardActionPoint(bool GiveFullAward = false)	// give it timediff back	
	{
		// Action points come back only in turn-based play.
		if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.TurnBased)
			mMoveTracker.AwardActionPoint(GiveFullAward);
	}
	
	public bool CanTakeAction()	// check if it has the time, to take another action.
	{
		// Any matched tile still in play blocks every drop tile action, whatever the tracker says.
		if (GameControl.Board().CountMatchedGameTilesInPlay() > 0)	// if there are matches on the board, no drop tile activity.
			return false;
		
		return mMoveTracker.CanTakeAction();
	}
	
	public override string ToString()
	{
		return string.Format("DropTile[{0}, {1}]",
			mGPos.mCol, mGPos.mRow);
	}
	
	
	// disabling a few things for the drop tiles.
	public override float OnTileBounce()
	{
		if (IsDropTileHazard())
			return 0.0f;
			
		// otherwise...
		return base.OnTileBounce();
	}
	
	// EVENT Handler.
	public override bool NotifyEvent(LbEventID eventID, LbEventData data = null)
	{
		// Every event is refused while out of play, so none of the cases below run.
		if (!IsInPlay())	// out of play objects can't respond.
			return false;

		bool	retVal = true;

		switch (eventID)
		{
		case LbEventID.PlayerTookAction:
			AwardActionPoint();
			break;
			
		case LbEventID.TileArrived: // tell the board to check for matches
			GameControl.Board().EvaluateBoardForDropTileMatches();
			break;

		default:
			retVal = NotifyEventStateMachine(eventID, data);
			break;
		}

		return retVal;
	}

	
	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		// Listens for PlayerTookAction to regain action points.
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerTookAction);
	}
}

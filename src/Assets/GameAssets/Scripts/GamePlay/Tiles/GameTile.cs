/*
 * A board tile that follows a parent grid tile: chain, lock and burial queries go to that grid
 * tile, and alignment is measured by the screen distance to it. PutInPlay and PutOutOfPlay switch
 * the in-play flag, scale and play properties, and broadcast drop-tile spawn and despawn events
 * with the column and row. Despawning takes the tile out of play, may fetch a pooled replacement
 * of type mRespawnTileID for the same grid position, and then returns this tile to the board pool.
 * If a GameAnimSequencer is found on Awake, it is ticked every Update.
 */
using UnityEngine;

[AddComponentMenu("GamePlay Systems/MatchZ/Tiles/Basic Game Tile")]
public class GameTile : Tile
{
	public float specialsBoostTime;

	[System.NonSerialized]
	public GridTile		mParentGridTile;
	
	protected bool mIsInPlay = false; // Pertains to whether this tile is available for matching/interaction on the board.
	
	public override bool isMoving	// overriding base property.
	{
		get
		{
			// A tile that is moving in the base sense is always moving. Otherwise, a swapped tile
			// is never moving, and any other tile counts as moving until it is aligned with its
			// parent.
			if (base.isMoving)
				return true;

			// if it's just been swapped, no other checks matter.
			if (isSwapped)
				return false;

			return !alignedWithParent;
		}
	}

	
	
	// functions
	public override Tile DespawnTile()
	{
		Tile	retVal = null;
		
		// The tile leaves play before any replacement is placed on the same mGPos, and it goes
		// back to the pool only after the replacement has been retrieved.
		PutOutOfPlay();
		if (RespawnTileIDIsValid())
			retVal = RespawnTile();

		GameControl.Board().ReleasePooledGameTile(this);
		
		return retVal;
	}

	public override Tile RespawnTile()	// Spawn a new tile and set it's position.
	{
		GameTile	gameTile = GameControl.Board().RetrievePooledTileForTileID(mRespawnTileID);
		
		// If the retype fails or the pool gives null, nothing is placed, but whatever the pool
		// gave is still returned.
		if (gameTile != null && MonoSingleton<LevelData>.Instance.GetTileSet().ChangeTileToType(gameTile, mRespawnTileID))
		{
			GameControl.Board().PutGameTileOnGPos(gameTile, mGPos);

			if (gameTile.IsComboGameTile())
				gameTile.OnTileCombined();
		}
		
		return gameTile;
	}

	public override Tile GetParentTile()
	{
		return mParentGridTile;
	}

	public override void EvaluateParentGridTileAlignment()
	{
		if (mParentGridTile != null)
		{
			// While swapped, the tile counts as aligned and mIsNearParent keeps its last value.
			if (isSwapped)
				mIsAlignedWithParent = true;
			else
			{
				// The distance uses x and y only. For example, a distance of 0.3 with
				// mAlignDistScreenRel 0.2 and mHeightScreenRel 1 gives near but not aligned.
				float	dist = Vector2.Distance(mXform.position, mParentGridTile.mXform.position);
				
				mIsNearParent = (dist <= mHeightScreenRel);
				mIsAlignedWithParent = (dist <= mAlignDistScreenRel);
			}
		}
	}

	public override void AlignWithParentGridTile()
	{
		if (mParentGridTile != null)
		{
			// Snaps straight onto the parent and drops any pending movement goal.
			SetWorldPosition(mParentGridTile.mXform.position);
			ClearWorldPositionGoal();
		}
	}

	public bool IsParentTileValid()
	{
		// Returns false with no parent, or when the parent is walkable and not buried; any other
		// parent counts as valid.
		if (mParentGridTile != null)
		{
			if (mParentGridTile.IsWalkableGridTile() && !mParentGridTile.IsBuried())
				return false;
				
			// otherwise...
			return true;
		}
		
		// else...
		return false;
	}

	public override Tile GetLinkedMatchableTile()
	{
		if (mParentGridTile != null)
		{
			// Follows the parent's linked grid tile to its matchable tile, giving null if either
			// link is missing.
			GridTile			linkedGTile = mParentGridTile.GetLinkedGridTile();
		
			if (linkedGTile != null)
				return linkedGTile.GetMatchableTile();
		}
		
		return null;
	}

	public virtual void PutInPlay(bool SendEvent = true)
	{
		transform.localScale = Vector3.one;
		mIsInPlay = true;	
		ResetPlayProperties();
		
		// Only drop tiles broadcast. The shared static buffer is filled right before Broadcast, so
		// its column and row belong to this call.
		if (SendEvent && IsDropTile())
		{
			LbEventSys.msDataBuffer.miParam0 = mGPos.mCol;
			LbEventSys.msDataBuffer.miParam1 = mGPos.mRow;
			MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.DropTileSpawned, LbEventSys.msDataBuffer);
		}
	}

	public virtual void PutOutOfPlay(bool SendEvent = true)
	{
		if (SendEvent && IsDropTile())
		{
			LbEventSys.msDataBuffer.miParam0 = mGPos.mCol;
			LbEventSys.msDataBuffer.miParam1 = mGPos.mRow;
			MonoSingleton<LbEventSys>.Instance.Broadcast(LbEventID.DropTileDespawned, LbEventSys.msDataBuffer);
		}

		if (mParentGridTile != null)
			mParentGridTile.DisownTile(this);
			
		ResetPlayProperties();
		// The tile is shrunk to 0.01 in x and y instead of being deactivated; PutInPlay restores a
		// scale of one.
		transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);
		mIsInPlay = false;	
	}

	public MotionType DeduceMatchMotionFromEpicenter()
	{
		MotionType	motionType = MotionType.Unspecified;

		if (mMatchEpicenter.IsValid())
		{
			// An epicenter in another column means the match ran along a row. For example,
			// epicenter column 2 and tile column 4 give Horizontal, while the same column gives
			// Vertical.
			if (mMatchEpicenter.mCol != mGPos.mCol)
				motionType = MotionType.Horizontal;
			else
				motionType = MotionType.Vertical;
		}
		
		return motionType;
	}
	
	public override bool IsInPlay() { return mIsInPlay; }

	public override bool IsDestructible()
	{
		// Enemy-attack-only, zone exit, zone transition, gate prop and lock prop tiles can't be
		// destroyed; all others can.
		if (IsEnemyAttackOnly())
			return false;
		
		if (IsZoneExitTile() || IsZoneTransitionTile() || IsGatePropTile())
			return false;
		
		if (IsLockPropTile())
			return false;
		
		return true;
	}

	public override bool IsColumnBlocker()
	{
		// Passes ignoreMatchedChains as true, whereas CanFall passes false.
		return IsChained(true);
	}
	
	public override bool IsChained(bool ignoreMatchedChains = false)
	{
		if (mParentGridTile != null)
			return mParentGridTile.IsChained(ignoreMatchedChains);

		// else...
		return false;
	}

	public override bool IsLocked()
	{
		if (mParentGridTile != null)
			return mParentGridTile.IsLocked();

		// else...
		return false;
	}

	public override bool IsBuried()
	{
		if (mParentGridTile != null)
			return mParentGridTile.IsBuried();

		// else...
		return false;
	}

	public override bool IsDraggable()
	{
		// Matched, chained or not-yet-aligned tiles can't be dragged.
		if (IsMatched() || IsChained())
			return false;

		if (!alignedWithParent)
			return false;
		
		// otherwise...
		return true;
	}

	public override bool CanFall()
	{
		if (IsMatched() || IsChained(false))	// if we are matched, we can no longer fall, and this must be the implosion part of the matching process.
			return false;
			
		// otherwise...
		return true;
	}
	
	public override void LocalPositionAdjustDepth() 
	{ 
		// Keeps x and y and pushes the depth to -2.
		SetLocalPosition(mXform.localPosition.x, mXform.localPosition.y, -2.0f);
	}
	
	
	public void FallToParentGridTile()
	{
		if (mParentGridTile != null)
			FallToWorldPosition(mParentGridTile.mXform.position);
	}

	public void SwapToWorldPos(Vector3 position)
	{
		// The flag is set first, so alignment checks treat the tile as aligned while it moves.
		isSwapped = true;
		MoveToWorldPosition(position);
	}
	
	public void UndoSwapToWorldPos()
	{
		isSwapped = false;
		MoveToWorldPosition(mWorldPosHome);

		ResetPlayProperties();
	}


	public void UpdateAnimSequencer()
	{
		if (mAnimSequencer != null)
			mAnimSequencer.OnUpdate();
	}


	public override string ToString()
	{
		return string.Format("GameTile@[{0}, {1}]",
			mGPos.mCol, mGPos.mRow);
	}

	public override void OnDespawned()
	{
		// When the pool despawns an in-play tile, it leaves play without broadcasting the
		// drop-tile despawn event.
		if (IsInPlay())
			PutOutOfPlay(false);
		
		base.OnDespawned();
	}

	public override void Awake()
	{
		base.Awake();
		SetupAnimSequencer();
	}

	public void Update()
	{
		UpdateAnimSequencer();
	}
	
	protected virtual bool	SetupAnimSequencer()
	{
		// Init receives the sprite and this tile; Update ticks the sequencer only if one was
		// found.
		mAnimSequencer = GetComponent<GameAnimSequencer>();

		if (mAnimSequencer != null)
			mAnimSequencer.Init(mSprite, null, this);
		
		return mAnimSequencer != null;
	}
}

/*
 * Turns swipe or stick input into one-tile grid moves for the linked player while the ability is
 * idle. Each update first handles teleporter tiles. It then reads a direction, applies the dead
 * zone, and tries the diagonal, horizontal, vertical and last-used directions in turn until it
 * finds a valid tile other than the current one. When a path is set, it records the destination,
 * sets the goal to the next path node and may broadcast PlayerTookAction, which EnemyStateAttack
 * counts as an action point. The move finishes when an ActorArrived event from the linked player
 * comes in while the ability is in progress.
 */
using UnityEngine;

[AddComponentMenu( "GamePlay Systems/RalraFen/Hero Ability/Move" )]
public class HeroAbilityMove : HeroAbility
{
	// *** Constants
	private const bool				mcDebugInputMouse = false;

	// *** Data
	
	public int						mMaxGridRadius;

	/// <summary>
	/// The tile picked from input this update; mGridTileDest keeps it once a path is set.
	/// </summary>
	protected GridTile				mGridTileTarget;
	protected GridTile				mGridTileDest;
	/// <summary>
	/// Set after a teleport so that landing on the linked teleporter does not send the player
	/// straight back; cleared once the player stands off any teleporter tile.
	/// </summary>
	protected bool					mbTeleported;
	protected LbUtilTimer			mUIElementTimer = new LbUtilTimer();

	public Vector2					mCurrentStickDir = new Vector2();
	/// <summary>
	/// The last direction that produced a move; it is reused when input is neutral, so the player
	/// keeps going the same way.
	/// </summary>
	public Vector2					mLastStickDir = new Vector2();
		
	public override Game.ActorAbilityType
		GetToolType()
	{
		return( Game.ActorAbilityType.Unspecified );
	}

	public override void		ResetTool()
	{
		base.ResetTool();
		
		mLastStickDir.Set( 0.0f, 0.0f );
		mGridTileTarget = null;
		mGridTileDest = null;
		mbTeleported = false;
	}

	public void					CopyAbilitySettings( HeroAbilityMove otherMoveAbility )
	{
		// Copies direction, target, destination and teleport flag; mCurrentStickDir and
		// mMaxGridRadius are not copied.
		mLastStickDir = otherMoveAbility.mLastStickDir;
		mGridTileTarget = otherMoveAbility.mGridTileTarget;
		mGridTileDest = otherMoveAbility.mGridTileDest;
		mbTeleported = otherMoveAbility.mbTeleported;
	}

	public bool					IsValidPlayerDestination( GridTile gridTile )
	{
		// A walkable tile is valid unless it has no dropped powerup and holds a draggable
		// matchable tile; a dropped powerup makes it valid regardless.
		if( gridTile != null &&
			gridTile.IsWalkableGridTile() )
		{
			Tile ownedTile = gridTile.GetOwnedTileBySlot( GridTile.OwnedSlot.PowerupDropped );
			if( ownedTile == null )
			{
				ownedTile = gridTile.GetMatchableTile( false, false );
				if( ownedTile != null && ownedTile.IsDraggable() )
				{
					return( false );
				}
			}
			return( true );
		}
		return( false );
	}

	public override void		OnUpdate()
	{
		Actor player = GetLinkedActor();
		if( player == null )
		{
			return;
		}
		BoardManager board = GameControl.Board();
		
		// New input is read only while idle, and below only while no path is being followed.
		if( IsStatus(Status.Idle))
		{
			if( player.mCurrentGridPathNode != null )
			{
				if( mbTeleported )
				{
					// Reset teleport status when not on a teleporter
					if( player.mCurrentGridPathNode.mDesc.mStartsWith != GridTile.StarterType.Teleporter )
					{
						mbTeleported = false;
					}
				}
				else if( player.mCurrentGridPathNode.mDesc.mStartsWith == GridTile.StarterType.Teleporter )
				{
					// The teleporter's linked grid position gives the exit tile; if it is null,
					// nothing happens and the flag stays clear.
					GridTile linkedTile = GameControl.Board().GetGridTileAtGPos( player.mCurrentGridPathNode.mDesc.mLinkedWithGridTile );
					if( linkedTile != null  )
					{
						player.ResetMovement();
						player.SetPosition( linkedTile );
						mbTeleported = true;
					}
				}
			}

			if( player.IsFollowingPath() )
			{
				return;
			}
				
			mCurrentStickDir = Vector2.zero;

			// Multi-touch devices use the normalised swipe delta; other devices use the two move
			// axes.
			if( MonoSingleton<LbInput>.Instance.MultiTouchEnabled() )
			{
				LbInput.tControlMapping swipeInput;
				if(MonoSingleton<LbInput>.Instance.GetSignaledInputData("Swipe", out swipeInput) )
				{
					mCurrentStickDir = swipeInput.mButtonResult.DeltaPosNrml();
				}
			}
			else
			{
				mCurrentStickDir.x = MonoSingleton<LbInput>.Instance.GetAxisInputData( "MoveHorizontal" );
				mCurrentStickDir.y = MonoSingleton<LbInput>.Instance.GetAxisInputData( "MoveVertical" );
			}

			// Axis values at or below the dead zone become 0. For example, with a dead zone of
			// 0.2, an input of (0.15, -0.9) becomes (0, -0.9).
			if( Mathf.Abs( mCurrentStickDir.x ) <= MonoSingleton<AppConfig>.Instance.mInputAxisDeadzone )
			{
				mCurrentStickDir.x = 0.0f;
			}
			if( Mathf.Abs( mCurrentStickDir.y ) <= MonoSingleton<AppConfig>.Instance.mInputAxisDeadzone )
			{
				mCurrentStickDir.y = 0.0f;
			}

			if( mCurrentStickDir == Vector2.zero )
			{
				mCurrentStickDir = mLastStickDir;
			}

			// If a fallback axis works, the unused axis is zeroed, so mLastStickDir records the
			// direction actually taken.
			mGridTileTarget = GetTargetGridTile( board, player, mCurrentStickDir.x, mCurrentStickDir.y );
			if( !IsValidGridSelection( mGridTileTarget ) || mGridTileTarget == player.mCurrentGridPathNode )
			{
				if( mCurrentStickDir.x != 0.0f )
				{
					mGridTileTarget = GetTargetGridTile( board, player, mCurrentStickDir.x, 0.0f );
					if( IsValidGridSelection( mGridTileTarget ) && mGridTileTarget != player.mCurrentGridPathNode )
					{
						mCurrentStickDir.y = 0.0f;
					}
				}
			}
			if( !IsValidGridSelection( mGridTileTarget ) || mGridTileTarget == player.mCurrentGridPathNode )
			{
				if( mCurrentStickDir.y != 0.0f )
				{
					mGridTileTarget = GetTargetGridTile( board, player, 0.0f, mCurrentStickDir.y );
					if( IsValidGridSelection( mGridTileTarget ) && mGridTileTarget != player.mCurrentGridPathNode )
					{
						mCurrentStickDir.x = 0.0f;
					}
				}
			}

			// The last resort is the previous direction; if that also fails, no move is made this
			// update.
			if( !IsValidGridSelection( mGridTileTarget ) || mGridTileTarget == player.mCurrentGridPathNode )
			{
				mCurrentStickDir = mLastStickDir;
				mGridTileTarget = GetTargetGridTile( board, player, mCurrentStickDir.x, mCurrentStickDir.y );
			}

			if( IsValidGridSelection( mGridTileTarget ) && mGridTileTarget != player.mCurrentGridPathNode )
			{
				mLastStickDir = mCurrentStickDir;

				if( GameControl.Zones().SetActorPathToDest( player, mGridTileTarget ) )
				{
					var nextPathNode = player.pathGridNodeNext;
					if( nextPathNode != null )
					{
						mGridTileDest = mGridTileTarget;
						player.SetGoalPosition( nextPathNode.GetGraphPosition( player.mUseCenterOfMass ) );
						// PlayerTookAction is broadcast only when the ability charges a turn.
						if( ShouldChargeATurnOnUse() )
							MonoSingleton<LbEventSys>.Instance.Broadcast( LbEventID.PlayerTookAction );
					}
				}
			}
		}
	}

	public override bool		NotifyEvent( LbEventID eventID, LbEventData data )
	{
		if( eventID == LbEventID.ActorArrived )
		{
			// Only the linked player's arrival ends the move, and only while the ability is in
			// progress.
			if( IsStatus(Status.InProgress) )
			{
				var	player = GetLinkedActor();
				var	actorEvent = data.AsType<EventActor>();

				if( player != null && actorEvent != null && actorEvent.mSender == player )
				{
					OnUseButtonFinish();
				}
			}
		}

		return( base.NotifyEvent( eventID, data ) );
	}

	protected GridTile			GetTargetGridTile( BoardManager board, Actor player, float dirHorizontal, float dirVertical )
	{
		if( player.mCurrentGridPathNode == null )
		{
			return( null );
		}

		// Only the sign of each input counts. Column drops for left and rises for right; row rises
		// for negative vertical and drops for positive. For example, from column 3, row 5, an
		// input of (0.7, 0.4) gives column 4, row 4.
		int targetCol = player.mCurrentGridPathNode.mGPos.mCol;
		if( dirHorizontal < 0.0f )
		{
			targetCol--;
		}
		else if( dirHorizontal > 0.0f )
		{
			targetCol++;
		}
		int targetRow = player.mCurrentGridPathNode.mGPos.mRow;
		if( dirVertical < 0.0f )
		{
			targetRow++;
		}
		else if( dirVertical > 0.0f )
		{
			targetRow--;
		}
		return( board.GetGridTileAtGPos( targetCol, targetRow ) );
	}

	protected void				SendPlayerToDestination( Actor player, GridTile gridTile )
	{
		// When a path is set, the player is sent RunToPos for the first node and
		// ActorStartedMoving is broadcast; otherwise ActorArrived is broadcast at once.
		if( GameControl.Zones().SetActorPathToDest( player, gridTile ) )
		{
			var nextPathNode = player.pathGridNodeNext;
			if( nextPathNode != null )
			{
				MonoSingleton<LbEventSys>.Instance.SendTo(player, LbEventID.RunToPos, nextPathNode.GetGraphPosition(player.mUseCenterOfMass));
				GameEventSys.evtActor.Broadcast( LbEventID.ActorStartedMoving, player );
			}
		}
		else
		{
			GameEventSys.evtActor.Broadcast( LbEventID.ActorArrived, player );			
		}
	}
} // HeroAbilityMove

/*
 * Defines the enemy's states: idle, wander, chase, flee, attack, death and move-to-position. Each
 * OnStateUpdate calls decision helpers in a fixed priority order and returns as soon as one
 * reports true. If none does, the state moves the enemy with UpdateMoveToPos or leaves by queueing
 * an internal Exit event. Enter handlers set movement speed from a mood and swap the attached
 * particle effects, always detaching all effects first. Attack pacing is counted by an
 * ActionTracker that gains a point each time the player acts.
 */
using UnityEngine;

public class EnemyStateIdle : ActorState
{
	/// <summary>
	/// Delay passed to the think timer between mood re-evaluations in the idle state.
	/// </summary>
	protected const float				mcThinkDelay = 0.015f;

	protected LbUtilTimer				mThinkTimer = new LbUtilTimer();

	// *** Callback

	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		ActorEnemy enemy = GetEnemy();

		// Clears leftover effects and any path so the enemy stands still, then arms the think
		// timer so the first mood re-roll waits one delay.
		GameControl.GameVFX().DetachAllVFX( enemy );
		enemy.ResetPathFollowing();
		mThinkTimer.SetExpireDuration( mcThinkDelay );
	}

	public override void		OnStateUpdate()
	{
		ActorEnemy	enemy = GetEnemy();
		// A dead enemy makes no decisions here.
		if( !enemy.IsAlive() )
		{
			return;
		}

		// Validate whether we want to attack
		if( MakeFleeDecision( enemy ) )
		{
			return;
		}

		// Flee and attack are checked on every update, ahead of the timer, so they can react at
		// once; a true result ends this update.
		if( MakeAttackActorDecision( enemy ) )
		{
			return;
		}

		// We blindly think every mcThinkDelay ...
		if( mThinkTimer.IsTimerExpired() )
		{
			// The timer is re-armed before deciding, so the next think comes one delay later
			// whichever branch is taken.
			mThinkTimer.SetExpireDuration( mcThinkDelay );

			// The mood is re-rolled first, then flee, chase and wander are tried in that order; if
			// none applies, the enemy stays idle until the next think.
			enemy.ChooseCurrentMood();
			if( MakeFleeDecision( enemy ) )
			{
				return;
			}
			else if( MakeChaseTargetDecision( enemy ) )
			{
				return;
			}
			else if( MakeWanderDecision( enemy ) )
			{
				return;
			}
		}

	} // OnStateUpdate

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
	} // OnStateExit
} // EnemyStateIdle

public class EnemyStateWander : ActorStateMoveToPos
{
	// *** Callback

	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		ActorEnemy	enemy = GetEnemy();

		GameControl.GameVFX().DetachAllVFX( enemy );
		// Speed comes from the Wander mood, and an attention span is started that
		// MakeAttentionSpanDecision checks later.
		enemy.SetMovementSpeed( Actor.Mood.Wander );
		SetAttentionSpan( enemy );
	}

	public override void		OnStateUpdate()
	{
		ActorEnemy	enemy = GetEnemy();
		// Unlike idle, this state tests attack before flee.
		if( MakeAttackActorDecision( enemy ) )
		{
			return;
		}

		// Validate whether we want to flee
		if( MakeFleeDecision( enemy ) )
		{
			return;
		}

		if( MakeAttentionSpanDecision() )
		{
			return;
		}

		UpdateMoveToPos( enemy );

		// At the end of a wander leg, or when the next node is blocked, a new wander target is
		// sought; if none is set, Exit is queued.
		if( enemy.HasArrivedAtPathDestination() ||
			enemy.NextPathNodeBlocked() )
		{
			if( !MakeWanderDecision( enemy ) )
			{
				QueueInternalEvent( LbEventID.Exit, null );
			}
		}
	} // OnStateUpdate

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
	} // OnStateExit
} // EnemyStateWander
	
public class EnemyStateChase : ActorStateMoveToPos
{
	// *** Callback

	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		ActorEnemy	enemy = GetEnemy();

		enemy.SetMovementSpeed( Actor.Mood.Aggressive );
		SetAttentionSpan( enemy );
		GameControl.GameVFX().DetachAllVFX( enemy );
		// These effects are attached after DetachAllVFX, so only the two chase effects remain on
		// the enemy.
		GameControl.GameVFX().AttachParticleSystemByName( enemy, "FX_EnemyChaseState" );
		GameControl.GameVFX().AttachParticleSystemByName( enemy, "FX_Enemy_ChaseTrail" );
	}

	public override void		OnStateUpdate()
	{
		ActorEnemy	enemy = GetEnemy();

		// Validate whether we want to flee
		if( MakeFleeDecision( enemy ) )
		{
			return;
		}

		if( MakeAttentionSpanDecision() )
		{
			return;
		}

		// The enemy attacks or re-targets only while its mood is still Aggressive; otherwise it
		// keeps moving along its current path.
		if( enemy.mMood == Actor.Mood.Aggressive )
		{
			if( !MakeAttackActorDecision( enemy ) )
			{
				MakeChaseTargetDecision( enemy );
			}
		}

		// Losing the target ends the chase before any further movement this update.
		if( !enemy.HaveTarget() )
		{
			QueueInternalEvent( LbEventID.Exit, null );
			return;
		}

		UpdateMoveToPos( enemy );

	} // OnStateUpdate

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
		ActorEnemy	enemy = GetEnemy();

		// Removes the chase effects attached on enter.
		GameControl.GameVFX().DetachAllVFX( enemy );
	} // OnStateExit
} // EnemyStateChase

public class EnemyStateFlee : ActorStateMoveToPos
{
    // *** Data
    protected GridPos                   mGPosMin = new GridPos();
    /// <summary>
    /// Grid bounds of the chosen flee quadrant, filled by BoardQuadrantToGPos each time a
    /// destination is picked.
    /// </summary>
    protected GridPos                   mGPosMax = new GridPos();

    // *** Callback
    public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		ActorEnemy enemy                        = GetEnemy();

		enemy.SetMovementSpeed( Actor.Mood.Flee );
        // A destination is picked once on entry and again each time the enemy arrives.
        SelectDestination();

		GameControl.GameVFX().DetachAllVFX( enemy );
		GameControl.GameVFX().AttachParticleSystemByName( enemy, "FX_Enemy_EnterFlee" );

		// The flee effect differs depending on TargetIsScary.
		if( TargetIsScary() )
		{
			GameControl.GameVFX().AttachParticleSystemByName( enemy, "FX_Enemy_FleeRalrafenMode" );
		}
		else
		{
			GameControl.GameVFX().AttachParticleSystemByName( enemy, "FX_Enemy_Flee" );
		}
	}

	public override void		OnStateUpdate()
	{
        ActorEnemy enemy                        = GetEnemy();

        // Validate whether we want to attack
		if( MakeAttackActorDecision( enemy ) )
		{
			return;
		}

		// Fleeing lasts only while the target stays scary; after that, Exit is queued.
		if( !TargetIsScary() )
		{
			QueueInternalEvent( LbEventID.Exit, null );
			return;
		}

		UpdateMoveToPos( enemy );

		// A fresh quadrant is picked on arrival, so the enemy keeps moving while the threat
		// remains.
		if( enemy.HasArrivedAtPathDestination() )
		{
            SelectDestination();
		}
	} // OnStateUpdate

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
		ActorEnemy enemy                        = GetEnemy();

		GameControl.GameVFX().DetachAllVFX( enemy );
	} // OnStateExit

    // *** Scripting Methods
    protected void              SelectDestination( )
    {
		Actor actor                             = GetActor();
		// With no target, the enemy flees relative to its own position.
		Actor target                            = actor.HaveTarget() ? actor.mTargetActor : actor;

		if( target != null )
		{
            // The int overload of Range returns 0 to 99, so each of the two candidate quadrants
            // has an even chance.
            int randNum                         = UnityEngine.Random.Range( 0, 100 );
            BoardQuadrant fleeQuadrant          = BoardQuadrant.Quadrant1;
            BoardQuadrant targetQuadrant        = DetermineBoardQuadrant( target );

		    // Each target quadrant maps to two other quadrants, never its own. For example, a
		    // target in Quadrant3 with randNum 72 gives Quadrant4. If no case matches, Quadrant1
		    // is used.
		    switch( targetQuadrant )
		    {
		    case BoardQuadrant.Quadrant1:
		        fleeQuadrant = randNum < 50 ? BoardQuadrant.Quadrant2 : BoardQuadrant.Quadrant4;
		        break;

		    case BoardQuadrant.Quadrant2:
		        fleeQuadrant = randNum < 50 ? BoardQuadrant.Quadrant1 : BoardQuadrant.Quadrant3;
		        break;

		    case BoardQuadrant.Quadrant3:
		        fleeQuadrant = randNum < 50 ? BoardQuadrant.Quadrant2 : BoardQuadrant.Quadrant4;
		        break;

		    case BoardQuadrant.Quadrant4:
		        fleeQuadrant = randNum < 50 ? BoardQuadrant.Quadrant1 : BoardQuadrant.Quadrant3;
		        break;
		    }

		    // The quadrant's min and max grid positions bound the random path node the active zone
		    // chooses.
		    BoardQuadrantToGPos( fleeQuadrant, ref mGPosMin, ref mGPosMax );
		    if( GameControl.ActiveZone().SetPathToRandomNode ( actor, mGPosMin.mCol, mGPosMin.mRow, mGPosMax.mCol, mGPosMax.mRow ) )
		    {
		    }
		}
    }
} // EnemyStateFlee

public class EnemyStateAttack : ActorState
{
    // *** Data
	protected ActionTracker mAttackTracker = new ActionTracker();

	// *** Callback

	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		ActorEnemy enemy = GetEnemy();
		// The tracker is paced by the enemy's turn-based and real-time attack timers.
		mAttackTracker.Init( enemy.mTurnBasedAttackTimer, enemy.mRealTimeAttackTimer );

		// Give one ActionPoint in advance
		mAttackTracker.AwardActionPoint( true );
	}

	public override void		OnStateUpdate()
	{
		ActorEnemy enemy = GetEnemy();

		// Validate whether we want to flee
		if( MakeFleeDecision( enemy ) )
		{
			return;
		}

		// The trigger is cleared on every update, so DoAttack is set only on the update in which
		// an attack happens.
		enemy.mAnimSequencer.ClearTrigger( "DoAttack" );

        enemy.UpdateMoveToPositionGoal();

		// Auto go out of attack state if there is no target!
		if( !enemy.HaveTarget() || !enemy.IsWithinAttackRange() )
		{
			QueueInternalEvent( LbEventID.Exit, null );
		}
		else if( mAttackTracker.CanTakeAction() )
		{
			// An attack plays the animation, kills the target outright and then spends the action
			// point; the next attack waits until CanTakeAction is true again.
			enemy.mAnimSequencer.TriggerBool(
			    "DoAttack",
			    true,
			    GameAnimSequencer.Mode.Default
			);
			enemy.mTargetActor.Kill();
			mAttackTracker.MarkHasTakenAction();
		}
	}

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
		GetEnemy().mAnimSequencer.ClearTrigger( "DoAttack" );
	}

	public override bool		NotifyEvent( LbEventID eventID, LbEventData data = null )
	{
		if( eventID == LbEventID.PlayerTookAction )
		{
			// Each PlayerTookAction adds a point, passing false rather than the true used for the
			// advance point on enter; this handler always returns false.
			mAttackTracker.AwardActionPoint( false );
		}
		return( false );
	}
}

public class EnemyStateDeath : ActorStateDeath
{
	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		// Base death handling runs first, then LootBag enemies drop loot, then effects are
		// removed.
		base.OnStateEnter( eventID, data );

		ActorEnemy enemy = GetEnemy();
		if( enemy != null && enemy.IsEnemyBehavior( ActorEnemy.EnemyBehavior.LootBag ) )
		{
			GameControl.Zones().DropEnemyLoot( enemy );
		}

		GameControl.GameVFX().DetachAllVFX( enemy );
	} // OnStateEnter

	public override void		OnStateUpdate()
	{
		base.OnStateUpdate();
	} // OnStateUpdate

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
		base.OnStateExit( eventID, data );
	} // OnStateExit

	// Stop neighbors from moving toward this pos
	private void        HaltNeighbor( int col, int row )
	{
		GridTile                neighborTile    = GameControl.Board().GetGridTileAtGPos( col, row );
		if( neighborTile != null )
		{
			Actor               actor           = neighborTile.assignedActor;
			if( actor != null && actor.type == Actor.Type.Enemy )
			{
				GridTile        destTile        = actor.PeekAtNextGridTilePathNode();
				// Only an enemy whose next path node is this actor's current tile has its action
				// points reset.
				if( destTile != null && destTile == GetActor().mCurrentGridPathNode )
				{
					actor.ResetActionPoints();
				}
			}
		}
	} // HaltNeighbor

} // EnemyStateDeath

public class EnemyStateMoveToPos : ActorStateMoveToPos
{
	protected LbUtilTimer	mPauseTimer = new LbUtilTimer();

    // *** Callback

	public override void		OnStateEnter( LbEventID eventID, LbEventData data )
	{
		base.OnStateEnter( eventID, data );

		// The pause timer is reset on every entry, and OnStartedMoving is called after the base
		// enter.
		mPauseTimer.ResetTimer();
		MonoSingleton<AppConfig>.Instance.AudioSystem.Play( "GenericEnemyWalk", false, 0.0f, false );
		GetEnemy().OnStartedMoving();
	}

	public override void		OnStateUpdate()
	{
        ActorEnemy	enemy						= GetEnemy();

		// Validate whether we want to flee
		if( MakeFleeDecision( enemy ) )
		{
			return;
		}

		// The flee check comes before the base movement update, so a flee decision skips movement
		// for this update.
		base.OnStateUpdate();

		if( enemy.mMood == Actor.Mood.Aggressive )
		{
			if( MakeAttackActorDecision( enemy ) )
			{
				return;
			}
		
			MakeChaseTargetDecision( enemy );
		}

		// Arrival is signalled with an internal ActorArrived event rather than Exit.
		if( enemy.HasArrivedAtPathDestination() )
		{
			QueueInternalEvent( LbEventID.ActorArrived, null );
		}
	}

	public override void		OnStateExit( LbEventID eventID, LbEventData data )
	{
		base.OnStateExit( eventID, data );
	}

} // EnemyStateMoveToPos

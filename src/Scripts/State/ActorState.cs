/*
 * Base state for actor state machines, holding decision helpers that subclasses share. Each
 * Make...Decision method checks the actor's conditions in order and returns false at the first one
 * that fails; when all pass it queues an internal event (mostly high priority) and returns what
 * the queue call reports. GetActor finds the owning Actor once by searching up from the machine's
 * game object and caches it. The quadrant helpers split the level grid at half its columns and
 * rows, using LevelData dimensions. The empty enter, update and exit overrides let subclasses
 * override only what they need.
 */
using System;
using UnityEngine;

public class ActorState : LbState
{
    /// <summary>
    /// Q1 covers columns 0..c/2 and rows 0..r/2, Q2 columns c/2..c and rows 0..r/2, Q3 columns
    /// c/2..c and rows r/2..r, and Q4 columns 0..c/2 and rows r/2..r.
    /// </summary>
    public enum BoardQuadrant
    {
        Quadrant1,
        Quadrant2,
        Quadrant3,
        Quadrant4,
    };

    protected Actor parentActor;
    /// <summary>
    /// One buffer reused by MakeAttackTileDecision, which has NextPathNodeBlocked fill it on each
    /// call.
    /// </summary>
    protected PathNodeBlocker mBlockerResults = new PathNodeBlocker();
    /// <summary>
    /// SetAttentionSpan sets the duration that MakeAttentionSpanDecision later polls.
    /// </summary>
    protected LbUtilTimer mAttentionSpanTimer = new LbUtilTimer();

    public Actor GetActor()
    {
        // If no Actor is found, the field stays null and the search runs again on the next call.
        if (parentActor == null)
        {
            parentActor = LbUtil.GetComponentInParents<Actor>(mParentMachine.gameObject);
        }
        return parentActor;
    }

    public ActorEnemy GetEnemy()
    {
        return GetActor() as ActorEnemy;
    }

    //
    // Aquire a target
    //
    public bool AcquireTarget(Actor actor)
    {
        // Only an enemy with no target tries to pick a hero. Any actor that already has a target,
        // or that is not an enemy, gets true even if it has no target.
        if (!actor.HaveTarget())
        {
            if (actor.type == Actor.Type.Enemy)
            {
                return (GameControl.ActiveZone().SetActorTarget(actor, Actor.Type.Hero));
            }
        }
        return true;
    }

    //
    // Returns TRUE if the actor's target is scary
    //
    public bool TargetIsScary()
    {
        Actor actor = GetActor();
        if (actor.HaveTarget())
        {
            ActorHero actorHero = actor.mTargetActor as ActorHero;
            if (actorHero != null)
            {
                // Only a RalraFen hero target counts as scary.
                if (actorHero.mHeroType == ActorHero.HeroType.RalraFen)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //
    // Set attention span timer
    //
    public void SetAttentionSpan(ActorEnemy enemy)
    {
        // An attention span of zero or less falls back to 3.
        mAttentionSpanTimer.SetExpireDuration((enemy.mAttentionSpan > 0) ? enemy.mAttentionSpan : 3);
    }

    //
    // Evaluates the attention span timer and reports
    // back to indicate when the attention span is exhausted
    //
    public bool MakeAttentionSpanDecision()
    {
        if (mAttentionSpanTimer.IsTimerExpired())
        {
            return (QueueHighPriorityInternalEvent(LbEventID.Exit));
        }
        return false;
    }

    public bool MakeWanderDecision(Actor actor)
    {
        // Every Make...Decision method first requires the actor to be on the board.
        if (!actor.IsOnGameBoard())
        {
            return false;
        }
        if (GameControl.ActiveZone().SetPathToRandomNode(actor))
        {
            return (QueueHighPriorityInternalEvent(LbEventID.ActorPatrol));
        }
        return false;
    }

    public bool MakeFleeDecision(Actor actor)
    {
        if (!actor.IsOnGameBoard())
        {
            return false;
        }
        // An enemy that can't pick a target never flees, even in Flee mood.
        if (!AcquireTarget(actor))
        {
            return false;
        }
        // Flight comes from either a scary target or Flee mood. The two branches queue the same
        // event.
        if (TargetIsScary())
        {
            return QueueHighPriorityInternalEvent(LbEventID.ActorFlee);
        }
        else if (actor.mMood == Actor.Mood.Flee)
        {
            return (QueueHighPriorityInternalEvent(LbEventID.ActorFlee));
        }
        return false;
    }

    public bool MakeChaseTargetDecision(Actor actor)
    {
        if (!actor.IsOnGameBoard())
        {
            return false;
        }
        if (actor.mMood != Actor.Mood.Aggressive)
        {
            return false;
        }
        // The actor retargets and repaths when it has no target or its target has moved. The
        // target is checked again below because that lookup may not find one.
        if (!actor.HaveTarget() || actor.HasTargetMoved())
        {
            GameControl.ActiveZone().SetActorTargetAndPath(Actor.Type.Hero, actor);
        }
        if (actor.HaveTarget())
        {
            // Chase is queued at normal priority, unlike the other decisions.
            return (QueueInternalEvent(LbEventID.ActorChase));
        }
        return false;
    }

    public bool MakeAttackActorDecision(Actor actor)
    {
        if (!actor.IsOnGameBoard())
        {
            return false;
        }
        if (!AcquireTarget(actor))
        {
            return false;
        }
        if (actor.IsWithinAttackRange())
        {
            return (QueueHighPriorityInternalEvent(LbEventID.Attack));
        }
        return false;
    }

    public bool MakeAttackTileDecision(Actor actor)
    {
        if (!actor.IsOnGameBoard())
        {
            return false;
        }
        if (actor.CanTakeAction())
        {
            if (actor.NextPathNodeBlocked(ref mBlockerResults))
            {
                // Only a blocker that is a tile triggers AttackTile. Other blockers are ignored.
                if (mBlockerResults.mBlockerTile != null)
                {
                    return (QueueHighPriorityInternalEvent(LbEventID.AttackTile));
                }
            }
        }
        return false;
    }

    public BoardQuadrant DetermineBoardQuadrant(Actor actor)
    {
        int columns = MonoSingleton<LevelData>.Instance.Columns();
        int rows = MonoSingleton<LevelData>.Instance.Rows();
        GridPos gpos = actor.pathGridNodeCurrent.mGPos;
        // Example with 10 columns and 8 rows: (7,2) fails the Q1 range and matches Q2. Positions
        // that match none of the first three ranges fall through to Q4.
        if (gpos.InRange(0, columns / 2, 0, rows / 2))
        {
            return BoardQuadrant.Quadrant1;
        }
        else if (gpos.InRange(columns / 2, columns, 0, rows / 2))
        {
            return BoardQuadrant.Quadrant2;
        }
        else if (gpos.InRange(columns / 2, columns, rows / 2, rows))
        {
            return BoardQuadrant.Quadrant3;
        }
        else
        {
            return BoardQuadrant.Quadrant4;
        }
    }

    /// <summary>
    /// Writes the same bounds that DetermineBoardQuadrant tests into min and max through Set. A
    /// value outside the enum leaves both untouched.
    /// </summary>
    public void BoardQuadrantToGPos(BoardQuadrant quadrant, ref GridPos min, ref GridPos max)
    {
        int columns = MonoSingleton<LevelData>.Instance.Columns();
        int rows = MonoSingleton<LevelData>.Instance.Rows();
        switch (quadrant)
        {
            case BoardQuadrant.Quadrant1:
                {
                    min.Set(0, 0);
                    max.Set(columns / 2, rows / 2);
                }
                break;
            case BoardQuadrant.Quadrant2:
                {
                    min.Set(columns / 2, 0);
                    max.Set(columns, rows / 2);
                }
                break;
            case BoardQuadrant.Quadrant3:
                {
                    min.Set(columns / 2, rows / 2);
                    max.Set(columns, rows);
                }
                break;
            case BoardQuadrant.Quadrant4:
                {
                    min.Set(0, rows / 2);
                    max.Set(columns / 2, rows);
                }
                break;
        }
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
    }

    public override void OnStateUpdate()
    {
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
    }
};

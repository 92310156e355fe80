/*
 * Moves an actor node by node along its path. Entry takes the first target from the event data.
 * Each update advances toward the current goal, and on arrival it takes the next path node as the
 * new goal or, with no path left, broadcasts and queues ActorArrived. SetNextMoveToPos snaps each
 * move to one axis, sets facing and counts down the actor's per-move step cost.
 */
using UnityEngine;

public class ActorStateMoveToPos : ActorState
{
    #region Member Attributes

    /// <summary>
    /// Reloaded from mGridCellsPerMove and decremented once per accepted goal.
    /// </summary>
    protected int mStepsRemaining = 0;
    protected bool mMoveInitiated = false;

    protected Vector3 mMoveToPos = new Vector3();

    #endregion

    #region Public Methods

    public bool SetFirstMoveToPos(Vector3 pos)
    {
        mMoveInitiated = false;
        SetNextMoveToPos(pos);
        return true;
    }

    public bool SetNextMoveToPos(Vector3 pos)
    {
        Actor actor = GetActor();

        // Normalize the requested position
        Vector3 moveToPos = actor.PositionNormalizeZ(pos);

        // Get the distance to our requested position
        Vector3 diffVec = LbUtil.ZEROCLAMP(moveToPos - actor.mXform.position);

        // Ensure that we're strictly moving in one primary direction
        if (Mathf.Abs(diffVec.x) >= Mathf.Abs(diffVec.y))
        {
            diffVec.y = 0.0f;
        }
        else if (Mathf.Abs(diffVec.y) >= Mathf.Abs(diffVec.x))
        {
            diffVec.x = 0.0f;
        }

        // Head the correct way
        if (diffVec.x > 0.0f)
        {
            actor.facing = Actor.Facing.Right;
        }
        else if (diffVec.x < 0.0f)
        {
            actor.facing = Actor.Facing.Left;
        }
        else if (diffVec.y > 0.0f)
        {
            actor.facing = Actor.Facing.Up;
        }
        else
        {
            actor.facing = Actor.Facing.Down;
        }

        bool update = false;
        // After the first goal, a new goal is accepted only if it differs from the last one. A
        // repeated position returns false and uses no steps.
        if (!mMoveInitiated)
        {
            mMoveInitiated = true;
            mStepsRemaining = actor.mGridCellsPerMove;
            update = true;
        }
        else if (LbUtil.ZEROCLAMP(mMoveToPos - moveToPos) != Vector3.zero)
        {
            // Realtime mode reloads the count before the decrement.
            if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.Realtime)
            {
                mStepsRemaining = actor.mGridCellsPerMove;
            }
            update = true;
        }
        if (update)
        {
            actor.SetGoalPosition(moveToPos);
            mMoveToPos = moveToPos;
            // Have we reached our step cost?
            if (mStepsRemaining > 0)
            {
                mStepsRemaining--;
            }
            else
            {
                mStepsRemaining = actor.mGridCellsPerMove;
                actor.MarkHasTakenAction();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same step as OnStateUpdate, but it feeds the next node without checking IsFollowingPath and
    /// never reports arrival.
    /// </summary>
    public void UpdateMoveToPos(Actor actor)
    {
        if (actor.UpdateMoveToPositionGoal())
        {
            actor.mAnimSequencer.TriggerInt("facing", (int) actor.facing);
        }
        else
        {
            PathNode nextNode = actor.pathGridNodeNext;
            if (nextNode != null)
            {
                SetNextMoveToPos(nextNode.GetGraphPosition(actor.mUseCenterOfMass));
            }
        }
    }

    #endregion

    #region LbState Overrides

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        // Requires event data carrying mvParam.
        SetFirstMoveToPos(data.mvParam);
    }

    public override void OnStateUpdate()
    {
        Actor actor = GetActor();
        if (actor.UpdateMoveToPositionGoal())
        {
            actor.mAnimSequencer.TriggerInt("facing", (int)actor.facing);
        }
        else
        {
            if (actor.IsFollowingPath())
            {
                PathNode nextNode = actor.pathGridNodeNext;
                if (nextNode != null)
                {
                    SetNextMoveToPos(nextNode.GetGraphPosition(actor.mUseCenterOfMass));
                }
            }
            else
            {
                GameEventSys.evtActor.Broadcast(LbEventID.ActorArrived, actor);
                QueueInternalEvent(LbEventID.ActorArrived);
            }
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        Actor actor = GetActor();
        actor.mAnimSequencer.TriggerIdle();
    }

    #endregion
};

/*
 * Running form of the move-to-position state. It sets run speed and the running flag on entry and
 * lets the base class move it on each update. Exit resets movement and clears running.
 */
using UnityEngine;

public class ActorStateHeroRunToPos : ActorStateMoveToPos
{
    #region LbState Overrides

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        base.OnStateEnter(eventID, data);

        Actor actor = GetActor();
        actor.SetMovementSpeed(actor.mSpeedRun);
        actor.running = true;
    }

    public override void OnStateUpdate()
    {
        // Perform movement
        base.OnStateUpdate();

        Actor actor = GetActor();
        // A blocked next node ends the run early as an arrival, both broadcast and queued.
        if (actor.NextPathNodeBlocked())
        {
            GameEventSys.evtActor.Broadcast(LbEventID.ActorArrived, actor);
            QueueInternalEvent(LbEventID.ActorArrived);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        Actor actor = GetActor();
        actor.ResetMovement();
        actor.running = false;
        base.OnStateExit(eventID, data);
    }

    public override bool NotifyEvent(LbEventID eventID, LbEventData data = null)
    {
        if (eventID == LbEventID.RunToPos)
        {
            // A RunToPos event received mid-run redirects the actor without re-entering the state.
            SetNextMoveToPos(data.mvParam);
        }
        return false;
    }

    #endregion
};

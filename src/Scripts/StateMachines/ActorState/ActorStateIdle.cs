/// <summary>
/// Waits for something to do. A dead actor does nothing, a zone scroll queues ZoneScrollBegin, and
/// an actor with a path and a next node queues MoveToPos, carrying that node's position in the
/// shared event data buffer.
/// </summary>
public class ActorStateIdle : ActorState
{
    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
    }

    public override void OnStateUpdate()
    {
        Actor actor = GetActor();

        if (!actor.IsAlive())
        {
            return;
        }

        if (GameControl.Board().IsBoardModeSet(Game.BoardMode.ZoneScroll))
        {
            QueueInternalEvent(LbEventID.ZoneScrollBegin);
        }
        else if (actor.IsFollowingPath())
        {
            PathNode nextNode = actor.pathGridNodeNext;
            if (nextNode != null)
            {
                LbEventSys.msDataBuffer.mvParam = nextNode.GetGraphPosition(actor.mUseCenterOfMass);
                QueueInternalEvent(LbEventID.MoveToPos, LbEventSys.msDataBuffer);
            }
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
    }
};

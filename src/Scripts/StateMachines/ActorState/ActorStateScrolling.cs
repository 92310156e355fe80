public class ActorStateScrolling : ActorState
{
    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
    }

    public override void OnStateUpdate()
    {
        // Keep our position aligned until the board is no longer scrolling
        Actor actor = GetActor();
        actor.AlignWithCurrentPathNode();

        // Determine if our position is no longer whithin the game board
        actor.onGameBoard = actor.IsInsideBoardPanel();

        if (!GameControl.Board().IsBoardModeSet(Game.BoardMode.ZoneScroll))
        {
            QueueInternalEvent(LbEventID.ZoneScrollEnd);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        Actor actor = GetActor();
        actor.CalculateBounds();
    }
};

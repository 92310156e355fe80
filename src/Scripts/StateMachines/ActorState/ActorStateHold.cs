public class ActorStateHold : ActorState
{
    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
    }

    /// <summary>
    /// Runs on every update, so the actor is marked as having acted on each tick it stays held.
    /// </summary>
    public override void OnStateUpdate()
    {
        // Since this state mostly does nothing, we can simulate taking an action
        GetActor().MarkHasTakenAction();
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
    }
};

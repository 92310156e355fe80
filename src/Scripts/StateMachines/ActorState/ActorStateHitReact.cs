/// <summary>
/// Plays a hit reaction. Entry tells the actor it was damaged and sets the DoHitReact flag, update
/// queues Exit once the animation finishes, and exit clears that trigger.
/// </summary>
public class ActorStateHitReact : ActorState
{
    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        Actor actor = GetActor();
        actor.OnDamaged();
        actor.mAnimSequencer.TriggerBool("DoHitReact", true);
    }

    public override void OnStateUpdate()
    {
        Actor actor = GetActor();
        if (actor.mAnimSequencer.HasAnimStateFinished())
        {
            QueueInternalEvent(LbEventID.Exit);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        Actor actor = GetActor();
        actor.mAnimSequencer.ClearTrigger("DoHitReact");
    }
};

/// <summary>
/// Plays out an actor's death. Entry starts death on the actor and a 0.15 second timer, update
/// queues Exit once the timer expires, and exit finishes with OnDeathEnd.
/// </summary>
public class ActorStateDeath : ActorState
{
    private const float MaxDeathTimeSecs = 0.15f;

    private LbUtilTimer mTimer = new LbUtilTimer();

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        GetActor().OnDeathBegin();

        mTimer.ResetTimer();
        mTimer.SetExpireDuration(MaxDeathTimeSecs);
    }

    public override void OnStateUpdate()
    {
        if (mTimer.IsTimerExpired())
        {
            QueueInternalEvent(LbEventID.Exit);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        GetActor().OnDeathEnd();
    }
};

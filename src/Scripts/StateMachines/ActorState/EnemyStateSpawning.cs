/*
 * Fades an enemy in on spawn. Entry hides its sprite and starts a 0.9 delay. Once the delay
 * expires, the sprite is shown and blinking begins, which mStarted limits to one time. When
 * blinking completes, Exit is queued, and exit ends the blinking.
 */
using UnityEngine;

public class EnemyStateSpawning : ActorState
{
    protected bool mStarted = false;
    protected LbUtilTimer mStartDelay = new LbUtilTimer();

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        ActorEnemy actor = GetEnemy();
        actor.GetSprite().alpha = 0;
        mStartDelay.SetExpireDuration(0.9f);
        mStarted = false;
    }

    public override void OnStateUpdate()
    {
        ActorEnemy actor = GetEnemy();

        if (mStartDelay.IsTimerExpired() && !mStarted)
        {
            mStarted = true;
            actor.GetSprite().alpha = 1;
            actor.mAnimSequencer.BlinkBegin(3.5f, 0.2f, 1.0f, 5, false);
        }

        if (mStarted && actor.mAnimSequencer.IsBlinkingComplete())
        {
            QueueInternalEvent(LbEventID.Exit);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        ActorEnemy actor = GetEnemy();
        actor.mAnimSequencer.BlinkEnd();
    }
};

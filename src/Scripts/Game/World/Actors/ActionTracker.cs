/*
 * Gates actions by the level's play mode: in turn-based play, AwardActionPoint accumulates points
 * until the requirement is met, and in realtime play, a timer restarted by MarkHasTakenAction must
 * expire. Init stores the mode, the requirement and the delay, and the other methods branch on
 * that stored mode.
 */
using UnityEngine;

public class ActionTracker
{
    protected Game.Flow mGameFlow;
    protected bool mCanTakeAction;

    protected int mActionPoints;
    protected int mActionPointsNeeded = 1;

    protected LbUtilTimer mTimer = new LbUtilTimer();
    protected float mTimerDelay;

    //---
    public int currentActionPoints
    {
        get { return mActionPoints; }
        set { mActionPoints = value; }
    }
    //---
    public virtual void Init (float pointsNeeded, float realtimeDelay)
    {
        Init(Mathf.RoundToInt(pointsNeeded), realtimeDelay);
    }
    //---
    public virtual void Init (int pointsNeeded, float realtimeDelay)
    {
        SetGameFlow(MonoSingleton<LevelData>.Instance.mPlayMode);

        // Negative requirements clamp to zero, and a requirement of zero allows an action straight
        // away.
        mActionPointsNeeded = System.Math.Max(pointsNeeded, 0);

        mTimer.ResetTimer();
        mTimerDelay = realtimeDelay;

        ResetActionStatus();
    }
    //ResetActionStatus is public because Actor uses it to freeze spawners...
    public void ResetActionStatus()
    {
        mActionPoints = 0;
        mCanTakeAction = mActionPointsNeeded == 0 ? true : false;
    }
    //---
    public void SetGameFlow(Game.Flow mode)
    {
        mGameFlow = mode;
    }
    //--
    public void AwardActionPoint(bool GiveFullAward=false)
    {
        // With 3 points needed, the first two awards raise the count to 1 and 2, and the third
        // gives 3 % 3 == 0, so the tracker becomes ready and the count returns to 0; a full award
        // skips the counting.
        if (mGameFlow == Game.Flow.TurnBased)
        {
            if (GiveFullAward)
            {
                mCanTakeAction = true;
                mActionPoints = 0;
            }
            else if (mActionPointsNeeded == 0 || ++mActionPoints % mActionPointsNeeded == 0)
            {
                mCanTakeAction = true;
                mActionPoints = 0;
            }
        }
    }
    //--
    public void MarkHasTakenAction()
    {
        // Awards reset the count to zero when the tracker becomes ready, so this usually reaches
        // zero and clears readiness through ResetActionStatus.
        mActionPoints -= mActionPointsNeeded;
        mActionPoints = Mathf.Max(mActionPoints, 0);

        if (mActionPoints == 0)
        {
            ResetActionStatus();
        }
        mTimer.SetExpireDuration(mTimerDelay);
    }
    public bool CanTakeAction ()
    {
        if (mGameFlow == Game.Flow.Realtime)
        {
            return mTimer.IsTimerExpired();
        }
        return mCanTakeAction;
    }

    public int TurnsTillNextAction()
    {
        return Mathf.Max(mActionPointsNeeded - mActionPoints, 0);
    }
    public float PercentTillNextAction()
    {
        if(mGameFlow == Game.Flow.Realtime)
        {
            // This is the fraction of the wait still left, and it reports 0 when the delay or the
            // requirement is zero.
            return mTimerDelay > 0f ? mTimer.GetTimeRemainingInSecs() / mTimerDelay : 0f;
        }
        return mActionPointsNeeded > 0 ? ((float)(mActionPointsNeeded - mActionPoints)) / ((float)mActionPointsNeeded) : 0f;
    }
}

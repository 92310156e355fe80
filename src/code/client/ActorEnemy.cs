/*
 * An enemy actor: its type, behavior flags and mood weights, with Actor overrides. It can move
 * only when alive and able to act. It picks its mood by a weighted roll over maMoodWeight. Its
 * speed is chosen by mood and then passed through the objective's upgrade calculation.
 */
using UnityEngine;
using System;

public class ActorEnemy : Actor
{
    public enum EnemyType
    {
        UNTYPED,
        Cloud,
        Lock,
        Costly,
        Glasses,
    };

    [Flags]
    public enum EnemyBehavior
    {
        None = 0,
        /// <summary>
        /// A power of two, so flags combine with | and IsEnemyBehavior can test them.
        /// </summary>
        LootBag = 1,
    };

    public EnemyType mEnemyType;
    public EnemyBehavior mEnemyBehavior;
    public float mAttentionSpan;
    public int[] maMoodWeight = new int[mcNumMoods];    // chance of Wander, Aggressive, Flee, Passive; all 0 keeps mMoodDefault

    [NonSerialized]
    public EnemySet.ID mEnemySetID = EnemySet.ID.INVALID;

    public bool IsEnemyBehavior(EnemyBehavior behavior)
    {
        // True when any bit of behavior is set here; None (0) gives false.
        return (mEnemyBehavior & behavior) != 0;
    }

    public override bool CanMove()
    {
        return IsAlive() && CanTakeAction();
    }

    public override int TurnsTillNextAction()
    {
        return mTurnTracker.TurnsTillNextAction();
    }

    public override void ChooseCurrentMood()
    {
        int sumWeights = 0;
        for(int i = 0; i < maMoodWeight.Length; i++)
            sumWeights += maMoodWeight[i];

        mMood = mMoodDefault;
        if(sumWeights <= 0)
            return;

        // Integer Random.Range excludes its maximum, so roll runs 0..sum-1. For weights {1,0,3,0},
        // sum is 4; a roll of 2 becomes 1, stays 1, then -2 at index 2.
        int roll = UnityEngine.Random.Range(0, sumWeights);
        for(int i = 0; i < maMoodWeight.Length; i++)
        {
            roll -= maMoodWeight[i];
            if(roll < 0)
            {
                // Weight index i maps to Mood value i+1, so Mood value 0 is never rolled.
                mMood = (Mood)(i + 1);
                return;
            }
        }
    }

    public override float GetMovementSpeed(Mood moodType)
    {
        float speed = mSpeedMove;
        // Aggressive takes the jog speed, Flee the run speed, and any other mood the move speed.
        if(moodType == Mood.Aggressive)
            speed = mSpeedJog;
        else if(moodType == Mood.Flee)
            speed = mSpeedRun;
        return GameControl.Objectives().CalculateUpgradedSpeed(speed);
    }

    protected override bool SetupAnimSequencer()
    {
        if(!base.SetupAnimSequencer())
            return false;

        mAnimSequencer.Init(mSprite, GetAnimator(), this);
        return true;
    }
}

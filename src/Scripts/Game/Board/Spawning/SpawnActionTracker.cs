using UnityEngine;

/// <summary>
/// Per-zone spawn state machine: Spawning, then WaitingToStartCooldown once the wave's total has
/// spawned, then WaitingToRestartSpawning once the wave's kills are in, then back to Spawning on
/// the next SpawnEnemy call.
/// </summary>
public class SpawnActionTracker
{
    protected int mTotalSpawnCount;
    protected int mTotalSpawnEvents;

    protected int mCurrentWave;
    protected int mCurrentCountPerSpawn;

    public enum Status
    {
        Spawning,
        WaitingToStartCooldown,
        WaitingToRestartSpawning
    }
    protected Status mStatus;
    protected ActionTracker mTurnTracker = new ActionTracker();
    protected ActionTracker mPostWaveTurnTracker = new ActionTracker();
    protected LbUtilTimer mTimer = new LbUtilTimer();

    //---
    public void Reset(BoardZone zone=null)
    {
        mTotalSpawnCount = 0;
        mTotalSpawnEvents = 0;

        // Wave numbers start at 1 in Waves mode and 0 otherwise. The value is passed to every
        // LevelData per-wave getter.
        mCurrentWave = MonoSingleton<LevelData>.Instance.mSpawnMethod == Game.SpawnRate.Waves ? 1 : 0;
        mCurrentCountPerSpawn = MonoSingleton<LevelData>.Instance.GetMinCountPerSpawn(mCurrentWave);

        mStatus = Status.Spawning;
        if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.TurnBased)
        {
            mTurnTracker.Init(MonoSingleton<LevelData>.Instance.GetSpawnTimer(mCurrentWave), 0f);
        }

        ResetActionTimers();
        if (MonoSingleton<LevelData>.Instance.mSpawnMethod == Game.SpawnRate.Waves && zone != null)
        {
            zone.OnNextWaveStarted();   //Spawn Zone will get the OnNextWave() called(AT SOME POINT) and have a chance to drop sparks
        }
    }
    //Called EVERY public TURN and Whenever the CountPerSpawn happens...
    public void ResetActionTimers()
    {
        if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.TurnBased)
        {
            mTurnTracker.MarkHasTakenAction();
        }
        else if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.Realtime)
        {
            if (MonoSingleton<LevelData>.Instance.GetSpawnTimer(mCurrentWave) > 0)
            {
                mTimer.SetExpireDuration(MonoSingleton<LevelData>.Instance.GetSpawnTimer(mCurrentWave));
            }
            else
            {
                mTimer.ResetTimer();
            }
        }
    }
    //--
    public void AwardActionPoint(bool GiveFullAward=false)
    {
        if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.TurnBased)
        {
            mTurnTracker.AwardActionPoint(GiveFullAward);
        }
    }

    //---
    public bool CanSpawnEnemy(int enemiesAliveCount, int enemiesKilledCount)
    {
        if (MonoSingleton<LevelData>.Instance.mSpawnMethod == Game.SpawnRate.Waves)
        {
            if (WaveHasFinshedSpawning())
            {
                // The wave has spawned its total but not all of it is dead yet, so hold spawning.
                // Once kills reach the wave total, the cooldown starts.
                if (enemiesKilledCount < MonoSingleton<LevelData>.Instance.GetWaveCountTotal(mCurrentWave))
                {
                    return false;
                }
                MarkWaveHasEnded();
            }
            // After the last wave ends, this stays false for good, because nothing advances
            // mCurrentWave past mNumberWaves.
            if (WaveHasEnded() && CanStartNextWave() == false)
            {
                return false;
            }
        }
        if(MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.CollectKills))
        {
            // Never keep more enemies alive than the kills still needed to finish the goal.
            if(enemiesAliveCount >= GameControl.Objectives().GetKillsRemaining())
            {
                return false;
            }
        }
        //If we get here than we must be...
        //... not waiting to spawn waves ... either we're in Realtime or Turn Based mode...
        if (enemiesAliveCount < MonoSingleton<LevelData>.Instance.mMaxZombiesPerZone) //... we do want to keep spawning...
        {
            if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.TurnBased)  //... if we're turn based then see if we are ready to spawn...
            {
                return mTurnTracker.CanTakeAction();
            }
            else if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.Realtime) //... if we're not turn based then see if the timer is expired...
            {
                // Both checks are needed: an expired timer that is not on does not allow a spawn.
                return mTimer.IsTimerOn() && mTimer.IsTimerExpired();
            }
        }
        // Reached when the zone is at mMaxZombiesPerZone or the play mode is neither flow.
        return false;
    }
    //---
    public void SpawnEnemy(BoardZone zone, int enemiesAliveCount, int enemiesKilledCount)
    {
        //If this is our first Spawn Enemy event for a new wave then let's let refill check which unused sparks(for this wave) we have left to build from...
        // we do this because we might start putting sparks into the board before the last enemy dies in the other wave...
        if(MonoSingleton<LevelData>.Instance.mSpawnMethod == Game.SpawnRate.Waves && WaveHasEnded())
        {
            // This must run before GetCountPerSpawn below, because it resets the count to the new
            // wave's minimum.
            MarkNextWaveHasStarted();
            zone.OnNextWaveStarted();
        }
        int numToSpawn = GetCountPerSpawn();
        // The loop counts from the alive total, so the zone cap limits it to free slots. Example:
        // 3 alive, 4 per spawn, cap 5 gives attempts at 3 and 4 only.
        for (int i = enemiesAliveCount, spawnCount = enemiesAliveCount + numToSpawn; i < spawnCount; ++i)
        {
            if (i < MonoSingleton<LevelData>.Instance.mMaxZombiesPerZone)
            {
                var enemy = zone.SpawnActor(Actor.Type.Enemy);
                if (enemy != null)
                {
                    // A failed SpawnActor still uses up a loop pass but does not count toward the
                    // wave total.
                    mTotalSpawnCount++;
                }
                if (MonoSingleton<LevelData>.Instance.mSpawnMethod == Game.SpawnRate.Waves)
                {
                    //Quit to the caller as soon as we hit this spawn count for this round... this does two things
                    //1. we don't do any more spawning for this progression
                    //2. this allows us to run all the code just above to get ready for the next round...
                    if (mTotalSpawnCount >= MonoSingleton<LevelData>.Instance.GetWaveCountTotal(mCurrentWave))
                    {
                        MarkWaveHasFinshedSpawning();
                        // Returning here skips ResetActionTimers and event counting. The cooldown
                        // timer is set later by MarkWaveHasEnded.
                        return;
                    }
                }
            }
        }
        //If we get here then it means we did NOT quit because we ended the current wave... so do the count per spawn stuff...
        ResetActionTimers();
        mTotalSpawnEvents++;

        //For waves we need to increment the number of enemies to spawn per spawn event based on the spawn count...
        int incAfterNumSpawnEvents = MonoSingleton<LevelData>.Instance.GetIncCountPerSpawnAfterXSpawns(mCurrentWave);
        // The count grows by one every Nth spawn event and is held within the wave's min and max.
        // Example: N=3 bumps it after events 3, 6 and 9. N of 0 or less never bumps it.
        if (incAfterNumSpawnEvents > 0 && (mTotalSpawnEvents % incAfterNumSpawnEvents == 0))
        {
            mCurrentCountPerSpawn = Mathf.Clamp(++mCurrentCountPerSpawn,
                                                MonoSingleton<LevelData>.Instance.GetMinCountPerSpawn(mCurrentWave),
                                                MonoSingleton<LevelData>.Instance.GetMaxCountPerSpawn(mCurrentWave));
        }
    }

    public int GetCurrentWave()
    {
        return mCurrentWave;
    }

    public Game.SpawnWaveID GetCurrentWaveID()
    {
        // This assumes SpawnWaveID values line up with the wave numbers.
        return (Game.SpawnWaveID)mCurrentWave;
    }

    public int GetCountPerSpawn()
    {
        return mCurrentCountPerSpawn;
    }

    public int TurnsTillNextSpawn()
    {
        return mTurnTracker.TurnsTillNextAction();
    }

    //---
    private bool WaveHasFinshedSpawning()
    {
        return mStatus == Status.WaitingToStartCooldown;
    }
    //---
    private bool WaveHasEnded()
    {
        return mStatus == Status.WaitingToRestartSpawning;
    }

    private bool CanStartNextWave()
    {
        return mCurrentWave < MonoSingleton<LevelData>.Instance.mNumberWaves;
    }
    //---
    private void MarkWaveHasFinshedSpawning()
    {
        mStatus = Status.WaitingToStartCooldown;
    }
    //---
    private void MarkWaveHasEnded()
    {
        mStatus = Status.WaitingToRestartSpawning;

        if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.TurnBased)
        {
            // If the cooldown is 0 turns, ResetActionStatus makes the tracker ready at once.
            mTurnTracker.Init(MonoSingleton<LevelData>.Instance.GetSpawnTimerWaveCooldown(mCurrentWave), 0f);  //Allow action with ZERO points needed...
        }
        else if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.Realtime)
        {
            mTimer.SetExpireDuration(MonoSingleton<LevelData>.Instance.GetSpawnTimerWaveCooldown(mCurrentWave));
        }
    }
    //---
    private void MarkNextWaveHasStarted()
    {
        mStatus = Status.Spawning;
        // The cap keeps per-wave lookups within msMaxWaves even if more waves are started.
        mCurrentWave = Mathf.Min(++mCurrentWave, LevelData.msMaxWaves);
        if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.TurnBased)
        {
            mTurnTracker.Init(MonoSingleton<LevelData>.Instance.GetSpawnTimer(mCurrentWave), 0f);
        }
        else if (MonoSingleton<LevelData>.Instance.mPlayMode == Game.Flow.Realtime)
        {
            if (MonoSingleton<LevelData>.Instance.GetSpawnTimer(mCurrentWave) > 0)
            {
                mTimer.SetExpireDuration(MonoSingleton<LevelData>.Instance.GetSpawnTimer(mCurrentWave));
            }
            else
            {
                mTimer.ResetTimer();
            }
        }
        //Reset Somethings For This Zone...
        mTotalSpawnCount = 0;
        mTotalSpawnEvents = 0;
        mCurrentCountPerSpawn = MonoSingleton<LevelData>.Instance.GetMinCountPerSpawn(mCurrentWave);
    }
}

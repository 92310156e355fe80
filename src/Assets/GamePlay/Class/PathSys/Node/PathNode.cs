/*
 * Gives graph nodes an on/off flag and a spawner id, holds whatever tile or actor blocks a node,
 * and keeps a fixed-size slot array of nodes in PathNodeTracker. The tracker switches a node on
 * when it is tracked and off when it is untracked or cleared. Its active and visible counts change
 * only when Clear, ActivateAll or one of the Sync methods runs. TrackNode and UntrackNode leave
 * the counts until the next Sync call. NextNode and CurrentNode share one cursor, mNextIndex,
 * which walks the tracked slots in a loop.
 */
using UnityEngine;
using Game;

[AddComponentMenu("GamePlay Systems/MatchZ/Path/Path Node")]
public class PathNode : LbGraphNode
{
    [System.NonSerialized] public bool mbNodeOn = false;

    [System.NonSerialized]
	public SpawnerID mSpawnerID;

	public PathNode() { }

	/// <summary>
	/// Sets the flag and returns the new value, so a caller such as SyncActiveBySpawnWave can
	/// switch a node and test it in one step.
	/// </summary>
	public bool NodeOn( bool isOn )
	{
        mbNodeOn = isOn;

		return mbNodeOn;
	}

    public bool IsNodeOn() { return mbNodeOn; }

    public override void Awake()
    {
        base.Awake();
    }
}

public class PathNodeBlocker
{
    [System.NonSerialized]
    public GameTile mBlockerTile = null;
    [System.NonSerialized]
    public Actor    mBlockerActor = null;

    public PathNodeBlocker()
    {
    }

    public void Reset()
    {
        mBlockerTile     = null;
        mBlockerActor    = null;
    }

    /// <summary>
    /// True when either a tile or an actor is set. Reset clears both.
    /// </summary>
    public bool HasBlockages()
    {
        if (mBlockerTile != null)
            return true;

        if (mBlockerActor != null)
            return true;

        return false;
    }

}

[AddComponentMenu("GamePlay Systems/MatchZ/Path/Path Node Tracker")]
public class PathNodeTracker<T> : LbManagedArray<T> where T : PathNode, new()
{
    /// <summary>
    /// These counts are rebuilt from scratch by ActivateAll and the Sync methods, and zeroed by
    /// Clear. Tracking or untracking a node leaves them stale.
    /// </summary>
    protected int      mActiveCount;
    protected int      mVisibleCount;  // unhibernated count
    /// <summary>
    /// This is a slot index into mList, not a position among the active nodes.
    /// </summary>
    protected int      mNextIndex;           // used by NextNode()

    public PathNodeTracker() { }

    public int CountActive
    {
        get {
            return mActiveCount;
        }
        protected set {
            mActiveCount = value;
        }
    }

    public int CountVisible
    {
        get {
            return mVisibleCount;
        }
        protected set { 
            mVisibleCount = value; 
        }
    }

    /// <summary>
    /// Switches off each node before emptying its slot, so a node dropped here never reads as on
    /// through FindActiveNode.
    /// </summary>
    public void Clear()
    {
        for (int idx = 0; idx < mList.Length; ++idx)
        {
            if (mList[idx] != null)
            {
                mList[idx].NodeOn( false );
                mList[idx] = default(T); // zero out the entry
            }
        }

        this.Count     = 0;
        this.CountActive   = 0;
        this.mVisibleCount = 0;

        // reset
        mNextIndex     = 0;
    }

    /// <summary>
    /// Switches every tracked node on, then counts them, including hibernated ones.
    /// </summary>
    public void ActivateAll()
    {
        mActiveCount   = 0;
        mVisibleCount  = 0;
        for( int idx = 0; idx < this.mList.Length; idx++ )
        {
            if (mList[idx] != null)
            {
                mList[idx].NodeOn( true );
                ++mActiveCount;

                if (!mList[idx].IsNodeHibernated())
                {
                    ++mVisibleCount;
                }
            }
        }

        // reset 
        mNextIndex      = 0;
    }

    /// <summary>
    /// Recounts from each node's current flag without changing any flag.
    /// </summary>
    public void SyncActive(bool resetNext = false)
    {
        mActiveCount    = 0;
        mVisibleCount   = 0;
        for (int idx = 0; idx < this.mList.Length; idx++)
        {
            if (mList[idx] != null && mList[idx].IsNodeOn())
            {
                ++mActiveCount;

                if (!mList[idx].IsNodeHibernated())
                {
                    ++mVisibleCount;
                }
            }
        }

        if (resetNext)
        {
            mNextIndex = 0;
        }
    }

    /// <summary>
    /// Sets each node's flag from LevelData's answer for its spawner in this wave, then counts the
    /// nodes that came out on.
    /// </summary>
    public void SyncActiveBySpawnWave( SpawnWaveID waveID, bool resetNext = false)
    {
        mActiveCount = 0;
        mVisibleCount = 0;

        for (int idx = 0; idx < this.mList.Length; idx++)
        {
            if (mList[idx] != null)
            {
                bool isValid = MonoSingleton<LevelData>.Instance.IsSpawnerActiveForWave( mList[idx].mSpawnerID, waveID );
                if (mList[idx].NodeOn(isValid))
                {
                    ++mActiveCount;

                    if (!mList[idx].IsNodeHibernated())
                    {
                        ++mVisibleCount;
                    }
                }
            }
        }

        if (resetNext)
        {
            mNextIndex = 0;
        }
    }
   

    /// <summary>
    /// Reads the slot at the cursor without advancing it or checking whether that node is on or
    /// hibernated.
    /// </summary>
    public virtual T CurrentNode()
    {
        // list can't be empty... guaranteed to get the current node
        return mList[ mNextIndex ];
    }
    /// <summary>
    /// Takes the cursor slot, then tries up to Count further slots until it finds a node that is on
    /// and not hibernated. For example, with nodes in slots 0 to 2, the cursor at 0 and node 0 off,
    /// node 0 is rejected and node 1 is returned with the cursor left at 2. If no slot qualifies,
    /// the last slot read is returned anyway.
    /// </summary>
    public T NextNode()
    {
        if (Count > 0)
        {
            T result = mList[mNextIndex];
            mNextIndex = NextTrackedIndex( mNextIndex );

            // make sure it is targetable
            for (int idx = 0; idx < Count; ++idx)
            {
                if (result != null && result.IsNodeOn() && !result.IsNodeHibernated())
                {
                    // all is well
                    break; 
                }
                result = mList[mNextIndex];
                mNextIndex = NextTrackedIndex( mNextIndex );
            }

            return result;
        }

        return null;
    }

    /// <summary>
    /// Matches by reference and returns whatever sits in the next tracked slot, wrapping past the
    /// end. It does not check whether that node is on.
    /// </summary>
    public virtual PathNode NextAfter( PathNode location )
    {
        if (Count > 0)
        {
            for (int idx = 0; idx < mList.Length; idx++)
            {
                if (mList[idx] == location)
                {
                    idx = NextTrackedIndex( idx );
                    return mList[idx];
                }
            }
        }

        return null;
    }

    // the next tracked slot after index, back to the first after the last
    int NextTrackedIndex( int index )
    {
        int next = NextItemIndex( index );
        return (next != -1) ? next : FirstItemIndex();
    }

    /// <summary>
    /// Returns the node only if it is both tracked and on, and null otherwise.
    /// </summary>
    public PathNode FindActiveNode(PathNode node)
    {
        foreach (T entry in mList)
        {
            if (entry != null)
            {
                if ( entry.IsNodeOn() && entry == node )
                {
                    return entry;
                }
            }
        }

        return null;
    }
   
    // add
    public int TrackNode(T location)
    {
        if (location != null)
        {
            int result = AddItem( location );
            if (result != -1)
            {
                mList[result].NodeOn( true );
                return result;
            }
        }

        return -1;
    }

    // add
    public virtual int TrackNodeAtIndex( T location, int index)
    {
        if (location != null && LbUtil.INRANGE( index, 0, mList.Length - 1 ))
        {
            if ( mList[index] == null )
            {
                // expand
                Count = Count + 1;

                mList[index] = location;
                mList[index].NodeOn( true );

                return index;
            }
        }

        return -1;
    }

    // remove
    public int UntrackNode(T location)
    {
        if (location != null)
        {
            int result = RemoveItem(location);
            if (result != -1)
            {
                location.NodeOn( false );
                return result;
            }
        }

        return -1;
    }
}

using System.Collections.Generic;

///  @class ActorTracker
///  The actors of one kind on the board, with the kill and escape counts of the round.
///  FirstItem/NextItem walk the list while items are added or removed, and pass over
///  actors in limbo (a hero kept aside while another plays for it) and destroyed ones.
///
public class ActorTracker
{
    public int killedCount;
    public int escapedCount;

    protected List<Actor> mList = new List<Actor>();
    protected int mCount;
    protected int mCursor;
    protected int mInitialCount;

    public int Count
    {
        get { return mCount; }
    }

    public int AddItem(Actor actor)
    {
        ++mCount;
        for(int i = 0; i < mList.Count; i++)
        {
            if((object)mList[i] == null)
            {
                mList[i] = actor;
                return i;
            }
        }
        mList.Add(actor);
        return mList.Count - 1;
    }

    public int RemoveItem(Actor actor)
    {
        for(int i = 0; i < mList.Count; i++)
        {
            if((object)mList[i] == (object)actor)
            {
                mList[i] = null;
                --mCount;
                return i;
            }
        }
        return -1;
    }

    public void RemoveAllItems()
    {
        mList.Clear();
        mCount = 0;
        mCursor = 0;
    }

    public Actor FirstItem()
    {
        mCursor = 0;
        return NextItem();
    }

    public Actor NextItem()
    {
        while(mCursor < mList.Count)
        {
            Actor actor = mList[mCursor++];
            if((object)actor == null)
                continue;

            if(actor == null)
            {
                mList[mCursor - 1] = null;
                --mCount;
            }
            else if(!actor.inLimbo)
                return actor;
        }
        return null;
    }

    public void ResetStatistics()
    {
        killedCount = 0;
        escapedCount = 0;
        mInitialCount = 0;
    }

    public void RecordInitialCount()
    {
        mInitialCount = mCount;
    }

    public int Dead()
    {
        return killedCount;
    }

    public bool AllEscaped()
    {
        return mInitialCount > 0 && escapedCount >= mInitialCount;
    }
}

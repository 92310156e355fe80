/*
 * Wraps another PathNode as a route waypoint, passing position queries through to it.
 * WaypointNodeTracker keeps the waypoints in slot order. ConnectWaypoints must run after the slots
 * are filled and before NextAfter, because NextAfter follows the slot links that ConnectWaypoints
 * writes.
 */
using UnityEngine;

[AddComponentMenu("GamePlay Systems/MatchZ/Path/Waypoint")]
public class WaypointNode : PathNode
{
    public PathNode    mPathNode;
    public int         mIdxConnectedTo;     // index to WaypointNode in the Tracker array

    public WaypointNode()
    {
        mPathNode = null;
        mIdxConnectedTo      = 0;
    }

    /// <summary>
    /// Resets the link to slot 0 until ConnectWaypoints runs again.
    /// </summary>
    public void SetNode( PathNode node ) 
    {
        mPathNode = node;
        mIdxConnectedTo = 0;
    }

    /// <summary>
    /// Returns Vector3.zero when there is no wrapped node, and the same holds for GetGraphPosition.
    /// </summary>
    public override Vector3 GetPosition()
    {
        if (mPathNode != null)
        {
            return mPathNode.GetPosition();
        }

        return Vector3.zero;
    }
    public override Vector3 GetGraphPosition(bool centered = true)
    {
        if (mPathNode != null)
        {
            return mPathNode.GetGraphPosition(centered);
        }
        return Vector3.zero;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

public class WaypointNodeTracker : PathNodeTracker<WaypointNode>
{
    public WaypointNodeTracker() { }

    /// <summary>
    /// Walks the slots in order and links each waypoint to the next slot when the search finds a
    /// path between their wrapped nodes. The last waypoint of a run links back to the run's first
    /// slot, so each run forms a loop. For example, if slots 0, 1 and 2 connect but 2 cannot reach
    /// 3, the links are 0→1, 1→2 and 2→0, and slot 3 starts a new run. An empty next slot also ends
    /// a run.
    /// </summary>
    public void ConnectWaypoints( LbSearchBase<PathNode> search )
    {
        // One solution object is reused for every search. Only the found or not-found result is
        // read.
        LbSearchSolution<PathNode> sol = new LbSearchSolution<PathNode>();

        int       segmentBegan = -1;
        for( int idx = 0; idx < mList.Length; idx++)
        {
            WaypointNode current = mList[idx];
            if (current != null && current.mPathNode != null)
            {
                if (segmentBegan == -1)
                {
                    segmentBegan = idx;
                }

                WaypointNode next = null;
                if ((idx + 1) < mList.Length && mList[idx + 1] != null && search.FindPath(current.mPathNode, mList[idx + 1].mPathNode, ref sol))
                {
                    next = mList[idx+1];
                }

                if (next == null)
                {
                    // end a segment ( and of the list, or end we've reached an unconnectable node. 
                    // all should connect to where the segment began
                    current.mIdxConnectedTo = segmentBegan; 
                    segmentBegan = -1;
                }
                else
                {
                    // there is a path between this and the next
                    current.mIdxConnectedTo = (idx + 1);
                }
            }
        }
    }

    /// <summary>
    /// Accepts either a waypoint or the node it wraps, and matches on the wrapped node. It returns
    /// the wrapped node of the linked slot, from the first match whose linked slot is filled.
    /// </summary>
    public override PathNode NextAfter( PathNode location )
    {
        if (location != null)
        {
            WaypointNode wpLocation = location as WaypointNode;
            if (wpLocation != null)
            {
                // can only use PathNodes to point to locations 
                location = wpLocation.mPathNode;
            }
            for (int idx = 0; idx < mList.Length; idx++)
            {
                WaypointNode myLocation = mList[idx];
                if (myLocation != null && myLocation.mPathNode == location)
                {
                    WaypointNode nextNode = mList[myLocation.mIdxConnectedTo];
                    if (nextNode != null)
                    {
                        return nextNode.mPathNode;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Creates a new GameObject carrying a WaypointNode that wraps location, and places it in the
    /// given slot. If the slot is taken, the new object is destroyed and -1 is returned.
    /// </summary>
    public int AddNodeAtIndex( PathNode location, int index )
    {
        if ( location != null && LbUtil.INRANGE( index, 0, mList.Length - 1) )
        {
            GameObject go = new GameObject(string.Format("Waypoint_{0}", location.gameObject.name));
            if (go != null)
            {
                WaypointNode result = go.AddComponent<WaypointNode>();
                if (result != null)
                {
                    result.SetNode( location );
                    int tracked = TrackNodeAtIndex(result, index);
                    if (tracked == -1)
                    {
                        Object.Destroy(go);     // the slot was taken
                    }
                    return tracked;
                }
            }
        }

        return -1;
    }
}

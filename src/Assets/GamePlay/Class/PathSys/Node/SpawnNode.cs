/*
 * Marks a path node as a spawn point for survivors, zombies or both, and joins it to the path
 * graph with a one-way edge from the spawner to the nearest walkable grid tile.
 */
using UnityEngine;

[AddComponentMenu("GamePlay Systems/MatchZ/Path/Spawn Node")]
public class SpawnNode : PathNode
{
    public enum SpawnType
    {
        Generic,
        SurvivorOnly,
        ZombieOnly
    }

    public SpawnType    spawnerType = SpawnType.Generic;
    public PathNode     mNearestPathNode;

    public SpawnNode() { }

    public bool      IsConnectedToPathGraph() { return (mNearestPathNode != null); } 

    /// <summary>
    /// If no walkable tile is found, mNearestPathNode stays null, no edge is added, and
    /// IsConnectedToPathGraph stays false.
    /// </summary>
    public void      ConnectToPathGraph( LbGraph pathGraph )
    {
        GridTile closestTile = MonoSingleton<GameControl>.Instance.mGameBoard.FindClosestWalkableGridTileTo( this );
        if (closestTile != null)
        {
            mNearestPathNode    = closestTile;
            pathGraph.AddDirectedEdge(this, closestTile);
        }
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

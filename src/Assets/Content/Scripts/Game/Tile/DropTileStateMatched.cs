/*
 * Matched state for drop tiles: entry and update use the standard matched behaviour, while exit
 * despawns the tile directly without calling the base exit.
 */
using UnityEngine;

public class DropTileStateMatched : GameTileStateMatched
{
    public DropTileStateMatched()
        : base()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        base.OnStateEnter(eventID, data);
    }

    public override void OnStateUpdate()
    {
        base.OnStateUpdate();
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        GameTile crntGameTile = GetGameTile();
        crntGameTile.DespawnTile();
    }
}

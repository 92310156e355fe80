/*
 * Idle state for drop tiles that does nothing until the tile is in play. A matched tile queues
 * DropTileMatched. A hazard drop tile queues TileFall when it is not aligned with its grid tile.
 * Otherwise it steps one row onward when it can act, will not despawn where it is, and the next
 * grid tile exists with an empty underlay slot. Non-hazard tiles use the base idle behaviour.
 */
using UnityEngine;

public class DropTileStateIdle : GameTileStateIdle
{
    public DropTileStateIdle()
        : base()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        base.OnStateEnter(eventID, data);
    }

    public override void OnStateUpdate()
    {
        DropTile crntTile = GetDropTile();

        if (!crntTile.IsInPlay())
        {
            return;
        }

        if (crntTile.IsMatched())
        {
            QueueInternalEvent(LbEventID.DropTileMatched, null);
            return;
        }

        if (crntTile.IsDropTileHazard())
        {
            if (!crntTile.alignedWithParent)
            {
                //We should be falling:
                QueueInternalEvent(LbEventID.TileFall, null);
                return;
            }

            //Check if we can move, and if we should move:
            BoardManager crntBoard = GameControl.Board();
            if (crntTile.CanTakeAction() &&
                !GameControl.Zones().DropTileWillDespawnAtGPos(crntTile, crntTile.mGPos))
            {
                // mRow + 1 is the neighbouring grid tile the hazard moves into; null means the
                // board has no cell there.
                GridTile nextGridTile = crntBoard.GetGridTileAtGPos(crntTile.mGPos.mCol, crntTile.mGPos.mRow + 1);
                if (nextGridTile != null &&
                    nextGridTile.GetOwnedTileBySlot(GridTile.OwnedSlot.Underlay) == null)
                {
                    // The action is consumed before the tile is reassigned to its new grid
                    // position.
                    crntTile.MarkHasTakenAction();

                    crntBoard.AssignGameTileToGPos(crntTile, nextGridTile.mGPos); 

                    //We DID move, so let's flow into falling state again:
                    QueueInternalEvent(LbEventID.TileFall, null);
                }
            }

            // Hazards return here whether or not they moved, so they never reach the base idle
            // logic.
            return;
        }

        base.OnStateUpdate();
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        base.OnStateExit(eventID, data);
    }
}

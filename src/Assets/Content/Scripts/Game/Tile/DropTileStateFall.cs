/*
 * Falling state for drop tiles. Hazard drop tiles take the board's slime fall speed as their
 * velocity goal on entry and use their own update. If matched, they queue DropTileMatched.
 * Otherwise they move toward their goal, and once they stop they clear the goal, send TileArrived
 * to the tile and queue TileArrived on this machine. Non-hazard drop tiles use the base falling
 * behaviour.
 */
using UnityEngine;

public class DropTileStateFall : GameTileStateFall
{
	public DropTileStateFall()
		: base()
	{
	}
	
	public override void OnStateEnter(LbEventID eventID, LbEventData data) 
    {
        base.OnStateEnter(eventID, data);

        //Update speed overrides, if we're a falling hazard:
        DropTile crntDropTile = GetDropTile();
        if (crntDropTile.IsDropTileHazard())
        {
            crntDropTile.mVelocityGoal = GameControl.Board().TileSpeedFallSlime;
        }
	}
	
	public override void OnStateUpdate()
	{
        DropTile crntDropTile = GetDropTile();

        if (crntDropTile.IsDropTileHazard())
        {
            if (crntDropTile.IsMatched())
            {
                QueueInternalEvent(LbEventID.DropTileMatched, null);
                return;
            }

            crntDropTile.UpdateMovementGoal();

            if (!crntDropTile.isMoving)
            {
                crntDropTile.ClearWorldPositionGoal();

                LbEventSys.Instance.SendTo(crntDropTile, LbEventID.TileArrived);
                QueueInternalEvent(LbEventID.TileArrived, null);
            }
        }
        else
        {
            base.OnStateUpdate();
        }
	}

	public override void OnStateExit(LbEventID eventID, LbEventData data)
	{
        base.OnStateExit(eventID, data);
	}
}

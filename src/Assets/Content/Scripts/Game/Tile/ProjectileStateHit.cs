using UnityEngine;

public class ProjectileStateHit : ProjectileStateBase
{
    public ProjectileStateHit()
        : base()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        GridTile affectedTile = null;

        ProjectileTile crntTile = GetProjectile();
        if (crntTile.GetTarget() != null)
        {
            affectedTile = crntTile.GetTarget().pathGridNodeCurrent;

            //Kill the target we're aiming at, if we have one:
            crntTile.GetTarget().Kill();
            crntTile.ClearTarget();
        }
        else
        {
            //Trigger the grid tile at my current position, regardless:
            affectedTile = GameControl.Board().GetGridTileAtWorldPos(crntTile.mXform.position);
        }

        //Apply the projectile's effect, whatever that might be:
        if (affectedTile != null &&
            crntTile.mMatchAwardOnHit != Game.MatchAward.None)
        {
            GameControl.Board().TriggerMatchAtGPos(affectedTile, affectedTile.mGPos, crntTile.mMatchAwardOnHit, Tile.MotionType.Unspecified, 0.0f);
        }

        QueueInternalEvent(LbEventID.Exit, null);
    }

    public override void OnStateUpdate()
    {
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        ProjectileTile crntTile = GetProjectile();
        crntTile.DespawnTile();
    }
}

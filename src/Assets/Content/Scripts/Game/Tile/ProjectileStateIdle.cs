using UnityEngine;

public class ProjectileStateIdle : ProjectileStateBase
{
	public ProjectileStateIdle()
		: base()
	{
	}
	
	public override void OnStateEnter(LbEventID eventID, LbEventData data) 
	{
	}
	
	public override void OnStateUpdate()
	{
        ProjectileTile crntProjTile = GetProjectile();

        if (crntProjTile.isMoving)
        {
            OnMoveToPos(crntProjTile);
        }
        else
        {
            //This projectile isn't doing anything, so safely remove it from the pool for future use.
            crntProjTile.DespawnTile();
        }
	}
}

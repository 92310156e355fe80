/*
 * Idle state for prop tiles, where entry starts the tile's behaviour animation. For powerup tiles,
 * each update grants the powerup when a live player hero stands on the tile's grid tile,
 * broadcasting PlayerAwardPowerup and queuing PowerupGrant. Otherwise, a tile with a lifetime
 * starts blinking once a quarter of that lifetime has passed, and despawns when none remains. Exit
 * stops the animation and the blinking.
 */
using UnityEngine;

public class PropTileStateIdle : PropTileStateBase
{
	public PropTileStateIdle()
	{
	}
	
	public override void OnStateEnter(LbEventID eventID, LbEventData data) 
	{
        PropTile propTile = GetPropTile();

        propTile.PlayBehaviorAnimation();
	}
	
	public override void OnStateUpdate()
	{
        PropTile crntTile = GetPropTile();

        if(crntTile.IsPowerupTile())
        {
            //Is a powerup award tile:
            ActorHero hero = GameControl.Zones().GetPlayerHero();
            if (crntTile.mParentGridTile != null &&
                hero != null &&
                hero.IsAlive() &&
                hero.pathGridNodeCurrent == crntTile.mParentGridTile)
            {
                // PwrUpRalraFen tiles get no pickup sound here.
                if (crntTile.mTileType != Tile.Type.PwrUpRalraFen)
                {
                    AppConfig.Instance.AudioSystem.Play("Powerup", false, 0f, false);
                }
                GameEventSys.evtPUp.Broadcast(LbEventID.PlayerAwardPowerup, crntTile);
                QueueInternalEvent(LbEventID.PowerupGrant, null);
            }
            else
            {
                // A remaining lifetime of -1 or below skips expiry handling. For example, with a
                // lifetime of 8, blinking starts once 6 or less remains.
                if (crntTile.GetLifetimeRemaining() > -1)
                {
                    //Re-trigger blinking animation, if player needs to notice this is going to disappear:
                    if (crntTile.GetLifetimeRemaining() <= 0.75f * crntTile.GetLifetime() &&
                        !crntTile.mAnimSequencer.IsBlinking())
                    {
                        crntTile.mAnimSequencer.BlinkBegin(3.5f, 0.2f, 1f, 5, false);
                    }

                    //Despawn tile once lifetime is over:
                    if (crntTile.GetLifetimeRemaining() == 0)
                    {
                        GameEventSys.evtPUp.Broadcast(LbEventID.PowerupDespawned, crntTile);
                        crntTile.DespawnTile();
                    }
                }
            }
        }
	}

	public override void OnStateExit(LbEventID eventID, LbEventData data)
	{
        PropTile crntTile = GetPropTile();
        crntTile.StopAnimation(null);
        crntTile.mAnimSequencer.BlinkEnd();
	}
}

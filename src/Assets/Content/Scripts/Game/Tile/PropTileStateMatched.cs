/*
 * Matched state for prop tiles, a reduced form of the game-tile matched state. Entry arms a timer
 * with the tile's match trigger delay. On expiry the tile plays its matched animation once, then
 * either shuffles out or shows its award's effect and evaluates neighbours. Once the animation
 * stops, TileReset is queued, and exit despawns the tile.
 */
#define LANSALIX_DEVELOPMENT

using UnityEngine;

public class PropTileStateMatched : PropTileStateBase
{
    /// <summary>
    /// Set once the delay has run out, so the trigger block runs a single time per entry.
    /// </summary>
    protected bool mTriggered = false;
    protected LbUtilTimer mTimer = new LbUtilTimer();

	public PropTileStateMatched()
	{
	}

	public override void OnStateEnter(LbEventID eventID, LbEventData data) 
	{
        PropTile crntPropTile = GetPropTile();

        //When a tile is matched and in line for removal, it can wait a certain amount of time beforehand:
        float matchTriggerDelay = GetMatchTriggerDelay(crntPropTile);

        mTimer.SetExpireDuration(matchTriggerDelay);
        mTriggered = false;
	}

	public override void OnStateUpdate()
	{
        BoardManager crntBoard = GameControl.Board();
        PropTile crntPropTile = GetPropTile();

        if (mTriggered)
        {
			//Animation ending triggers a state change:
            if (!crntPropTile.animation.IsPlaying("TileMatched"))
			{
                QueueInternalEvent(LbEventID.TileReset, null);
			}
        }
        else
        {
            if (mTimer.IsTimerExpired())
            {
                mTriggered = true;
                crntPropTile.PlayAnimation("TileMatched", AnimationBlendMode.Blend);

                if (crntPropTile.IsShufflingOut())
                {
                    crntPropTile.OnTileShuffleOut(GameCollectionVFX.TileEffect.Despawned);
                }
                else
                {
                    //Select VFX visual based on type of match:
                    GameCollectionVFX.TileEffect crntTileEffect = GameControl.GameVFX().GetTileEffectForMatch(crntPropTile.mMatchAwarded);
                    if (GameControl.GameVFX().IsEffectExplosive(crntTileEffect))
                    {
                        // Unlike game tiles there is no scoring or rainbow combo, and an explosive
                        // effect always lets the explosion spread to neighbours.
                        crntPropTile.OnTileExploded(crntTileEffect);
                        crntBoard.EvaluateAdjacentMatchTiles(crntPropTile, true);
                    }
                    else
                    {
                        crntPropTile.OnTileMatched(GameCollectionVFX.TileEffect.Matched);
                        crntBoard.EvaluateAdjacentMatchTiles(crntPropTile, false);
                    }
                }
            }
		}
	}

	public override void OnStateExit(LbEventID eventID, LbEventData data)
	{
        PropTile crntPropTile = GetPropTile();
        crntPropTile.DespawnTile();
	}
}

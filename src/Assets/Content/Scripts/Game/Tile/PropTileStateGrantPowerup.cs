/*
 * Powerup pickup state for prop tiles. Entry flags the tile with a shuffle-out award and plays its
 * matched animation and effect. Each update queues Exit once that animation ends, and exit
 * despawns the tile.
 */
using UnityEngine;

public class PropTileStateGrantPowerup : PropTileStateBase
{
    public PropTileStateGrantPowerup()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        PropTile crntPropTile = GetPropTile();

        crntPropTile.SetMatchAward(Game.MatchAward.Award_SysShuffleOut, Tile.MatchType.UNCLASSIFIED, Tile.MotionType.Unspecified, -1f);
        crntPropTile.PlayAnimation("TileMatched", AnimationBlendMode.Blend);
        crntPropTile.OnTileMatched(GameCollectionVFX.TileEffect.Matched);
    }

    public override void OnStateUpdate()
    {
        PropTile crntPropTile = GetPropTile();

        //Exit once the animation has ended.
        if (!crntPropTile.IsAnimationPlaying("TileMatched"))
        {
            // Queued on every frame after the animation stops, until the state actually exits.
            QueueInternalEvent(LbEventID.Exit, null);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        PropTile crntPropTile = GetPropTile();
        crntPropTile.DespawnTile();
    }
}

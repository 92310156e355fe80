/*
 * Matched state for game tiles. Entry arms a timer with the tile's match trigger delay. When it
 * expires, the tile plays its matched animation and does one of two things. A shuffle-out simply
 * shuffles away. A real match plays the break sound, scores the tile, fires any rainbow combo,
 * shows the effect for its award and evaluates neighbouring tiles. When the animation stops,
 * TileReset is queued, and leaving the state despawns the tile.
 */
#define LANSALIX_DEVELOPMENT
using UnityEngine;

public class GameTileStateMatched : GameTileStateBase
{
    /// <summary>
    /// False while the delay runs; set once so the trigger work runs a single time per entry.
    /// </summary>
    protected bool							    mTriggered = false;
    /// <summary>
    /// Counts down the per-tile delay armed on entry.
    /// </summary>
    protected LbUtilTimer					    mTimer = new LbUtilTimer();

    public GameTileStateMatched()
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data) 
    {
        GameTile crntGameTile = GetGameTile();

        //When a tile is matched and in line for removal, it can wait a certain amount of time beforehand:
        float matchTriggerDelay = GetMatchTriggerDelay(crntGameTile);

        mTimer.SetExpireDuration(matchTriggerDelay);
        // Reset on every entry so a re-entered state waits out its delay again.
        mTriggered = false;
    }

    public override void OnStateUpdate()
    {
        BoardManager crntBoard = GameControl.Board();
        GameTile crntGameTile = GetGameTile();

        if (mTriggered)
        {
            //Animation ending triggers a state change:
            if (!crntGameTile.IsAnimationPlaying("TileMatched"))
            {
                // Queued on each frame after the animation has stopped; this state's exit despawns
                // the tile.
                QueueInternalEvent(LbEventID.TileReset, null);
            }
        }
        else
        {
            if (mTimer.IsTimerExpired())
            {
                mTriggered = true;
                crntGameTile.PlayAnimation("TileMatched", AnimationBlendMode.Blend);

                // Shuffle-outs skip the sound, scoring, combos and neighbour evaluation.
                if (crntGameTile.IsShufflingOut())
                {
                    crntGameTile.OnTileShuffleOut(GameCollectionVFX.TileEffect.Despawned);
                }
                else
                {
                    AppConfig.Instance.AudioSystem.Play("TileBreak", false, 0f, false);

                    //Award x points.
                    GameControl.Board().EvaluateMatchedTile(crntGameTile);

                    //Special cases:
                    if (crntGameTile.mMatchAwarded == Game.MatchAward.Award_Rainbow)
                    {
                        // A rainbow award sends projectiles at every visible tile this one
                        // matches.
                        OnComboRainbowMatched();
                    }
                    else if (crntGameTile.mMatchAwarded == Game.MatchAward.Award_LineRainbow ||
                        crntGameTile.mMatchAwarded == Game.MatchAward.Award_CrossRainbow)
                    {
                        // Line and cross rainbow awards turn basic tiles across the board into
                        // rainbow tiles.
                        OnComboSuperRainbowMatched();
                    }

                    //Select VFX visual based on type of match:
                    GameCollectionVFX.TileEffect crntTileEffect = GameControl.GameVFX().GetTileEffectForMatch(crntGameTile.mMatchAwarded);
                    // Whether the effect is explosive decides if neighbours may be exploded.
                    if (GameControl.GameVFX().IsEffectExplosive(crntTileEffect))
                    {
                        crntGameTile.OnTileExploded(crntTileEffect);

                        if (crntGameTile.mMatchAwarded == Game.MatchAward.Award_BlastRainbow)
                        {
                            //Blast-generated rainbows DO NOT cause surrounding tiles to explode, to avoid infinite explosive chains.
                            crntBoard.EvaluateAdjacentMatchTiles(crntGameTile, false);
                        }
                        else if (crntGameTile.IsComboGameTile())
                        {
                            //Combo-generated tiles DO NOT cause surrounding tiles to explode, to avoid infinite explosive chains.
                            crntBoard.EvaluateAdjacentMatchTiles(crntGameTile, false);
                        }
                        else
                        {
                            // Only an explosive match that is neither a blast rainbow nor a combo
                            // tile spreads the explosion to its neighbours.
                            crntBoard.EvaluateAdjacentMatchTiles(crntGameTile, true);
                        }
                    }
                    else
                    {
                        crntGameTile.OnTileMatched(GameCollectionVFX.TileEffect.Matched);
                        // Non-explosive matches still evaluate neighbours, but never explode them.
                        crntBoard.EvaluateAdjacentMatchTiles(crntGameTile, false);
                    }
                }
            }
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        GameTile crntGameTile = GetGameTile();
        crntGameTile.DespawnTile();
    }

    /// <summary>
    /// Scans every visible column and row, both bounds inclusive, and fetches the matchable tile at
    /// each cell. For each tile that matches this one, it fires a rainbow projectile from this tile
    /// carrying Award_BlastRainbow, which is the award the explosive branch above handles without
    /// spreading to neighbours.
    /// </summary>
    protected void OnComboRainbowMatched()
    {
        BoardManager crntBoard = GameControl.Board();
        GameTile crntGameTile = GetGameTile();

        AppConfig.Instance.AudioSystem.Play("SuperBombExplode", false, 0f, false);

        //Blast rainbow:
        for (int colIter = LevelData.Instance.ColumnVisibleFirst(); colIter <= LevelData.Instance.ColumnVisibleLast(); colIter++)
        {
            for (int rowIter = LevelData.Instance.RowVisibleFirst(); rowIter <= LevelData.Instance.RowVisibleLast(); rowIter++)
            {
                Tile currTile = crntBoard.GetMatchableTileAtGPos(colIter, rowIter, false, false);

                if (currTile != null &&
                    crntGameTile.Matches(currTile))
                {
                    //Fire a rainbow projectile at each matching tile:
                    crntBoard.FireRainbowVFXProjectile(
                        crntGameTile.mXform.position,
                        currTile.mXform.position,
                        Game.MatchAward.Award_BlastRainbow);
                }
            }
        }
    }

    /// <summary>
    /// Converts at most one tile per basic tile kind into a rainbow; alreadyTakenStack holds one
    /// flag per basic tile id. It makes as many random draws from the playable-tile shuffle bag as
    /// InitPlayableTileShuffleBag returns. Each drawn tile that is basic, unmatched and of a kind
    /// not yet taken is respawned as this award's rainbow type. It is then set to auto-destruct
    /// around this tile's position after a staggered delay and targeted by a projectile with no
    /// award.
    /// </summary>
    protected void OnComboSuperRainbowMatched()
    {
        bool[] alreadyTakenStack = new bool[TileSet.msCountBasicTiles];

        AppConfig.Instance.AudioSystem.Play("SuperBombExplode", false, 0f, false);

        BoardManager crntBoard = GameControl.Board();
        GameTile crntGameTile = GetGameTile();

        //Select the correct Rainbow tile type based on Awards.
        Tile.Type crntRainbowTile = crntGameTile.mMatchAwarded == Game.MatchAward.Award_CrossRainbow ? Tile.Type.BasicRainbow : Tile.Type.BasicLineRainbow;

        //Use this TileSetID to respawn the cycleable tiles into.
        TileSet.ID targetSetID;
        LevelData.Instance.GetTileSet().FindTileSetID(crntRainbowTile, Tile.MatchType.UNCLASSIFIED, out targetSetID);

        int resultNumExplosives = crntBoard.InitPlayableTileShuffleBag();
        for (int iter = 0; iter < resultNumExplosives; iter++)
        {
            GridTile targetTile = crntBoard.GetRandomPlayableGridTile();
            if (targetTile != null)
            {
                Tile currTileObj = targetTile.GetMatchableTile(false, false);
                if (currTileObj != null &&
                    currTileObj.IsBasicGameTile() &&
                    !currTileObj.IsMatched())
                {
                    // The slot is the offset from the first basic tile id; for example, an id two
                    // past BasicTileIDFirst gives slot 2.
                    int tileSlot = (int)(currTileObj.mTileSetID - TileSet.BasicTileIDFirst);
                    if (!alreadyTakenStack[tileSlot])
                    {
                        alreadyTakenStack[tileSlot] = true;

                        //50% chance for either motion direction.
                        Tile.MotionType motionType = (UnityEngine.Random.Range(0, 100) < 50) ? Tile.MotionType.StraightUp : Tile.MotionType.StraightDown;

                        //Respawn Tile:
                        Tile respawnedRainbow = currTileObj.RespawnAsTileID(targetSetID);
                        if (respawnedRainbow != null)
                        {
                            respawnedRainbow.SetMatchAward(Game.MatchAward.Award_SysAutoDestruct, Tile.MatchType.UNCLASSIFIED, motionType, -1f);
                            respawnedRainbow.mMatchEpicenter = crntGameTile.mGPos;
                            // The delay grows with the slot, so the rainbows go off one after
                            // another: slot 0 gets 1.2 and slot 3 gets 1.2 + 0.99 = 2.19.
                            respawnedRainbow.mMatchTimeDelay = 1.2f + (tileSlot * 0.33f);

                            //Fire a rainbow projectile at the respawned tile:
                            crntBoard.FireRainbowVFXProjectile(
                                crntGameTile.mXform.position,
                                respawnedRainbow.mXform.position, 
                                Game.MatchAward.None);
                        }
                    }
                }
            }
        }
    }
}

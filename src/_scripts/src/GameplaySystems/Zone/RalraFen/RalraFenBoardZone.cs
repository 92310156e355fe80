using System;
using System.Linq;
using UnityEngine;

[AddComponentMenu("GamePlay Systems/RalraFen/RalraFenZone")]
/// <summary>
/// The RalraFenBoardZone is more a Ethereal zone than it is a FlieroZone
///  It is part of our communication effort to have individual zone elements to communicate with board manager and actor zone
/// </summary>
public class RalraFenBoardZone : BoardZone
{
    /// <summary>
    /// The length of maFeatureWordGridTiles must match this. In ResetZone, word starters after the
    /// third are skipped entirely and get no letters.
    /// </summary>
    const int mcMaxFeatureWords = 3;

    private LbUtilTimer     mRalraFenModeTimer = new LbUtilTimer();
    private LbUtilTimer     mRalraFenModeWarningTimer = new LbUtilTimer();
    private int             mTotalPowerups = 0;

    LbManagedArray<GridTile>[] maFeatureWordGridTiles = new LbManagedArray<GridTile>[] 
    { 
         new LbManagedArray<GridTile>(LevelData.msMaxColumns, false), 
         new LbManagedArray<GridTile>(LevelData.msMaxColumns, false), 
         new LbManagedArray<GridTile>(LevelData.msMaxColumns, false)
    };

    AudioSource               _hissLoop = null;
    
    public override void InitForLevel()
    {
        // Rules are cleared and set before the base init, so rules from a previous level do not
        // carry over.
        ClearRules();
        SetRule(Rules.UsesPathNodes);
        SetRule(Rules.UsesDefaultActorSpawning);
        
        base.InitForLevel();

        // The total is fixed at level init: virtual digits and letters set by tile init, plus
        // SpecificPowerup starters. Collecting them does not change it.
        mTotalPowerups = 0;
        if (maWalkableGridTiles != null && maWalkableGridTiles.Count > 0)
        {
            for (int i = 0; i < maWalkableGridTiles.Length; i++)
            {
                if (maWalkableGridTiles[i].IsHoldingVirtualPowerup() ||
                    maWalkableGridTiles[i].mDesc.mStartsWith == GridTile.StarterType.SpecificPowerup)
                {
                    mTotalPowerups++;
                }
            }
        }
    }

    public override void DeinitGridTilesForLevel()
    {
        if (maWalkableGridTiles != null)
        {
            maWalkableGridTiles.RemoveAllItems();
            maWalkableGridTiles = null;
        }

        if (maSearchResultGridTiles != null)
        {
            maSearchResultGridTiles.RemoveAllItems();
            maSearchResultGridTiles = null;
        }

        // Keeps the hiss loop from outliving the level.
        StopHiss();
    }

    public override void ResetZone()
    {
        base.ResetZone();

        StopHiss();

        if (maWalkableGridTiles != null && maWalkableGridTiles.Count > 0)
        {
            int wordIndex = 0;
            // Cleared before rebuilding so tiles from an earlier round are not counted in a word.
            ResetFeatureWords();
            for (int i = 0; i < maWalkableGridTiles.Length; i++)
            {
                GridTileDesc desc = maWalkableGridTiles[i].mDesc;

                // Words are tracked in the order their starters appear in the walkable list.
                if ((desc.mStartsWith == GridTile.StarterType.VirtualPowerupWordHorizontal ||
                     desc.mStartsWith == GridTile.StarterType.VirtualPowerupWordVertical) &&
                   wordIndex < mcMaxFeatureWords) // Only proceed if we have room in memory
                {
                    GridTile thisTile = maWalkableGridTiles[i];
                    string word = Localization.Get(MonoSingleton<LevelData>.Instance.GetFeatureWordTextID(desc.mStartsWithHashCode));

                    // Horizontal words run to higher columns and vertical words to higher rows,
                    // starting on the starter tile. For example, a 4-letter horizontal word at
                    // column 2, row 5 fills columns 2 to 5 of row 5. Positions with no tile are
                    // skipped, which shortens the word.
                    for (int wi = 0; wi < word.Length; wi++)
                    {
                        GridTile nextTile = desc.mStartsWith == GridTile.StarterType.VirtualPowerupWordHorizontal ?
                            maGridTiles.GetItem(thisTile.mGPos.mCol + wi, thisTile.mGPos.mRow) :
                            maGridTiles.GetItem(thisTile.mGPos.mCol, thisTile.mGPos.mRow + wi);

                        if (nextTile != null)
                        {
                            nextTile.SetVirtualPowerup(word.Substring(wi, 1));
                            AddFeatureWordGridTile(wordIndex, nextTile);
                        }                        
                    }
                    // Advanced per starter, even if no tile received a letter.
                    wordIndex++;
                }
            }
        }

        // Initial start RalraFen mode
        mRalraFenModeTimer.ResetTimer();
        mRalraFenModeWarningTimer.ResetTimer();
    }

    public override int CountPowerups()
    {
        return mTotalPowerups;
    }

    public override void SpawnInitialHeros()
    {
        base.SpawnInitialHeros();

        ActorHero hero = GameControl.Zones().GetPlayerHero();
        if (hero != null)
        {
            // Add walk spawn FX
            GameControl.GameVFX().AttachParticleSystemByName(hero, "FX_Spawn_Player");
        }
    }

    public override void RespawnHeros()
    {
        base.RespawnHeros();

        ActorHero hero = GameControl.Zones().GetPlayerHero();
        if (hero != null)
        {
            // Add walk spawn FX
            GameControl.GameVFX().AttachParticleSystemByName(hero, "FX_Spawn_Player");
        }
    }

    public override bool CanSpawnEnemy()
    {
        ActorHero hero = GameControl.Zones().GetPlayerHero();
        // While the player hero is the RalraFen type, no enemy spawns, whatever the base checks
        // would allow.
        if (hero != null && hero.mHeroType == ActorHero.HeroType.RalraFen)
        {
            return false; // total freeze enemies when player RalraFen
        }

        // Do other checks
        return base.CanSpawnEnemy();
    }

    /// <summary>
    /// The warning is checked before the end timer, so if both expire on the same frame the warning
    /// fires first.
    /// </summary>
    public override BoardManager.UpdateStatus OnUpdatePlay()
    {
        // handles timer to notify player that he is running out of RalraFen enemy catching time
        if (mRalraFenModeWarningTimer.IsTimerOn() && mRalraFenModeWarningTimer.IsTimerExpired())
        {
            // Reset so the warning fires only once per activation.
            mRalraFenModeWarningTimer.ResetTimer();

            // warn player here
            OnRalraFenPowerupEndingSoon();
        }

        // handles timer to end RalraFen catch time
        if (mRalraFenModeTimer.IsTimerOn() && mRalraFenModeTimer.IsTimerExpired())
        {
            mRalraFenModeTimer.ResetTimer();

            // Do end activate here
            OnEndRalraFenPowerup();
        }

        return base.OnUpdatePlay();
    }

    #region RALRAFEN SPECIAL POWERUP ATTACK CODE

    /// <summary>
    /// When Hero is awarded RalraFen powerup, this gets triggered
    /// </summary>
    protected void OnBeginRalraFenPowerup()
    {
        LansaLix.Audio.AudioSystem audioMgr = MonoSingleton<AppConfig>.Instance.AudioSystem;

        audioMgr.Play("ViperBegin");
        audioMgr.Play("ViperSnakeTime");
        // Stopped before the new loop starts, so a second award while active does not leave the
        // earlier loop playing with no reference to stop it.
        StopHiss();
        _hissLoop = audioMgr.Play("ViperHissLoop", true);

        MonoSingleton<AudioMusicComponent>.Instance.SpecialActive = true;

        // Start timer for Ralrafen mode
        mRalraFenModeTimer.SetExpireDuration(GameControl.Objectives().mRalraFenPowerupActivateDuration);

        // Start warning for Ralrafen mode
        mRalraFenModeWarningTimer.SetExpireDuration(0.75f * GameControl.Objectives().mRalraFenPowerupActivateDuration);

        // Notify all parties that the hero should be RalraFen now.
        ActorHero oldHero = GameControl.Zones().GetPlayerHero();
        if (oldHero != null)
        {
            // Send feedback powerup-award to hero
            MonoSingleton<LbEventSys>.Instance.SendTo(oldHero, LbEventID.PlayerAwardBooster);

            // 1. Need to spawn a ralrafen
            if (oldHero.mHeroType != ActorHero.HeroType.RalraFen)
            {
                GridTile startingTile = oldHero.pathGridNodeCurrent;
                Actor newHero = GameControl.Zones().SpawnHero(ActorHero.HeroType.RalraFen, startingTile);
                if (newHero != null)
                {
                    // The link lets OnEndRalraFenPowerup bring back the old hero. The old hero is
                    // disabled rather than removed so it can be re-enabled later.
                    newHero.CopyActorSettings(oldHero);
                    newHero.mLinkedActor = oldHero;
                    oldHero.EnableActor(false);
                }
            }

        }
    }

    /// <summary>
    /// When Ralrafen is running out, this gets triggered
    /// </summary>
    protected void OnRalraFenPowerupEndingSoon()
    {
        ActorHero ralrafenHero = GameControl.Zones().GetPlayerHero();
        if (ralrafenHero != null)
        {
            // Send feedback changing-soon to hero
            MonoSingleton<LbEventSys>.Instance.SendTo(ralrafenHero, LbEventID.PlayerChangingSoon);
        }
    }

    /// <summary>
    /// When Ralrafen reverts, this gets triggered
    /// </summary>
    protected void OnEndRalraFenPowerup()
    {
        StopHiss();

        MonoSingleton<AudioMusicComponent>.Instance.SpecialActive = false;

        // Notify all parties that the hero should no longer be RalraFen.
        ActorHero ralrafenHero = GameControl.Zones().GetPlayerHero();
        if (ralrafenHero != null)
        {
            Actor oldHero = ralrafenHero.mLinkedActor;
            if (oldHero != null)
            {
                ralrafenHero.inLimbo = true; // make it to be invisible to be deleted from zone
                oldHero.EnableActor(true);
                // Copied after re-enabling so the restored hero continues from the RalraFen hero's
                // settings.
                oldHero.CopyActorSettings(ralrafenHero);
            }
            // Removed even when there is no linked hero to restore.
            GameControl.Zones().RemoveActor(ralrafenHero);
        }

        // Clear timer
        mRalraFenModeTimer.ResetTimer();
    }
    #endregion

    #region FEATURE WORD RALRAFEN POWERUP MODE
    /// <summary>
    /// Supposedly when you complete feature word, board manager would notify their subscribers this event of feature word.
    /// This RalraFen zone has the job to handle this and spawn a powerup if needed.
    /// </summary>
    protected void OnFeatureWordRalraFenPowerup()
    {
        // Spawn a bonus/prize powerup in the same tile as a bonus spawner that don't own a powerup yet
        for (int i = 0; i < maWalkableGridTiles.Length; i++)
        {
            GridTile thisGrid = maWalkableGridTiles[i];
            if (thisGrid != null &&
                thisGrid.mDesc.mStartsWith == GridTile.StarterType.BonusSpawner &&
                !thisGrid.IsHoldingPowerup())
            {
                TileSet tileSet = MonoSingleton<LevelData>.Instance.GetTileSet();

                Tile.Type newTileType = DetermineBonusPowerupTileType();

                TileSet.ID tileSetID = TileSet.ID.INVALID;
                if (tileSet.FindTileSetID(newTileType, Tile.MatchType.UNCLASSIFIED, out tileSetID))
                {
                    PropTile newTile = GameControl.Board().RetrievePooledPropTile();
                    if (newTile != null && GameControl.Board().ChangeGameTile(newTile, tileSetID))
                    {
                        MonoSingleton<AppConfig>.Instance.AudioSystem.Play("EnemyDeath"); // shared sound
                        GameControl.Board().PutGameTileOnGPos(newTile, thisGrid.mGPos, true);
                    }
                }

                break;
            }
        }
    }

    #endregion

    #region EVENT HANDLING
    /// <summary>
    ///  Handle events for powerups
    /// </summary>
    /// <param name="eventID"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public override bool NotifyEvent(LbEventID eventID, LbEventData data = null)
    {
        if (eventID == LbEventID.PlayerAwardPowerup)
        {
            EventPowerup evPowerup = data.AsType<EventPowerup>();
            if (evPowerup != null)
            {
                if (evPowerup.PowerupType() == Tile.Type.PwrUpRalraFen)
                {
                    OnBeginRalraFenPowerup();
                    return true;
                }
                else if (evPowerup.PowerupType() == Tile.Type.PwrUpFeatureLetter)
                {
                    GridTile feature = evPowerup.GridTileSender();
                    if (feature != null && IsFeatureWordContainingGridTileConsumed(feature))
                    {
                        // Trigger RalraFen mode here
                        OnFeatureWordRalraFenPowerup();
                    }

                    // Letter events are handled here whether or not the word is complete, so the
                    // base never receives them. Other power-up types go on to the base.
                    return true;
                }
            }
        }

        return base.NotifyEvent(eventID, data);
    }

    private void StopHiss()
    {
        if (_hissLoop != null)
        {
            _hissLoop.Stop();
            _hissLoop = null;
        }
    }
    #endregion

    #region FEATURE WORD FUNCTIONS
    private void ResetFeatureWords()
    {
        for (int iWord = 0; iWord < mcMaxFeatureWords; iWord++)
        {
            maFeatureWordGridTiles[iWord].RemoveAllItems();
        }
    }

    private void AddFeatureWordGridTile(int indexWord, GridTile grid)
    {
        maFeatureWordGridTiles[indexWord].AddItem(grid);
    }

    /// <summary>
    /// True only if the first tracked word containing the tile has no uncollected letters left.
    /// False if the tile belongs to no tracked word.
    /// </summary>
    private bool IsFeatureWordContainingGridTileConsumed(GridTile grid)
    {
        for (int iWord = 0; iWord < mcMaxFeatureWords; iWord++)
        {
            if (maFeatureWordGridTiles[iWord].FindItem(grid))
            {
                // Word match then confirm no characters are still uncollected
                for (int iChar = 0; iChar < maFeatureWordGridTiles[iWord].Count; iChar++)
                {
                    GridTile nextTile = maFeatureWordGridTiles[iWord][iChar];
                    if (nextTile != null && nextTile.IsHoldingVirtualPowerup())
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        return false;
    }
    #endregion

    #region BONUS POWERUP TYPE DETERMINER
    private Tile.Type DetermineBonusPowerupTileType()
    {
        if (MonoSingleton<AppConfig>.Instance.PrizeSystem.IsPrizeAvailable)
        {
            // The prize is picked and stored on the objectives before the treasure tile is placed.
            // With no prize available, extra points are given instead.
            GameControl.Objectives().CurrentPrize = MonoSingleton<AppConfig>.Instance.PrizeSystem.CalculateNextPrize();
            return Tile.Type.PwrUpTreasureTile;
        }
        else
        {
            return Tile.Type.PwrUpExtraPoints;
        }
    }
    #endregion
}

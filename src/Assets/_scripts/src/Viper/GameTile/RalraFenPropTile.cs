/*
 * Gives the two bonus powerup types (extra points and treasure) a despawn countdown and picks idle
 * animations and spawn or collect particle effects for each type. OnChangedType resets the timer
 * and, for the bonus types, arms it with the objectives' bonus despawn duration. GetLifetime and
 * GetLifetimeRemaining return that duration and the time left for the bonus types, and -1 for
 * every other type. The RalraFen type picks its idle animation from the current sprite name.
 */
using System;
using UnityEngine;

/// <summary>
/// Not really a RalraFen special, but in ralrafen mode it checks its timer
/// </summary>
[AddComponentMenu("GamePlay Systems/MatchZ/Tiles/RalraFen Prop Tile")]
public class RalraFenPropTile : PropTile
{
    /// <summary>
    /// Countdown armed by OnChangedType and read by GetLifetimeRemaining; it is only reported for
    /// the two bonus types.
    /// </summary>
    protected LbUtilTimer   mTimerDespawn = new LbUtilTimer();

    public override float GetLifetime()
    {
        if (mTileType == Tile.Type.PwrUpExtraPoints || mTileType == Tile.Type.PwrUpTreasureTile)
            return GameControl.Objectives().mBonusPowerupDespawnDuration;

        // -1 marks a tile with no lifetime, which is every type other than the two bonus ones.
        return -1f;
    }

    public override float GetLifetimeRemaining()
    {
        if (mTileType == Tile.Type.PwrUpExtraPoints || mTileType == Tile.Type.PwrUpTreasureTile)
            return mTimerDespawn.GetTimeRemainingInSecs();

        return -1f;
    }

    public override void OnChangedType()
    {
        base.OnChangedType();
        // The reset runs on every type change, so a tile that changes away from a bonus type keeps
        // no old countdown.
        mTimerDespawn.ResetTimer();

        if (mTileType == Tile.Type.PwrUpExtraPoints || mTileType == Tile.Type.PwrUpTreasureTile)
        {
            // The type is already set here, so GetLifetime returns the objectives' duration rather
            // than -1.
            mTimerDespawn.SetExpireDuration(GetLifetime());
        }

        if (mAnimSequencer != null)
        {
            if (mTileType == Tile.Type.PwrUpRalraFen)
            {
                if (mSprite != null)
                {
                    // A sprite name is mapped to the idle animation with the same name minus its
                    // trailing _01. Unknown names and a missing sprite both fall back to the
                    // RalraFen logo animation.
                    if (mSprite.spriteName == "Powerup_SasLogo_Idle_01")
                    {
                        mAnimSequencer.SetStateParamsIdle("Powerup_SasLogo_Idle");
                    }
                    else if (mSprite.spriteName == "Powerup_ScaleIoLogo_Idle_01")
                    {
                        mAnimSequencer.SetStateParamsIdle("Powerup_ScaleIoLogo_Idle");
                    }
                    else if (mSprite.spriteName == "Powerup_SrmLogo_Idle_01")
                    {
                        mAnimSequencer.SetStateParamsIdle("Powerup_SrmLogo_Idle");
                    }
                    else
                    {
                        mAnimSequencer.SetStateParamsIdle("Powerup_RalrafenLogo_Idle");
                    }
                }
                else
                {
                    mAnimSequencer.SetStateParamsIdle("Powerup_RalrafenLogo_Idle");
                }

                // No spawn effect for RalraFen
            }
            // ANIMATIONS FOR BONUSES
            else if (mTileType == Tile.Type.PwrUpExtraPoints)
            {
                mAnimSequencer.SetStateParamsIdle("Powerup_MoneyBag_Idle");

                // Special FX for not prize powerups
                GameControl.GameVFX().AttachParticleSystemByName(this, "FX_Powerup_Spawn_Bonus", GameCollectionVFX.TileEffect.Spawned);
            }
            else if (mTileType == Tile.Type.PwrUpTreasureTile)
            {
                mAnimSequencer.SetStateParamsIdle("Powerup_GiftBox_Idle");
                
                // Special FX for prize powerups
                GameControl.GameVFX().AttachParticleSystemByName(this, "FX_Powerup_Spawn_Prize", GameCollectionVFX.TileEffect.Spawned);
            }
        }
    }


    /// <summary>
    /// The effect argument is not used: both branches attach with Matched, and other types get no
    /// effect.
    /// </summary>
    public override void OnTileMatched(GameCollectionVFX.TileEffect effect = GameCollectionVFX.TileEffect.Matched)
    {
        if (mTileType == Tile.Type.PwrUpExtraPoints)
        {
            GameControl.GameVFX().AttachParticleSystemByName(this, "FX_Powerup_Collect_Bonus", GameCollectionVFX.TileEffect.Matched);
        }
        else if (mTileType == Tile.Type.PwrUpTreasureTile)
        {
            GameControl.GameVFX().AttachParticleSystemByName(this, "FX_Powerup_Collect_Prize", GameCollectionVFX.TileEffect.Matched);
        }
        // Not support other popups yet
    }
}

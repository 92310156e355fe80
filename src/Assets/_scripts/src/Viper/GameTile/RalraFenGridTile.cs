/*
 * Gives each walkable grid tile an optional virtual powerup, which is either a digit pellet or one
 * letter of a feature word, and shows it as the tile's label text. InitFromGridTileDesc picks the
 * kind from the starter type in the tile's description. Unhibernate then colors the label and, for
 * digit tiles, picks the digit. SetVirtualPowerup sets the text and the kind together. When the
 * player passes over the tile, OnTileGrantedPowerup uses up the powerup, plays sound and effects,
 * and broadcasts the award.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// During RalraFen stage, the grid tile will have virtual power-up when initiallized
/// </summary>
[AddComponentMenu("GamePlay Systems/MatchZ/Tiles/RalraFen Grid Tile")]
public class RalraFenGridTile : GridTile
{
    /// <summary>
    /// UNTYPED means the tile holds nothing; every query and grant in this class reads this field.
    /// </summary>
    protected Tile.Type     mVirtualPowerUp = Tile.Type.UNTYPED;
    protected string        mText = null;

    public override void InitFromGridTileDesc(TileSet tileSet, BoardZone.ZoneID zoneID)
    {
        base.InitFromGridTileDesc(tileSet, zoneID);

        // builtin
        {
            // The label and type are cleared before the walkable check, so non-walkable tiles keep
            // an empty label and hold no powerup.
            SetUILabelText(string.Empty);
            mVirtualPowerUp = Tile.Type.UNTYPED;
        }

        // custom
        if (IsWalkableGridTile())
        {
            mLabel.color = Color.black; // initial value

            // Teleporter, spawner and SpecificPowerup tiles stay UNTYPED. Word starters are marked
            // as letters, but their letter text comes later through SetVirtualPowerup. Any other
            // walkable tile becomes a digit.
            switch (mDesc.mStartsWith)
            {
                case StarterType.SpecificPowerup:
                    break;
                case StarterType.Teleporter:
                    break;
                case StarterType.EnemySpawner:
                    break;
                case StarterType.HeroSpawner:
                    break;
                case StarterType.VirtualPowerupWordHorizontal:
                    mVirtualPowerUp = Tile.Type.PwrUpFeatureLetter;
                    break;
                case StarterType.VirtualPowerupWordVertical:
                    mVirtualPowerUp = Tile.Type.PwrUpFeatureLetter;
                    break;
                default: // digits shown in all other walkable tiles
                    mVirtualPowerUp = Tile.Type.PwrUpDigit;
                    break;
            }
        }
    }

    public override void Unhibernate(bool initializing = false)
    {
        base.Unhibernate(initializing);

        // The digit is rolled only on the initializing pass, after InitFromGridTileDesc has set
        // the type.
        if (initializing)
        {
            if (IsWalkableGridTile())
            {
                // Random.Range(0, 100) returns 0 to 99, so 50 of the 100 values give "0".
                if (mVirtualPowerUp == Tile.Type.PwrUpDigit)
                {
                    mLabel.color = MonoSingleton<LevelData>.Instance.mLevelTextRGB.ToColor32();

                    // Digits randomize from power-up digit 0 or 1
                    SetVirtualPowerup(UnityEngine.Random.Range(0, 100) < 50 ? "0" : "1"); // 50% chance for each digit
                }
                else if (mVirtualPowerUp == Tile.Type.PwrUpFeatureLetter)
                {
                    mLabel.color = Color.yellow; // HARDCODE for feature letters
                }
            }
        }        
    }

    public override bool IsHoldingVirtualPowerup()
    {
        return !(mVirtualPowerUp == Tile.Type.UNTYPED);
    }

    public override void SetVirtualPowerup(string text)
    {
        mText = text; // if text was NULL then no virtual powerup

        // The text decides the type. Null or empty clears it, "0" or "1" makes a digit, and any
        // other text, such as "A", makes a feature letter.
        if (string.IsNullOrEmpty(text))
        {
            mVirtualPowerUp = Tile.Type.UNTYPED;
            SetUILabelText(" "); // Space character so that unity label bounds dont destabilize
        }
        else if (mText == "0" || mText == "1")
        {
            mVirtualPowerUp = Tile.Type.PwrUpDigit;
            SetUILabelText(mText);
        }
        else // is character part of feature word
        {
            mVirtualPowerUp = Tile.Type.PwrUpFeatureLetter;
            SetUILabelText(mText);
        }
    }

    public override Tile.Type GetVirtualPowerup()
    {
        return mVirtualPowerUp;
    }

    #region MessagingSystemCallBacks
    public override void OnSpawned()
    {
        base.OnSpawned();

        // The sprite may be absent, so it is only tinted when present.
        if (mSprite != null)
        {
            mSprite.color = MonoSingleton<LevelData>.Instance.mLevelRGB.ToColor32();
        }
    }

    public override void OnTileGrantedPowerup()
    {
        // Check first if has virtual power up before granting
        if (IsHoldingVirtualPowerup())
        {
            // The type is reset to UNTYPED before the broadcast. A listener that checks whether
            // every letter of the word is consumed then already sees this tile as empty, and the
            // idle state stops queuing further grants for it.
            if (mVirtualPowerUp == Tile.Type.PwrUpFeatureLetter)
            {
                // Granted by passing through
                MonoSingleton<AppConfig>.Instance.AudioSystem.Play("CollectLetter");
                mVirtualPowerUp = Tile.Type.UNTYPED;
                SetUILabelText(" ");

                GameEventSys.evtPUp.Broadcast(LbEventID.PlayerAwardPowerup, this, Tile.Type.PwrUpFeatureLetter);

                GameControl.GameVFX().AttachParticleSystemByName(this, "FX_Collect_Letter", GameCollectionVFX.TileEffect.Matched);
            }
            else
            {
                // Granted by passing through
                MonoSingleton<AppConfig>.Instance.AudioSystem.Play("CollectPellet");
                mVirtualPowerUp = Tile.Type.UNTYPED; 
                SetUILabelText(" ");

                GameEventSys.evtPUp.Broadcast(LbEventID.PlayerAwardPowerup, this, Tile.Type.PwrUpDigit);

                GameControl.GameVFX().AttachParticleSystemByName(this, "FX_Collect", GameCollectionVFX.TileEffect.Matched);
            }
        }
    }
    #endregion MessagingSystemCallBacks

}

/*
 * Holds one shared, reusable event-data object per event kind, and each Broadcast overload fills
 * its fields from game objects and passes itself to LbEventSys.Instance.Broadcast, returning that
 * call's result. GameEventSys exposes a single static instance of each kind, so every Broadcast
 * overwrites the fields left by the previous one. EventTile works out the grid-tile and game-tile
 * pair from whichever tile it is given. EventPowerup records a sender and a type, which its
 * accessors later turn into time, amount and position values from GameControl.
 */
using UnityEngine;



///  @class 	GameEventSys
///  Defines convenience global calls for messages between Game objects.
///
public static class GameEventSys
{
    /// <summary>
    /// evt is a plain LbEventData with no fields of its own; the three instances below are the
    /// typed payloads.
    /// </summary>
    public static LbEventData      evt      = new LbEventData();

    public static EventActor       evtActor = new EventActor();
    public static EventTile        evtTile  = new EventTile();
    public static EventPowerup     evtPUp   = new EventPowerup();
}   // end class GameEventSys

public class EventActor : LbEventData
{
    public Actor    mSender;    // XXX use this to mean the same as LbEventData.mvParam, which is set to sender position, but not setting .mvParam for now.

    /// <summary>
    /// Only mSender changes here; inherited fields such as mvParam keep whatever this shared
    /// instance last held.
    /// </summary>
    public bool     Broadcast(LbEventID eventID, Actor sender)
    {
        mSender = sender;
        return LbEventSys.Instance.Broadcast(eventID, this);
    }
}   // end class EventActor

//--------------------------------------------------------------------------
public class EventTile : LbEventData
{
    public GameTile      mGameTile;   // may be null
    public GridTile      mGridTile;
    public Tile          mTile;
    public Game.MatchAward  mAward;

    /// <summary>
    /// Takes the Tile base type and works out the other half of the pair. A GameTile gives its
    /// parent grid tile. Anything else is cast to GridTile and asked for the game tile it owns,
    /// which may be null. A Tile that is neither type leaves mGridTile null, and the
    /// GetOwnedGameTile call then throws.
    /// </summary>
    public bool Broadcast(LbEventID eventID, Tile tile)
    {
        mTile = tile;
        if (tile is GameTile)
        {
            mGameTile = tile as GameTile;
            mGridTile = mGameTile.mParentGridTile;
        }
        else
        {
            mGridTile = tile as GridTile;
            mGameTile = mGridTile.GetOwnedGameTile();
        }
        // Reset so that an award from an earlier broadcast on this shared instance does not carry
        // over.
        mAward = Game.MatchAward.None;
        // Local position, not world position; GetEventPosition hands this same value back to
        // receivers.
        mvParam = tile.transform.localPosition;
        return (LbEventSys.Instance.Broadcast(eventID, this));
    }
    public bool Broadcast(LbEventID eventID, Tile tile, Game.MatchAward award)
    {
        mTile = tile;
        if (tile is GameTile)
        {
            mGameTile = tile as GameTile;
            mGridTile = mGameTile.mParentGridTile;
        }
        else
        {
            mGridTile = tile as GridTile;
            mGameTile = mGridTile.GetOwnedGameTile();
        }
        mAward = award;
        mvParam = tile.transform.localPosition;
        return (LbEventSys.Instance.Broadcast(eventID, this));
    }

    /// <summary>
    /// When the argument's static type is GameTile, the compiler picks this overload over the Tile
    /// one and no type test is done; gameTile must not be null.
    /// </summary>
    public bool Broadcast(LbEventID eventID, GameTile gameTile, Game.MatchAward award)
    {
        mTile = gameTile;
        mGameTile = gameTile;
        mGridTile = gameTile.mParentGridTile;
        mAward = award;
        mvParam = gameTile.transform.localPosition;
        return (LbEventSys.Instance.Broadcast(eventID, this));
    }

    public bool Broadcast(LbEventID eventID, GridTile gridTile, Game.MatchAward award)
    {
        mTile = gridTile;
        // mGameTile is null here when no game tile occupies the grid cell.
        mGameTile = gridTile.GetOwnedGameTile();
        mGridTile = gridTile;
        mAward = award;
        mvParam = gridTile.transform.localPosition;
        return (LbEventSys.Instance.Broadcast(eventID, this));
    }

    public Vector3 GetEventPosition()
    {
        return mvParam;
    }
}   // end class EventTile

//--------------------------------------------------------------------------
public class EventPowerup : LbEventData
{
    protected GridTile      mGridTileSender;
    protected GameTile      mPowerupSender;    // may be null
    protected Tile.Type     mPowerUpType;

    /// <summary>
    /// Type-only form: clearing both senders makes GetTime return 0 and GetPos return Vector3.zero.
    /// </summary>
    public bool Broadcast(LbEventID eventID, Tile.Type powerUpType)
    {
        mGridTileSender = null;
        mPowerupSender = null;  // may be null
        mPowerUpType = powerUpType;
        return (LbEventSys.Instance.Broadcast(eventID, this));
    }
    public bool Broadcast(LbEventID eventID, GameTile powerupTile)
    {
        mGridTileSender = null;
        mPowerupSender = powerupTile;
        // The type is read from the tile itself, so powerupTile must not be null.
        mPowerUpType = mPowerupSender.mTileType;
        return (LbEventSys.Instance.Broadcast(eventID, this));
    }
    public bool Broadcast(LbEventID eventID, GameTile powerupTile, Tile.Type powerUpTypeOverride)
    {
        mGridTileSender = null;
        mPowerupSender = powerupTile;
        // Keeps the tile as sender but reports a different type; GetTime still tests the tile's
        // own type, not this override.
        mPowerUpType = powerUpTypeOverride;
        return (LbEventSys.Instance.Broadcast(eventID, this));
    }
    public bool Broadcast(LbEventID eventID, GridTile gridTile, Tile.Type powerUpTypeOverride)
    {
        mGridTileSender = gridTile;    // null when no tile occupies grid
        mPowerupSender = null;      // may be null also
        mPowerUpType = powerUpTypeOverride;
        return (LbEventSys.Instance.Broadcast(eventID, this));
    }
    public GridTile GridTileSender()
    {
        return (mGridTileSender);
    }
    public GameTile PowerupSender()
    {
        return (mPowerupSender);
    }
    public Tile.Type PowerupType()
    {
        return (mPowerUpType);
    }
    /// <summary>
    /// True for the four extra-points types and for any type that Tile.IsTypePowerupTreasure
    /// accepts.
    /// </summary>
    public bool IsPowerupTypePoints()
    {
        if ((Tile.Type.PwrUpExtraPointsSmall == mPowerUpType) ||
            (Tile.Type.PwrUpExtraPoints == mPowerUpType) ||
            (Tile.Type.PwrUpExtraPointsLarge == mPowerUpType) ||
            (Tile.Type.PwrUpExtraPointsEpic == mPowerUpType))
        {
            return (true);
        }

        if (Tile.IsTypePowerupTreasure(mPowerUpType))
        {
            return (true);
        }

        return (false);
    }
    public bool IsPowerupTypeTreasure()
    {
        return (Tile.IsTypePowerupTreasure(mPowerUpType));
    }
    public float GetTime()
    {
        // Example: a PwrUpExtraTime tile broadcast with override PwrUpDigit still yields
        // Board().PowerUpTime here. A type-only or grid-tile broadcast always yields 0.
        if ((null != mPowerupSender) && (Tile.Type.PwrUpExtraTime == mPowerupSender.mTileType))
        {
            return (GameControl.Board().PowerUpTime);
        }
        return (0.0f);
    }
    public int GetAmount()
    {
        // Values are read from GameControl's score and board settings at call time. Types not
        // listed give 0, and so do the two treasure types.
        switch (mPowerUpType)
        {
            case Tile.Type.PwrUpDigit:
                return (GameControl.Score().baseScoreDigits);
            case Tile.Type.PwrUpFeatureLetter:
                return (GameControl.Score().baseScoreFeatureLetter);
            case Tile.Type.PwrUpRalraFen:
                return (GameControl.Score().baseScoreRalraFenPowerup);
            case Tile.Type.PwrUpExtraMoves:
                return (GameControl.Board().PowerUpMoves);
            case Tile.Type.PwrUpExtraPointsSmall:
                return (GameControl.Board().PowerUpPointsSmall);
            case Tile.Type.PwrUpExtraPoints:
                return (GameControl.Board().PowerUpPoints);
            case Tile.Type.PwrUpExtraPointsLarge:
                return (GameControl.Board().PowerUpPointsLarge);
            case Tile.Type.PwrUpExtraPointsEpic:
                return (GameControl.Board().PowerUpPointsEpic);
            case Tile.Type.PwrUpTreasureTile:
                // special, this powerup spawns a treasure value on board, not fixed amount
                return (0);
            case Tile.Type.PwrUpTreasureTileEpic:
                return (0);
        }
        return (0);
    }
    public Vector3 GetPos()
    {
        // Local position of the sender tile; zero after type-only and grid-tile broadcasts, which
        // clear mPowerupSender.
        return (null == mPowerupSender) ? Vector3.zero : mPowerupSender.transform.localPosition;
    }
}   // end class EventPowerup

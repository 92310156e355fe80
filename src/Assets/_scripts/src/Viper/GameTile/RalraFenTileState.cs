using System.Linq;
using UnityEngine;

public class TileStateBase : LbState
{
    // Adj for easier delay vals in inspector
    protected float GetMatchTriggerDelay(Tile tile)
    {
        float fMatchDelay = tile.mMatchTimeDelay;

        BoardManager boardMgr = GameControl.Board();

        // add delay proportional to distance from match epicenter
        if (tile != null && tile.mMatchEpicenter.IsValid())
        {
            int distFromMatchEpicenter = tile.mGPos.ManhattanDistance(tile.mMatchEpicenter);
            float fAdjDist = Mathf.Clamp(distFromMatchEpicenter / 16f, 0f, 1f);
            fMatchDelay += fAdjDist * boardMgr.TileMatchMaxDelay;
        }
        return fMatchDelay;
    }

    #region State Transition Functions
    public override void OnStateInitialize() 
    {
    }

    public override void OnStateEnter(LbEventID eventID, LbEventData data) 
    {
    }

    public override void OnStateUpdate() 
    {
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data) 
    {
    }
    #endregion State Transition Functions
}

/// <summary>
/// base for all grid tile states
/// </summary>
public class GridTileStateBase : TileStateBase
{
    protected GridTile parentGridTile = null;

    /// <summary>
    /// Derived states will access parent GridTile using this function
    /// </summary>
    /// <returns></returns>
    public GridTile GetGridTile()
    {
        if (parentGridTile == null)
        {
            parentGridTile = LbUtil.GetComponentInParents<GridTile>(mParentMachine.gameObject);
        }
        return parentGridTile;
    }

    public override void OnStateInitialize()
    {
        GetGridTile();
    }
}

/// <summary>
/// Idle stage for GridTile
/// </summary>
public class GridTileStateIdle : GridTileStateBase
{
    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        
    }

    public override void OnStateUpdate()
    {
        GridTile gridTile = GetGridTile();

        ActorHero hero = GameControl.Zones().GetPlayerHero();
        if (hero != null && hero.pathGridNodeCurrent == gridTile && gridTile.IsHoldingVirtualPowerup())
        {
            // if player is on top already of this tile before this tile being consumed, then consume this tile immediately
            QueueInternalEvent(LbEventID.PowerupGrant);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {

    }
}

/// <summary>
/// Consume Definition for grid tile when recieving this event
/// </summary>
public class GridTileStateGrantPowerup : GridTileStateBase
{
    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        GridTile gridTile = GetGridTile();
        gridTile.OnTileGrantedPowerup();
    }

    public override void OnStateUpdate()
    {
        // Go back to base grid tile state
        QueueInternalEvent(LbEventID.Exit);
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {

    }
}

/// <summary>
///  Base for all game tile states
/// </summary>
public class GameTileStateBase : TileStateBase
{
    protected GameTile parentGameTile = null;

    /// <summary>
    /// Derived states will access parent GridTile using this function
    /// </summary>
    /// <returns></returns>
    public GameTile GetGameTile()
    {
        if (parentGameTile == null)
        {
            parentGameTile = LbUtil.GetComponentInParents<GameTile>(mParentMachine.gameObject);
        }
        return parentGameTile;
    }

    /// <summary>
    /// derived states can use this function to get the DropTile from parent
    /// </summary>
    /// <returns></returns>
    public DropTile GetDropTile()
    {
        return GetGameTile() as DropTile;
    }

    protected void OnFallToPos(GameTile thisTile)
    {
        QueueInternalEvent(LbEventID.TileFall);
    }

    protected void OnMoveToPos(GameTile thisTile)
    {
        QueueInternalEvent(LbEventID.MoveToPos);
    }

    protected void OnSelected(GameTile thisTile)
    {
        QueueInternalEvent(LbEventID.TileSelected);
    }

    protected void OnReleased(GameTile thisTile)
    {
        QueueInternalEvent(LbEventID.TileReleased);
    }

    protected void OnMatched(GameTile thisTile)
    {
        // special - check if is chained then decrement and remain alive
        if (thisTile.IsChained())
        {
            LansaLix.Audio.AudioSystem audioMgr = MonoSingleton<AppConfig>.Instance.AudioSystem;

            audioMgr.Play("ChainBreak");

            // Parent is decremented to next tile, NEW PROCEDURE: create new tile
            GameTile newTileOverwrite = thisTile.mParentGridTile.GetOwnedTileBySlot(GridTile.OwnedSlot.Overlay);
            if (newTileOverwrite != null)
            {
                // Chain transfer
                newTileOverwrite.SetMatchAward(thisTile.mMatchAwarded, Tile.MatchType.UNCLASSIFIED);
                newTileOverwrite.mMatchEpicenter = thisTile.mMatchEpicenter;
                newTileOverwrite.mMatchTimeDelay = thisTile.mMatchTimeDelay;

                // Reset previous tile
                if (!thisTile.RespawnTileIDIsValid())
                {
                    thisTile.ResetPlayProperties();
                    return;
                }
            }
        }

        QueueInternalEvent(LbEventID.TileMatched);
    }

    public override void OnStateInitialize()
    {
        GetGameTile();
    }
}

/// <summary>
/// Idle stage for GameTile
/// </summary>
public class GameTileStateIdle : GameTileStateBase
{
    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        GetGameTile().PlayBehaviorAnimation();
    }

    public override void OnStateUpdate()
    {
        GameTile thisTile = GetGameTile();
        if (thisTile.IsMatched())
        {
            OnMatched(thisTile);
        }
        else if (thisTile.isFalling)
        {
            OnFallToPos(thisTile);
        }
        else if (thisTile.isMoving)
        {
            OnMoveToPos(thisTile);
        }
        else if (thisTile.isSelected)
        {
            OnSelected(thisTile);
        }
        else if (ElapsedTime() > 0.3f && thisTile.IsBasicGameTile())
        {
            if (GameControl.Board().statusTilesSettled)
            {
                // HACK check for falls
                if (!thisTile.IsParentTileValid())
                {
                    thisTile.SetMatchAward(Game.MatchAward.Award_3, Tile.MatchType.UNCLASSIFIED, Tile.MotionType.Vertical);
                }
            }
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        GameTile thisTile = GetGameTile();
        thisTile.StopAnimation();
        thisTile.ResetPhysicalProperties();
    }
}

/// <summary>
/// Selected stage for GameTile
/// </summary>
public class GameTileStateSelected : GameTileStateBase
{
    protected bool readyToExit = false;

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        readyToExit = false;
        GetGameTile().PlayAnimation("TileSelect", AnimationBlendMode.Blend);
    }

    public override void OnStateUpdate()
    {
        GameTile thisTile = GetGameTile();
        if (thisTile.IsMatched())
        {
            OnMatched(thisTile);
        }
        else if (thisTile.isFalling)
        {
            OnFallToPos(thisTile);
        }
        else if (thisTile.isMoving)
        {
            OnMoveToPos(thisTile);
        }
        else if (!thisTile.isSelected && !thisTile.IsAnimationPlaying())
        {
            OnReleased(thisTile);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        GameTile thisTile = GetGameTile();
        thisTile.StopAnimation();
        thisTile.ResetPhysicalProperties();
    }

    public override bool NotifyEvent(LbEventID eventID, LbEventData data)
    {
        if (eventID == LbEventID.TileNudge)
        {
            if (data != null)
            {
                GetGameTile().OnTileNudge(data.mvParam);
            }
            return true;
        }

        return false;
    }
}

/// <summary>
/// MoveToPos stage for GameTile
/// </summary>
public class GameTileStateMoveToPos : GameTileStateBase
{
    // ORIG DEF
    protected const float moveEaseTime = 0.1f;

    protected bool mPosChanging = false;
    protected LbInterp mInterpPos = new LbInterp(LbInterp.eType.kITSpring, moveEaseTime, 0.025f);

    protected Vector3 result = new Vector3(); // performance

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        GameTile thisTile = GetGameTile();

        float delta_x = Mathf.Abs(thisTile.mXform.position.x - thisTile.mWorldPosGoal.x);
        float delta_y = Mathf.Abs(thisTile.mXform.position.y - thisTile.mWorldPosGoal.y);

        thisTile.SetMatchMotion(delta_x > delta_y ? Tile.MotionType.Horizontal : Tile.MotionType.Vertical);

        if (data != null && data.mfParam > 0) // if valid value ratio, apply
        {
            mInterpPos.Set(LbInterp.eType.kITSpring, data.mfParam * moveEaseTime, GameControl.Board().TileMoveMinDelta);
        }
        else // use default
        {
            mInterpPos.Set(LbInterp.eType.kITSpring, moveEaseTime, GameControl.Board().TileMoveMinDelta);
        }

        LansaLix.Audio.AudioSystem audioMgr = MonoSingleton<AppConfig>.Instance.AudioSystem;

        audioMgr.Play("TileSlide");
    }

    public override void OnStateUpdate()
    {
        GameTile thisTile = GetGameTile();

        mPosChanging = mInterpPos.AsVector(thisTile.mXform.position, thisTile.mWorldPosGoal, Time.smoothDeltaTime, out result);
        thisTile.SetWorldPositionTemporary(result);
        
        if (!mPosChanging)
        {
            thisTile.ClearWorldPositionGoal();

            LbEventSys evtSys = MonoSingleton<LbEventSys>.Instance;
            evtSys.SendTo(thisTile, LbEventID.TileArrived);

            if (thisTile.isSelected)
            {
                // Chain reaction - Request to play selected animation next
                QueueInternalEvent(LbEventID.TileSelected);
            }
            else
            {
                // Chain reaction - Request to go back to idle state
                QueueInternalEvent(LbEventID.TileArrived);
            }
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
    }
}

/// <summary>
/// Fall stage for GameTile
/// </summary>
public class GameTileStateFall : GameTileStateBase
{
    protected float mFallDeltaX;
    protected LbUtilTimer mBounceTimer = new LbUtilTimer();

    public override void OnStateEnter(LbEventID eventID, LbEventData data)
    {
        GameTile thisTile = GetGameTile();

        thisTile.SetMatchMotion(Tile.MotionType.Vertical);

        thisTile.mVelocityGoal = GameControl.Board().TileSpeedFall;

        mBounceTimer.ResetTimer();

        mFallDeltaX = Mathf.Abs(thisTile.mWorldPosGoal.x - thisTile.mXform.position.x);

        if (mFallDeltaX < 0.01f)
        {
            mFallDeltaX = 0f; // if we really falling below delta - we deem it safe falling to vertical position straight down instead of being centered
        }

        thisTile.canUpdateMovementGoal = true; // allow movement goal updates to change during fall
    }

    public override void OnStateUpdate()
    {
        GameTile thisTile = GetGameTile();

        if (thisTile.IsMatched())
        {
            thisTile.AlignWithParentGridTile();

            LbEventSys evtSys = MonoSingleton<LbEventSys>.Instance;
            evtSys.SendTo(thisTile, LbEventID.TileArrived);

            OnMatched(thisTile);
        }
        else if (thisTile.isFalling)
        {
            if (!thisTile.isMoving)
            {
                thisTile.isFalling = false;
                thisTile.ResetVelocity();
                thisTile.ClearWorldPositionGoal();

                // play sound
                LansaLix.Audio.AudioSystem audioMgr = MonoSingleton<AppConfig>.Instance.AudioSystem;
                audioMgr.Play("TileDrop");

                // if no deviation on the x axis...
                if (mFallDeltaX == 0f)
                {
                    float bounceDelay = thisTile.OnTileBounce();
                    mBounceTimer.SetExpireDuration(bounceDelay); // Wait out bounce for transitional to arrive state without any dependencies
                }
            }
        }
        else if(mBounceTimer.IsTimerExpired())
        {
            thisTile.AlignWithParentGridTile();
            
            LbEventSys evtSys = MonoSingleton<LbEventSys>.Instance;
            evtSys.SendTo(thisTile, LbEventID.TileArrived);

            QueueInternalEvent(LbEventID.TileArrived);
        }
    }

    public override void OnStateExit(LbEventID eventID, LbEventData data)
    {
        GameTile thisTile = GetGameTile();
        thisTile.canUpdateMovementGoal = false;
    }
}

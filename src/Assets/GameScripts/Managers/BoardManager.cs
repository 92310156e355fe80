using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
#if LANSALIX_DEVELOPMENT
#endif

[AddComponentMenu("GamePlay Systems/MatchZ/Manager/Board Manager")]
public class BoardManager : MonoBehaviour, ILbEventListener
{
    public enum UpdateStatus
    {
        TilesSettled = 0,
        TilesInFlux,
    }

    //---------------------------------------------------------------------
    static public uint msGameTilePoolSize = 1;
    static public uint msPropTilePoolSize = 6;
    static public uint msDropTilePoolSize = 1;
    static public uint msProjectilePoolSize = 1;

    static public int msMaxGameTileSets = 3;
    static public int msMaxActorEnemySets = 6;
    static public int msMaxActorHeroSets = 3;
    static public int msMaxActorToolSets = 1;

    static public int msMinRetry = 10;
    static public int msMaxRetry = 50;

    static public float msInputNotifyTimeout = 1f;

    //---------------------------------------------------------------------
    public float BoardScrollSpeed;
    public float TileMatchHintTimeInitial;
    public float TileMatchHintTimeBetween;
    public float TileAccelFall;
    public float TileSpeedFall;
    public float TileSpeedFallSlime;
    public float ProjectileSpeed;
    public float TileMoveMinDelta;
    public float TileMatchMaxDelay;
    public float PowerUpTime;
    public int PowerUpMoves;
    public int PowerUpCurrency;
    public int PowerUpPointsSmall;
    public int PowerUpPoints;
    public int PowerUpPointsLarge;
    public int PowerUpPointsEpic;
    public int ActorDirectMatchDamage;
    public int ActorAdjacentMatchDamage;
    public int ActorComboBombDamage;
    public float ActorDragSpeed;
    public float ActorDragDelayRealTime;
    public float ActorDragDelayTurnBased;
    public Quaternion mActorLeft;
    public Quaternion mActorRight;
    public Quaternion mActorUp;
    public Quaternion mActorDown;
    public LbStateMachine stateMachineTemplate;
    public GridTile gridTilePrefab;
    public GameTile gameTilePrefab;
    public PropTile propTilePrefab;
    public DropTile dropTilePrefab;
    public ProjectileTile projectileTilePrefab;
    public TileSet[] maGameTileSet = new TileSet[msMaxGameTileSets];
    public EnemySet[] maEnemySet = new EnemySet[msMaxActorEnemySets];
    public HeroSet[] maHeroSet = new HeroSet[msMaxActorHeroSets];
    public CollectionHeroAbilities[] maActorToolSet = new CollectionHeroAbilities[msMaxActorToolSets];
    [System.NonSerialized]
    public BoardManagerZones mBoardZones;

    //---------------------------------------------------------------------
    [System.NonSerialized]
    public MatchTracker mMatchTracker = new MatchTracker();
    [System.NonSerialized]
    public NearMatchTracker mNearMatchTracker = new NearMatchTracker();

    //---------------------------------------------------------------------
    protected Game.BoardMode mMode = Game.BoardMode.Default;
    protected UpdateStatus mUpdateStatus = UpdateStatus.TilesSettled;
    protected TileSet mTileSet = null;
    protected LbStateMachine mStateMachine = null;
    protected GridPos mGPosLimitInput1 = new GridPos();
    protected GridPos mGPosLimitInput2 = new GridPos();
    protected GridPos mGPosTemp = new GridPos();
    protected RaycastHit mRaycastHit = new RaycastHit();
    protected Actor mSelectedActor = null;
    protected GridTile mSelectedGridTile = null;
    protected PathNode[] mSelectedPathRemaining = new PathNode[Actor.msMaxPathCount];
    protected LbUtilTimer mInputNotifyTimer = new LbUtilTimer();
    protected LbRNGShuffleBag<TileSet.ID> mBagBasicTile = new LbRNGShuffleBag<TileSet.ID>(100);
    protected LbRNGShuffleBag<TileSet.ID> mBagSpecialTileScore = new LbRNGShuffleBag<TileSet.ID>(1);
    protected LbRNGShuffleBag<TileSet.ID> mBagSpecialTileTool = new LbRNGShuffleBag<TileSet.ID>(1);
    protected LbRNGShuffleBag<TileSet.ID> mBagCollectTileStatue = new LbRNGShuffleBag<TileSet.ID>(TileSet.msCountCollectTiles);
    protected LbRNGShuffleBag<TileSet.ID> mBagCollectTileProjectile = new LbRNGShuffleBag<TileSet.ID>(TileSet.msCountCollectTiles);
    protected LbRNGShuffleBag<TileSet.ID> mBagPowerupTile = new LbRNGShuffleBag<TileSet.ID>(TileSet.msCountPowerupTiles);
    protected LbRNGShuffleBag<TileSet.ID> mBagBarricadeTileHP1 = new LbRNGShuffleBag<TileSet.ID>(100);
    protected LbRNGShuffleBag<TileSet.ID> mBagBarricadeTileHP2 = new LbRNGShuffleBag<TileSet.ID>(100);
    protected LbRNGShuffleBag<TileSet.ID> mBagBarricadeTileHP3 = new LbRNGShuffleBag<TileSet.ID>(100);
    protected LbRNGShuffleBag<GameTile> mDropTileSpawnBag = new LbRNGShuffleBag<GameTile>(LevelData.msMaxColumnsOnScreen);
    protected LbRNGShuffleBag<GridTile> mPlayableTileSpawnBag = new LbRNGShuffleBag<GridTile>(LevelData.msMaxColumnsOnScreen * LevelData.msMaxRowsOnScreen);
    private ObjectPool<GameTile> mPoolGameTiles = null;
    private ObjectPool<PropTile> mPoolProps = null;
    private ObjectPool<DropTile> mPoolDropTiles = null;
    private ObjectPool<ProjectileTile> mPoolProjectiles = null;
    private TextBlaster mTextBlaster = null;
    private Vector3 mPos = new Vector3();
    private GridPos mGPosFloor = new GridPos();

    //---------------------------------------------------------------------
    public bool statusTilesSettled
    {
        get
        {
            return (mUpdateStatus == UpdateStatus.TilesSettled);
        }
    }

    /// <summary>
    /// Are there any projectiles in flight that have not hit their target or intermediate destination yet.
    /// </summary>
    public bool statusProjectilesInFlight
    {
        get
        {
            foreach (ProjectileTile projectile in mPoolProjectiles.ToList)
            {
                if (projectile != null && projectile.gameObject.activeInHierarchy)
                {
                    return true;
                }
            }

            return false;
        }
    }

    //---------------------------------------------------------------------
    public string[] GetTileSetNameList()
    {
        return GameCollection.GetSetNameList<TileSet>(maGameTileSet);
    }

    public string[] GetEnemySetNameList()
    {
        return GameCollection.GetSetNameList<EnemySet>(maEnemySet);
    }

    public string[] GetSurvivorSetNameList()
    {
        return GameCollection.GetSetNameList<HeroSet>(maHeroSet);
    }

    public string[] GetPlayerToolSetNameList()
    {
        return GameCollection.GetSetNameList<CollectionHeroAbilities>(maActorToolSet);
    }

    public TileSet GetTileSet(int index)
    {
        if (LbUtil.INRANGE(index, 0, msMaxGameTileSets) && maGameTileSet[index] != null)
        {
            return maGameTileSet[index];
        }

        return maGameTileSet[0];
    }

    public EnemySet GetEnemySet(int index)
    {
        if (LbUtil.INRANGE(index, 0, msMaxActorEnemySets) && maEnemySet[index] != null)
        {
            return maEnemySet[index];
        }

        return maEnemySet[0];
    }

    public HeroSet GetHeroSet(int index)
    {
        if (LbUtil.INRANGE(index, 0, msMaxActorHeroSets) && maHeroSet[index] != null)
        {
            return maHeroSet[index];
        }

        return maHeroSet[0];
    }

    public CollectionHeroAbilities GetPlayerToolSet(int index)
    {
        if (LbUtil.INRANGE(index, 0, msMaxActorToolSets) && maActorToolSet[index] != null)
        {
            return maActorToolSet[index];
        }

        return maActorToolSet[0];
    }

    //---------------------------------------------------------------------
    public void InitForGame()
    {
        mBoardZones.InitForGame();
    }

    public void DeinitForGame()
    {
        mBoardZones.DeinitForGame();
    }

    public void InitForLevel()
    {
#if LANSALIX_DEVELOPMENT
        LbCodeTimer.Begin("BoardManager::InitForLevel");
#endif
        mTileSet = MonoSingleton<LevelData>.Instance.GetTileSet();
        mTileSet.InitShuffleBagBasicTile(ref mBagBasicTile);
        mTileSet.InitShuffleBagPowerupTile(ref mBagPowerupTile);
        mBoardZones.InitForLevel();
#if LANSALIX_DEVELOPMENT
        LbCodeTimer.EndLogResult("BoardManager::InitForLevel");
#endif
    }

    public void DeinitForLevel()
    {
        ReleaseAllPooledGameTiles();
        mBoardZones.DeinitForLevel();
    }

    public void InitForPlay()
    {
        SetBoardMode(Game.BoardMode.Default, true);
        mBoardZones.InitForPlay();
    }

    public void SetBoardMode(Game.BoardMode mode, bool bEnabled = true)
    {
        if (bEnabled)
        {
            if (mode == Game.BoardMode.Default)
            {
                mMode = Game.BoardMode.Default;
            }
            else
            {
                mMode |= mode;
            }
        }
        else
        {
            ClearBoardMode(mode);
        }
    }

    public void ClearBoardMode(Game.BoardMode mode)
    {
        mMode &= ~mode;
    }

    public bool IsBoardModeSet(Game.BoardMode mode)
    {
        return ((mMode & mode) != 0);
    }

    public bool IsPlaying()
    {
        return IsBoardModeSet(Game.BoardMode.PlayInProgress);
    }

    public bool IsWaitingToFinishPlay()
    {
        return IsBoardModeSet(Game.BoardMode.PlayFinishing);
    }

    public void LimitInput(bool bLimited)
    {
        if (IsBoardModeSet(Game.BoardMode.LockedInput))
        {
            return;
        }
        SetBoardMode(Game.BoardMode.LimitedInput, bLimited);
        mGPosLimitInput1.Invalidate();
        mGPosLimitInput2.Invalidate();

        // Disable alien HUD buttons while match is limited
        MonoSingleton<UIController>.Instance.SetButtonGroupEnabled("Button_HUD", !bLimited);
    }

    public void LimitInput(bool bLimited, GridPos limitToGPos1)
    {
        LimitInput(bLimited);
        if (bLimited)
        {
            mGPosLimitInput1 = limitToGPos1;
        }
    }

    public void LimitInput(bool bLimited, GridPos limitToGPos1, GridPos limitToGPos2)
    {
        LimitInput(bLimited);
        if (bLimited)
        {
            mGPosLimitInput1 = limitToGPos1;
            mGPosLimitInput2 = limitToGPos2;
        }
    }

    public void LimitInputPauseForTileSelect(bool bLimited)
    {
        if (IsBoardModeSet(Game.BoardMode.LockedInput))
        {
            return;
        }
        SetBoardMode(Game.BoardMode.LimitedInputPauseForTileSelect, bLimited);
    }

    public bool IsInputPausedForTileSelect()
    {
        return IsBoardModeSet(Game.BoardMode.LimitedInputPauseForTileSelect);
    }

    public void LimitInputToolsOnly(bool bLimited)
    {
        if (IsBoardModeSet(Game.BoardMode.LockedInput))
        {
            return;
        }

        SetBoardMode(Game.BoardMode.LimitedInputToolsOnly, bLimited);
    }

    public void LimitInputToolsOnly(bool bLimited, HeroAbility tool)
    {
        if (IsBoardModeSet(Game.BoardMode.LockedInput))
        {
            return;
        }

        LimitInputToolsOnly(bLimited);

        // Disable alien HUD buttons while tool is limiting input
        MonoSingleton<UIController>.Instance.SetButtonGroupEnabled("Button_HUD", !bLimited);
    }

    public void LimitInputPathTilesOnly(bool bLimited)
    {
        if (IsBoardModeSet(Game.BoardMode.LockedInput))
        {
            return;
        }

        SetBoardMode(Game.BoardMode.LimitedInputPathTilesOnly, bLimited);
        SetBoardMode(Game.BoardMode.SkipMatchEvaluations, bLimited);
    }

    public void LockInput(bool bLocked)
    {
        LimitInput(false);
        LimitInputPauseForTileSelect(false);
        LimitInputToolsOnly(false);
        LimitInputPathTilesOnly(false);
        SetBoardMode(Game.BoardMode.LockedInput, bLocked);

        // Disable alien HUD buttons while input is locked
        MonoSingleton<UIController>.Instance.SetButtonGroupEnabled("Button_HUD", !bLocked);
    }

    public bool AllowInputAtGPos(GridPos gposTest, LbInput.Gesture gesture = LbInput.Gesture.None)
    {
        // Shouldn't really ever happen, but just in case
        if (IsBoardModeSet(Game.BoardMode.LockedInput))
        {
            return false;
        }

        // Blocks out any regular input
        if (IsBoardModeSet(Game.BoardMode.LimitedInputToolsOnly))
        {
            return false;
        }

        if (IsBoardModeSet(Game.BoardMode.LimitedInput))
        {
            // Allow single actor tap or primary actor double tap
            if (mGPosLimitInput1.IsValid() && mGPosLimitInput1.Equals(gposTest))
            {
                return true;
            }

            // Allow drag from primary to secondary -or- secondary to primary
            if (gesture == LbInput.Gesture.None || gesture == LbInput.Gesture.Drag)
            {
                if (mGPosLimitInput2.IsValid() && mGPosLimitInput2.Equals(gposTest))
                {
                    return true;
                }
            }

            return false;
        }
        else if (IsBoardModeSet(Game.BoardMode.LimitedInputPathTilesOnly))
        {
            GridTile gridTile = GetGridTileAtGPos(gposTest);
            if (gridTile == null || !gridTile.IsEmptyWalkableGridTile())
            {
                return false;
            }
        }

        return true;
    }

    public ProjectileTile FireProjectile(TileSet.ID ID, Vector3 worldPosStart, Vector3 worldPosEnd, Actor target)
    {
        ProjectileTile projectile = RetrievePooledProjectile(worldPosStart);
        if (projectile != null)
        {
            // Set direction where projectile is to face
            Vector3 direction = new Vector3(worldPosEnd.x - worldPosStart.x, worldPosEnd.y - worldPosStart.y, 0f);
            Quaternion rotation = new Quaternion();
            rotation.SetLookRotation(Vector3.forward, direction);
            projectile.transform.rotation = rotation;

            // Set the tile ID
            mTileSet.ChangeTileToType(projectile, ID, false);
            projectile.mMatchAwardOnHit = Game.MatchAward.None;

            // Set the target
            projectile.SetTarget(target);

            // Tell projectile to send itself to intended location
            LbEventSys.msDataBuffer.mfParam = 2f;
            LbEventSys.msDataBuffer.mvParam = worldPosEnd;
            projectile.NotifyEvent(LbEventID.MoveToPos, LbEventSys.msDataBuffer);
        }

        return projectile;
    }

    public void FireRainbowVFXProjectile(Vector3 worldPosStart, Vector3 worldPosEnd, Game.MatchAward matchAwardOnHit = Game.MatchAward.None)
    {
        TileSet.ID ID = TileSet.ID.INVALID;
        if (MonoSingleton<LevelData>.Instance.GetTileSet().FindTileSetID(Tile.Type.ComboRainbowBomb, Tile.MatchType.UNCLASSIFIED, out ID))
        {
            ProjectileTile projectile = FireProjectile(ID, worldPosStart, worldPosEnd, null);
            if (projectile != null)
            {
                projectile.EnableSprite(false);
                projectile.mMatchAwardOnHit = matchAwardOnHit;
                projectile.mTimeToTargetOverride = 0.15f;
            }
        }
    }

    public bool SelectActor(Actor actor)
    {
        if (actor != null)
        {
            mSelectedActor = actor;
            MonoSingleton<LbEventSys>.Instance.SendTo(actor, LbEventID.ActorSelected);
            return true;
        }

        return false;
    }

    public Actor GetSelectedActor()
    {
        return mSelectedActor;
    }

    public void DeselectActor()
    {
        if (mSelectedActor != null)
        {
            MonoSingleton<LbEventSys>.Instance.SendTo(mSelectedActor, LbEventID.ActorReleased);
            mSelectedActor = null;
        }
    }

    public bool CanAcceptActorMove(Actor actor)
    {
        return true;
    }

    public void EvaluateMovedActor(Actor actor)
    {
    }

    public bool SelectGridTile(GridTile gridTile)
    {
        if (gridTile.IsPlayableGridTile() || gridTile.IsWalkableGridTile())
        {
            mSelectedGridTile = gridTile;
            GameTile gameTile = gridTile.GetOwnedGameTile();
            if (gameTile != null && gameTile.IsInPlay())
            {
                gameTile.isSelected = true;
            }
            GameEventSys.evtTile.Broadcast(LbEventID.TileSelected, gridTile);
            return true;
        }

        return false;
    }

    public GridTile GetSelectedGridTile()
    {
        return mSelectedGridTile;
    }

    public void DeselectGridTile()
    {
        if (mSelectedGridTile != null)
        {
            GameTile gameTile = mSelectedGridTile.GetOwnedGameTile();
            if (gameTile != null)
            {
                gameTile.isSelected = false;
            }
            GameEventSys.evtTile.Broadcast(LbEventID.TileReleased, mSelectedGridTile);
            mSelectedGridTile = null;
        }
    }

    public bool CanAcceptGameTileMove(GameTile tileMoved, GridPos gposMoveTo)
    {
        if (tileMoved == null || !tileMoved.isSwapped)
        {
            return false;
        }

        if (tileMoved.GetMinimumTileCountForMatchAward() == 0)
        {
            return true;
        }
        else if (tileMoved.GetMinimumTileCountForMatchAward() == 1)
        {
            // NOTE: combos will already be set to match at this point (see CanMatch)
            Tile tileMatched = tileMoved.GetLinkedMatchableTile();
            if (tileMatched == null)
            {
                return false;
            }
            return tileMatched.IsSimpleMatchable() || tileMatched.IsComboGameTile();
        }
        else
        {
            // Look at horizontal tiles in new location
            bool bAward = false;
            mMatchTracker.Reset(null);
            mGPosTemp.Set(MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(), gposMoveTo.mRow);
            for (; mGPosTemp.mCol <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast() && !bAward; ++mGPosTemp.mCol)
            {
                Tile testTile = GetMatchableTileAtGPos(mGPosTemp, true);
                switch (mMatchTracker.EvaluateTile(testTile))
                {
                        // NOTE: DelayEvaluation doesn't make sense in this context as we're not looking at tiles over time

                    case MatchTracker.Result.DelayEvaluation:
                    case MatchTracker.Result.Reject:
                        if (mMatchTracker.HaveMatches())
                        {
                            return true;
                        }
                        mMatchTracker.Reset(testTile);
                        break;
                }

                bAward = mMatchTracker.HaveMatches();
            }
            if (bAward)
            {
                return true;
            }

            // Look at vertical tiles in new location
            mMatchTracker.Reset(null);
            mGPosTemp.Set(gposMoveTo.mCol, MonoSingleton<LevelData>.Instance.RowVisibleFirst());
            for (; mGPosTemp.mRow <= MonoSingleton<LevelData>.Instance.RowVisibleLast() && !bAward; ++mGPosTemp.mRow)
            {
                Tile testTile = GetMatchableTileAtGPos(mGPosTemp, true);
                switch (mMatchTracker.EvaluateTile(testTile))
                {
                        // NOTE: DelayEvaluation doesn't make sense in this context as we're not looking at tiles over time

                    case MatchTracker.Result.DelayEvaluation:
                    case MatchTracker.Result.Reject:
                        if (mMatchTracker.HaveMatches())
                        {
                            return true;
                        }
                        mMatchTracker.Reset(testTile);
                        break;
                }

                bAward = mMatchTracker.HaveMatches();
            }

            return bAward;
        }
    }

    public UpdateStatus EvaluateBoardForMatchesAndNearMatches()
    {
        UpdateStatus updateStatus = UpdateStatus.TilesSettled;

        // Reset everything
        mNearMatchTracker.Reset();
        mMatchTracker.Reset(null);

        MatchTracker.Result result;
        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                Tile testTile = GetMatchableTileAtGPos(col, row, true);

                // Once encounter any non-settled tile it tells us not to evaluate for simple matches yet
                if (testTile != null && !testTile.IsCompletelySettled())
                {
                    updateStatus = UpdateStatus.TilesInFlux;
                }

                result = mMatchTracker.EvaluateTile(testTile);
                if (result == MatchTracker.Result.DelayEvaluation)
                {
                    mNearMatchTracker.DelayEvaluation();
                    return UpdateStatus.TilesInFlux;
                }
                else if (result == MatchTracker.Result.Reject)
                {
                    mNearMatchTracker.EvaluateNearMatches(this, mMatchTracker, Tile.MotionType.Vertical);
                    mMatchTracker.ApplyMatchAwardsAndReset(Tile.MotionType.Vertical, testTile);
                }
            }

            mNearMatchTracker.EvaluateNearMatches(this, mMatchTracker, Tile.MotionType.Vertical);
            mMatchTracker.ApplyMatchAwardsAndReset(Tile.MotionType.Vertical, null);
        }

        // Reset everything
        mMatchTracker.Reset(null);

        for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
        {
            for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
            {
                Tile testTile = GetMatchableTileAtGPos(col, row, true);

                result = mMatchTracker.EvaluateTile(testTile);
                if (result == MatchTracker.Result.Reject)
                {
                    mNearMatchTracker.EvaluateNearMatches(this, mMatchTracker, Tile.MotionType.Horizontal);
                    mMatchTracker.ApplyMatchAwardsAndReset(Tile.MotionType.Horizontal, testTile);
                }
            }

            mNearMatchTracker.EvaluateNearMatches(this, mMatchTracker, Tile.MotionType.Horizontal);
            mMatchTracker.ApplyMatchAwardsAndReset(Tile.MotionType.Horizontal, null);
        }

        // Find drop tiles that have come unburied and awaken them
        EvaluateBoardForDropTileMatches();

        // Everything settled
        return updateStatus;
    }

    public bool EvaluateBoardForNearMatches(int columnFirst, int columnLast, int rowFirst, int rowLast)
    {
        // Reset everything
        mNearMatchTracker.Reset();
        mMatchTracker.Reset(null);

        MatchTracker.Result result;
        for (int col = columnFirst; col <= columnLast; ++col)
        {
            for (int row = rowFirst; row <= rowLast; ++row)
            {
                GameTile testTile = GetGameTileAtGPos(col, row);

                result = mMatchTracker.EvaluateTile(testTile);
                if (result == MatchTracker.Result.Reject || result == MatchTracker.Result.DelayEvaluation)
                {
                    mNearMatchTracker.EvaluateNearMatches(this, mMatchTracker, Tile.MotionType.Vertical);
                    mMatchTracker.Reset(testTile);
                }
            }

            mNearMatchTracker.EvaluateNearMatches(this, mMatchTracker, Tile.MotionType.Vertical);
            mMatchTracker.Reset(null);
        }

        // Reset everything
        mMatchTracker.Reset(null);

        for (int row = rowFirst; row <= rowLast; ++row)
        {
            for (int col = columnFirst; col <= columnLast; ++col)
            {
                GameTile testTile = GetGameTileAtGPos(col, row);

                result = mMatchTracker.EvaluateTile(testTile);
                if (result == MatchTracker.Result.Reject || result == MatchTracker.Result.DelayEvaluation)
                {
                    mNearMatchTracker.EvaluateNearMatches(this, mMatchTracker, Tile.MotionType.Horizontal);
                    mMatchTracker.Reset(testTile);
                }
            }

            mNearMatchTracker.EvaluateNearMatches(this, mMatchTracker, Tile.MotionType.Horizontal);
            mMatchTracker.Reset(null);
        }

        return mNearMatchTracker.HaveNearMatches();
    }

    public bool EvaluateBoardForDropTileMatches()
    {
        bool bMatch = false;
        if (MonoSingleton<LevelData>.Instance.UsingGameMechanics(Game.Mechanics.ClassicDropTiles) ||
            MonoSingleton<LevelData>.Instance.UsingGameMechanics(Game.Mechanics.GroundHazards) ||
            MonoSingleton<LevelData>.Instance.UsingGameMechanics(Game.Mechanics.FallingTreasure) ||
            MonoSingleton<LevelData>.Instance.UsingGameMechanics(Game.Mechanics.FallingHazards))
        {
            // Reset everything
            mMatchTracker.Reset(null);
            mMatchTracker.SetForcedAward(Game.MatchAward.Award_SysAutoDestruct);

            for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
            {
                for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
                {
                    GridTile gridTile = GetGridTileAtGPos(col, row);
                    if (gridTile != null)
                    {
                        if (mMatchTracker.AddOnlyIfDespawnableDropTile(gridTile.GetOwnedGameTile()))
                        {
                            bMatch = true;
                        }
                        else if (mMatchTracker.AddOnlyIfDespawnableDropTile(gridTile.GetOwnedTileBySlot(GridTile.OwnedSlot.Underlay)))
                        {
                            bMatch = true;
                        }
                    }
                }
            }

            mMatchTracker.ApplyMatchAwardsAndReset(Tile.MotionType.Vertical, null);
        }

        return bMatch;
    }

    public void EvaluateMovedGameTile(GameTile tileMoved, GridPos gposMoveTo)
    {
        if (tileMoved == null)
        {
            return;
        }

        Tile tileCombo = tileMoved.GetLinkedMatchableTile();

        if (tileMoved.mTileType == Tile.Type.ComboLineBomb)
        {
            if (!tileMoved.IsMatched())
            {
                if (tileCombo != null)
                {
                    if (tileCombo.mTileType == Tile.Type.ComboLineBomb)
                    {
                        TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_LineLine, tileMoved.mMatchMotion, 0f);
                        return;
                    }
                    if (tileCombo.mTileType == Tile.Type.ComboCrossBomb)
                    {
                        TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_LineCross, tileMoved.mMatchMotion, 0f);
                        return;
                    }
                    if (tileCombo.mTileType == Tile.Type.ComboRainbowBomb)
                    {
                        tileCombo.SetMatchAward(Game.MatchAward.Award_SysShuffleOut);
                        TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_LineRainbow, tileMoved.mMatchMotion, 0f);
                    }
                }
                TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_Line, tileMoved.mMatchMotion, 0f);
            }
        }
        else if (tileMoved.mTileType == Tile.Type.ComboCrossBomb)
        {
            if (!tileMoved.IsMatched())
            {
                if (tileCombo != null)
                {
                    if (tileCombo.mTileType == Tile.Type.ComboLineBomb)
                    {
                        TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_LineCross, tileMoved.mMatchMotion, 0f);
                        return;
                    }
                    if (tileCombo.mTileType == Tile.Type.ComboCrossBomb)
                    {
                        TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_CrossCross, tileMoved.mMatchMotion, 0f);
                        return;
                    }
                    if (tileCombo.mTileType == Tile.Type.ComboRainbowBomb)
                    {
                        tileCombo.SetMatchAward(Game.MatchAward.Award_SysShuffleOut);
                        TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_CrossRainbow, tileMoved.mMatchMotion, 0f);
                    }
                }
                TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_Cross, tileMoved.mMatchMotion, 0f);
            }
        }
        else if (tileMoved.mTileType == Tile.Type.ComboRainbowBomb)
        {
            if (!tileMoved.IsMatched() && (tileCombo != null))
            {
                if (tileCombo.mTileType == Tile.Type.ComboLineBomb)
                {
                    tileCombo.SetMatchAward(Game.MatchAward.Award_SysShuffleOut);
                    TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_LineRainbow, tileMoved.mMatchMotion, 0f);
                    TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_Line, tileMoved.mMatchMotion, 0f);
                }
                else if (tileCombo.mTileType == Tile.Type.ComboCrossBomb)
                {
                    tileCombo.SetMatchAward(Game.MatchAward.Award_SysShuffleOut);
                    TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_CrossRainbow, tileMoved.mMatchMotion, 0f);
                    TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_Cross, tileMoved.mMatchMotion, 0f);
                }
                else if (tileCombo.mTileType == Tile.Type.ComboRainbowBomb)
                {
                    tileMoved.SetMatchAward(Game.MatchAward.Award_SysShuffleOut);
                    tileCombo.SetMatchAward(Game.MatchAward.Award_SysShuffleOut);
                    TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_SuperRainbow, tileMoved.mMatchMotion, 0f);
                }
                else
                {
                    tileMoved.SetMatchType(tileCombo.GetMatchType());
                    TriggerMatchAtGPos(tileMoved, gposMoveTo, Game.MatchAward.Award_Rainbow, tileMoved.mMatchMotion, 0f);
                }
            }
        }
    }

    public void EvaluateMatchedTile(GameTile tileMatched)
    {
        if (tileMatched.IsShufflingOut())
        {
            return;
        }

        if (tileMatched.mTileType == Tile.Type.ComboLineBomb && !tileMatched.wasSelectedWhenMatched)
        {
            // Combo bomb will have already been cleared by Award_Line
            Tile.MotionType motion = tileMatched.mMatchMotion;

            // NOTE: Need to catch an edge case where mMatchMotion might not have been
            //       correctly assigned (see ClearMatchAward method in Tile.cs). If
            //       true it means both line bombs haven't been moved simultaneously.
            //       Issue will manifest in the form of visual weirdness. It would be
            //       better likely to force clear matches in ApplyTileMove on tile
            //       combos - but we need to allow single combo tiles to force clear
            //       other tiles or we lose match ability.
            if (tileMatched.mMatchAwarded != Game.MatchAward.Award_SysAutoDestruct)
            {
                motion = tileMatched.DeduceMatchMotionFromEpicenter();
            }

            tileMatched.ClearMatchAward();

            // Set opposite motion because this is a line combo bomb
            if (Tile.MotionType.Horizontal == motion)
            {
                TriggerMatchAtGPos(tileMatched, tileMatched.mGPos, Game.MatchAward.Award_Line, Tile.MotionType.Vertical, 0f);
            }
            else
            {
                TriggerMatchAtGPos(tileMatched, tileMatched.mGPos, Game.MatchAward.Award_Line, Tile.MotionType.Horizontal, 0f);
            }
        }
        else if (tileMatched.mTileType == Tile.Type.ComboCrossBomb && !tileMatched.wasSelectedWhenMatched)
        {
            tileMatched.ClearMatchAward();
            TriggerMatchAtGPos(tileMatched, tileMatched.mGPos, Game.MatchAward.Award_Cross, tileMatched.mMatchMotion, 0f);
        }
        else if (tileMatched.mTileType == Tile.Type.ComboRainbowBomb && !tileMatched.wasSelectedWhenMatched)
        {
            tileMatched.ClearMatchAward();
            TileSet.ID ID = GetRandomBasicTileSetID();
            Tile.MatchType matchType = mTileSet.GetMatchType(ID);
            tileMatched.SetMatchType(matchType);
            tileMatched.isSwapped = true; // Make it kosher for simple matching
            TriggerMatchAtGPos(tileMatched, tileMatched.mGPos, Game.MatchAward.Award_Rainbow, tileMatched.mMatchMotion, 0f);
        }
        else if (tileMatched.mTileType == Tile.Type.ComboBomb)
        {
            tileMatched.ClearMatchAward();
            TriggerMatchAtGPos(tileMatched, tileMatched.mGPos, Game.MatchAward.Award_Blast3x3, Tile.MotionType.Unspecified, 0f);
        }
        else if (tileMatched.IsCollectibleGameTile())
        {
            GameEventSys.evtTile.Broadcast(LbEventID.PlayerAwardCollectible, tileMatched);
        }
    }

    public bool EvaluateAdjacentMatchTiles(GameTile centerTile, bool aboveOrBelowOnly = false)
    {
        // Don't look at prop tiles
        if (centerTile.IsPropTile())
        {
            return false;
        }

        // Skip tiles that aren't supposed to be notified of indirect matches
        if (centerTile.IsIndirectlyMatchable())
        {
            return false;
        }

        // Ignore shuffling out tiles
        if (centerTile.IsShufflingOut())
        {
            return false;
        }

        // Reset everything
        mMatchTracker.Reset(null);
        mMatchTracker.SetForcedAward(Game.MatchAward.Award_Adjacent);
        Tile testTile = null;

        GridTile gridTile = GetGridTileAtGPos(centerTile.mGPos);
        if (gridTile != null)
        {
            testTile = gridTile.GetOwnedTileBySlot(GridTile.OwnedSlot.Underlay);
            mMatchTracker.AddOnlyIfIndirectlyMatched(testTile);
            if (gridTile.IsWalkableGridTile())
            {
                mMatchTracker.AddOnlyIfIndirectlyMatched(gridTile);
            }
        }

        if (aboveOrBelowOnly)
        {
            return mMatchTracker.ApplyMatchAwardsAndReset(centerTile.mMatchMotion, null);
        }

        testTile = GetMatchableTileAtGPos(centerTile.mGPos.mCol - 1, centerTile.mGPos.mRow);
        mMatchTracker.AddOnlyIfIndirectlyMatched(testTile);

        testTile = GetMatchableTileAtGPos(centerTile.mGPos.mCol + 1, centerTile.mGPos.mRow);
        mMatchTracker.AddOnlyIfIndirectlyMatched(testTile);

        testTile = GetMatchableTileAtGPos(centerTile.mGPos.mCol, centerTile.mGPos.mRow - 1);
        mMatchTracker.AddOnlyIfIndirectlyMatched(testTile);

        testTile = GetMatchableTileAtGPos(centerTile.mGPos.mCol, centerTile.mGPos.mRow + 1);
        if (testTile != null)
        {
            mMatchTracker.AddOnlyIfIndirectlyMatched(testTile);

            if (MonoSingleton<LevelData>.Instance.UsingGameMechanics(Game.Mechanics.FallingHazards))
            {
                // Include an underlying tile that hasn't aligned with its grid tile yet
                gridTile = GetGridTileAtGPos(testTile.mGPos);
                if (gridTile != null)
                {
                    GameTile underlayTile = gridTile.GetOwnedTileBySlot(GridTile.OwnedSlot.Underlay);
                    if (underlayTile != null && !underlayTile.alignedWithParent)
                    {
                        mMatchTracker.AddOnlyIfIndirectlyMatched(underlayTile);
                    }
                }
            }
        }

        return mMatchTracker.ApplyMatchAwardsAndReset(centerTile.mMatchMotion, null);
    }

    public void TriggerMatchAtGPos(Tile tileFocus, GridPos gpos, Game.MatchAward award, Tile.MotionType motion = Tile.MotionType.Unspecified, float timeDelay = 0f)
    {
        // Check if location is there is nothing to match here
        if (!gpos.IsValid())
        {
            return;
        }

        // Reset everything
        mMatchTracker.Reset(null);
        mMatchTracker.SetForcedAward(award);

        switch (award)
        {
            // 1x1 centered on epicenter tile
            case Game.MatchAward.Award_Blast1x1:
                AddMatchableTilesInSquareToTracker(gpos, 0, 0, timeDelay);
                break;
            // 3x3 centered on epicenter tile
            case Game.MatchAward.Award_Blast3x3:
                AddMatchableTilesInSquareToTracker(gpos, -1, 1, timeDelay);
                break;
            // 5x5 centered on epicenter tile
            case Game.MatchAward.Award_Blast5x5:
                AddMatchableTilesInSquareToTracker(gpos, -2, 2, timeDelay);
                break;

            // Rainbow style 3x3 centered on a particular tile
            case Game.MatchAward.Award_BlastRainbow:
                AddMatchableTilesInSquareToTracker(gpos, 0, 0, timeDelay);
                break;

            // Special powerup 3x3 centered on a particular tile
            case Game.MatchAward.Award_StrikeWhip:
                AddMatchableTilesInSquareToTracker(gpos, 0, 0, timeDelay);
                break;

            // Special powerup 3x3 centered on a particular tile
            case Game.MatchAward.Award_StrikeMonkey:
                AddMatchableTilesInSquareToTracker(gpos, 0, 0, timeDelay);
                break;

            // Aligned with wherever it was created when line bomb triggered
            case Game.MatchAward.Award_Line:
                GameControl.GameVFX().AttachComboLineBombVFX(tileFocus, motion);
                if (motion == Tile.MotionType.Horizontal)
                {
                    // The row through which the tile passes
                    AddMatchableTilesInRowsToTracker(gpos, 0, 0);
                }
                else
                {
                    // The column through which the tile passes
                    AddMatchableTilesInColumnsToTracker(gpos, 0, 0);
                }
                break;

            // This happens when two line tiles meet
            case Game.MatchAward.Award_LineLine:
                GameControl.GameVFX().AttachComboCrossBombVFX(tileFocus);
                AddMatchableTilesInRowsToTracker(gpos, 0, 0);
                AddMatchableTilesInColumnsToTracker(gpos, 0, 0);
                AddMatchableTilesInSquareToTracker(gpos, -1, 1, timeDelay);
                break;

            // Uses the two cross bomb tiles
            case Game.MatchAward.Award_Cross:
                GameControl.GameVFX().AttachComboCrossBombVFX(tileFocus);
                AddMatchableTilesInRowsToTracker(gpos, 0, 0);
                AddMatchableTilesInColumnsToTracker(gpos, 0, 0);
                break;

            // 3x3 centered on epicenter tile
            case Game.MatchAward.Award_LineCross:
                {
                    ParticleSystem comboLineBombVFX = GameControl.GameVFX().GetComboLineBombVFX();
                    if (comboLineBombVFX != null)
                    {
                        // Above, below, left, and right
                        AddVFXToMatchableTilesAboveBelow(gpos, comboLineBombVFX, -1, 1, Tile.MotionType.Horizontal);
                        AddVFXToMatchableTilesLeftRight(gpos, comboLineBombVFX, -1, 1, Tile.MotionType.Vertical);
                    }

                    AddMatchableTilesInRowsToTracker(gpos, -1, 1);
                    AddMatchableTilesInColumnsToTracker(gpos, -1, 1);
                }
                break;

            // 5x5 centered on epicenter tile
            case Game.MatchAward.Award_CrossCross:
                {
                    ParticleSystem comboLineBombVFX = GameControl.GameVFX().GetComboLineBombVFX();
                    if (comboLineBombVFX != null)
                    {
                        // Yep, above, below, left, and right
                        AddVFXToMatchableTilesAboveBelow(gpos, comboLineBombVFX, -2, 2, Tile.MotionType.Horizontal);
                        AddVFXToMatchableTilesLeftRight(gpos, comboLineBombVFX, -2, 2, Tile.MotionType.Vertical);
                    }

                    AddMatchableTilesInRowsToTracker(gpos, -2, 2);
                    AddMatchableTilesInColumnsToTracker(gpos, -2, 2);
                }
                break;

            // Special powerup line bomb
            case Game.MatchAward.Award_Rainbow:
                if (tileFocus != null)
                {
                    if (tileFocus.IsComboGameTile())
                    {
                        tileFocus.SetMatchAward(Game.MatchAward.Award_Rainbow, Tile.MatchType.UNCLASSIFIED, tileFocus.mMatchMotion);
                    }
                    else
                    {
                        AddMatchableTilesInSquareToTracker(gpos, 0, 0, timeDelay);
                    }
                }
                break;
            
            // Special powerup line bomb
            case Game.MatchAward.Award_SuperRainbow:
                for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
                {
                    for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
                    {
                        Tile tileShuffleOut = GetMatchableTileAtGPos(col, row);
                        if (tileShuffleOut != null &&
                            mMatchTracker.AddOnlyIfDestructableNonCombo(tileShuffleOut))
                        {
                            tileShuffleOut.mMatchEpicenter = gpos;
                        }
                    }
                }
                break;

            // Special powerup line bomb
            case Game.MatchAward.Award_LineRainbow:
                if (tileFocus != null)
                {
                    tileFocus.SetMatchAward(Game.MatchAward.Award_LineRainbow, Tile.MatchType.UNCLASSIFIED, tileFocus.mMatchMotion);
                }
                break;

            // Special powerup line bomb
            case Game.MatchAward.Award_CrossRainbow:
                if (tileFocus != null)
                {
                    tileFocus.SetMatchAward(Game.MatchAward.Award_CrossRainbow, Tile.MatchType.UNCLASSIFIED, Tile.MotionType.Unspecified);
                }
                break;

            // Transient Game.MatchAwards for use by Matchables other than combos
            case Game.MatchAward.Award_EnemyHit:
                AddMatchableTilesInSquareToTracker(gpos, 0, 0, timeDelay);
                break;

            case Game.MatchAward.Award_EnemyBlast3x3:
                AddMatchableTilesInSquareToTracker(gpos, -1, 1, timeDelay);
                break;
            
            case Game.MatchAward.Award_EnemyCross1x1:
                break;
        }

        mMatchTracker.ApplyMatchAwardsAndReset(motion, null);
    }

    protected void AddMatchableTilesInRowsToTracker(GridPos gposEpicenter, int rowStart, int rowEnd)
    {
        for (int row = rowStart; row <= rowEnd; ++row)
        {
            for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
            {
                Tile tileDestructable = GetMatchableTileAtGPos(col, gposEpicenter.mRow + row, true, true);
                if (tileDestructable != null &&
                    mMatchTracker.AddOnlyIfDestructable(tileDestructable))
                {
                    tileDestructable.mMatchEpicenter = gposEpicenter;
                }
            }
        }
    }

    protected void AddMatchableTilesInColumnsToTracker(GridPos gposEpicenter, int colStart, int colEnd)
    {
        for (int col = colStart; col <= colEnd; ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                Tile tileDestructable = GetMatchableTileAtGPos(gposEpicenter.mCol + col, row, true, true);
                if (tileDestructable != null &&
                    mMatchTracker.AddOnlyIfDestructable(tileDestructable))
                {
                    tileDestructable.mMatchEpicenter = gposEpicenter;
                }
            }
        }
    }

    protected void AddMatchableTilesInSquareToTracker(GridPos gposEpicenter, int min, int max, float timeDelay)
    {
        for (int x = min; x <= max; ++x)
        {
            for (int y = min; y <= max; ++y)
            {
                // NOTE: Force destructability because rainbow can be floated or have adjacent gems
                Tile tileDestructable = GetMatchableTileAtGPos(gposEpicenter.mCol + x, gposEpicenter.mRow + y, true, true);
                if (tileDestructable != null &&
                    mMatchTracker.AddOnlyIfDestructable(tileDestructable))
                {
                    tileDestructable.mMatchEpicenter = gposEpicenter;
                    tileDestructable.mMatchTimeDelay = timeDelay;
                }
            }
        }
    }

    protected void AddVFXToMatchableTilesAboveBelow(GridPos gposEpicenter, ParticleSystem vfxPrefab, int above, int below, Tile.MotionType motion = Tile.MotionType.Unspecified)
    {
        for (int row = above; row <= below; ++row)
        {
            Tile tileExist = GetMatchableTileAtGPos(gposEpicenter.mCol, gposEpicenter.mRow + row);
            if (tileExist != null)
            {
                GameControl.GameVFX().AttachVFX(tileExist, vfxPrefab, motion);
            }
        }
    }

    protected void AddVFXToMatchableTilesLeftRight(GridPos gposEpicenter, ParticleSystem vfxPrefab, int left, int right, Tile.MotionType motion = Tile.MotionType.Unspecified)
    {
        for (int col = left; col <= right; ++col)
        {
            Tile tileExist = GetMatchableTileAtGPos(gposEpicenter.mCol + col, gposEpicenter.mRow);
            if (tileExist != null)
            {
                GameControl.GameVFX().AttachVFX(tileExist, vfxPrefab, motion);
            }
        }
    }

    public int CountPlayableGridTiles(bool bEmptyPlayableOnly = false)
    {
        int playableTiles = 0;
        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile grid = GetGridTileAtGPos(col, row);
                if (grid != null && grid.IsPlayableGridTile())
                {
                    if (!bEmptyPlayableOnly || grid.IsEmptyPlayableGridTile())
                    {
                        ++playableTiles;
                    }
                }
            }
        }

        return playableTiles;
    }

    public int CountEmptyGridTilesInColumn(int col)
    {
        int emptyGrids = 0;
        for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
        {
            mGPosTemp.Set(col, row);
            GridTile grid = GetGridTileAtGPos(mGPosTemp);
            if (grid != null && grid.IsEmptyPlayableGridTile())
            {
                ++emptyGrids;
            }
        }

        return emptyGrids;
    }

    public int CountGameTiles(Tile.Type type)
    {
        int count = 0;
        GameTile gameTile = null;

        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile gridTile = mBoardZones.mGridSelected.GetItem(col, row);
                if (gridTile != null)
                {
                    gameTile = gridTile.GetOwnedTileBySlot(GridTile.OwnedSlot.Underlay);
                    if (gameTile != null && gameTile.IsInPlay() && gameTile.mTileType == type)
                    {
                        ++count;
                    }

                    gameTile = gridTile.GetOwnedGameTile();
                    if (gameTile != null && gameTile.IsInPlay() && gameTile.mTileType == type)
                    {
                        ++count;
                    }

                    gameTile = gridTile.GetOwnedTileBySlot(GridTile.OwnedSlot.Overlay);
                    if (gameTile != null && gameTile.IsInPlay() && gameTile.mTileType == type)
                    {
                        ++count;
                    }
                }
            }
        }

        return count;
    }

    public int CountGameTilesInMotion()
    {
        int count = 0;
        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile grid = GetGridTileAtGPos(col, row);
                if (grid != null)
                {
                    GameTile gameTile = grid.GetOwnedGameTile();
                    if (gameTile != null && gameTile.isMoving)
                    {
                        ++count;
                    }
                }
            }
        }

        return count;
    }

    public int CountMatchedGameTilesInPlay(Tile.Type type = Tile.Type.UNTYPED, Tile.MatchType matchtype = Tile.MatchType.UNCLASSIFIED)
    {
        int count = 0;
        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile grid = GetGridTileAtGPos(col, row);
                if (grid != null)
                {
                    GameTile gameTile = grid.GetMatchableTile() as GameTile;
                    if (gameTile != null && gameTile.IsInPlay() && gameTile.IsMatched())
                    {
                        if (type == Tile.Type.UNTYPED || type == gameTile.mTileType)
                        {
                            if (matchtype == Tile.MatchType.UNCLASSIFIED || gameTile.GetMatchType() == matchtype)
                            {
                                ++count;
                            }
                        }
                    }
                }
            }
        }

        return count;
    }

    public int CountDropTilesInPlay()
    {
        int count = 0;

        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile grid = GetGridTileAtGPos(col, row);
                if (grid != null)
                {
                    GameTile gameTile = grid.GetOwnedGameTile();
                    if (gameTile != null && gameTile.IsInPlay() && gameTile.IsDropTile())
                    {
                        ++count;
                    }
                }
            }
        }

        return count;
    }

    public int CountPowerupsInPlay()
    {
        int count = 0;

        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile grid = GetGridTileAtGPos(col, row);
                if (grid != null)
                {
                    GameTile gameTile = grid.GetOwnedTileBySlot(GridTile.OwnedSlot.PowerupDropped);
                    if (gameTile != null && gameTile.IsInPlay() && gameTile.IsPowerupTile())
                    {
                        ++count;
                    }
                }
            }
        }

        return count;
    }
        
    public GridPos GetGridPosFrom(GridPos gposStart, Vector2 direction)
    {
        GridPos gpos = gposStart;

        // NOTE: Inverted row due to actual Y axis being opposite of (col, row)
        if (direction.x > 0f)
        {
            ++gpos.mCol;
        }
        else if (direction.x < 0f)
        {
            --gpos.mCol;
        }

        if (direction.y > 0f)
        {
            --gpos.mRow;
        }
        else if (direction.y < 0f)
        {
            ++gpos.mRow;
        }

        if (!LbUtil.INRANGE(gpos.mCol, MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(), MonoSingleton<LevelData>.Instance.ColumnVisibleLast()))
        {
            gpos.Invalidate();
        }
        else if (!LbUtil.INRANGE(gpos.mRow, MonoSingleton<LevelData>.Instance.RowVisibleFirst(), MonoSingleton<LevelData>.Instance.RowVisibleLast()))
        {
            gpos.Invalidate();
        }

        return gpos;
    }

    public bool IsGridPosOccupied(GridPos gpos)
    {
        GridTile grid = GetGridTileAtGPos(gpos);
        if (grid == null || !grid.IsPlayableGridTile())
        {
            return true;
        }

        return !grid.IsEmptyPlayableGridTile();
    }

    public GridTile GetLowestGridTile(int column)
    {
        GridTile lowest = null;
        for (int row = MonoSingleton<LevelData>.Instance.RowVisibleLast(); row >= MonoSingleton<LevelData>.Instance.RowVisibleFirst(); --row)
        {
            lowest = GetGridTileAtGPos(column, row);
            if (lowest != null)
            {
                if (lowest.IsPlayableGridTile() || lowest.IsWalkableGridTile())
                {
                    return lowest;
                }
            }
        }

        return null;
    }

    public GridPos FindFloorGPos(Tile queryTile)
    {
        if (queryTile.IsDropTile() && mBoardZones.IsDropTileFloorAtGPos(queryTile.mGPos))
        {
            return queryTile.mGPos;
        }

        GridPos gpos = queryTile.mGPos;
        GridPos gposFloorTest = queryTile.mGPos;
        bool bFoundFloor = false;
        do
        {
            ++gposFloorTest.mRow;

            GridTile gridTile = GetGridTileAtGPos(gposFloorTest);
            if (gridTile == null || !gridTile.IsVisibleInUIPanel())
            {
                bFoundFloor = true;
            }
            else if (gridTile.IsPlayableGridTile())
            {
                if (gridTile.CanReceiveFallingTile())
                {
                    gpos = gposFloorTest;
                    if (queryTile.IsDropTile() && mBoardZones.IsDropTileFloorAtGPos(gposFloorTest))
                    {
                        bFoundFloor = true; //exit when found drop tile in a floating zone
                    }
                }
                else
                {
                    bFoundFloor = true;
                }
            }
            else if (gridTile.IsWalkableGridTile())
            {
                if (gridTile.CanReceiveFallingTile())
                {
                    gpos = gposFloorTest;
                }
                else if (!gridTile.IsEmptyWalkableGridTile())
                {
                    bFoundFloor = true;
                }
            }
            else if (gridTile.IsColumnBlocker())
            {
                bFoundFloor = true;
            }
        } while (gposFloorTest.mRow <= MonoSingleton<LevelData>.Instance.RowVisibleLast() && !bFoundFloor);

        return gpos;
    }

    public Tile FindCeilingTile(int col, int row)
    {
        // Look upward from row in col looking for a GameTile on a GridTile
        for (int rowCheck = row - 1; rowCheck >= MonoSingleton<LevelData>.Instance.RowVisibleFirst(); --rowCheck)
        {
            GridTile grid = GetGridTileAtGPos(col, rowCheck);
            if (grid != null)
            {
                if (grid.IsPlayableGridTile() || grid.IsWalkableGridTile())
                {
                    GameTile tile = grid.GetOwnedGameTile();
                    if (tile != null)
                    {
                        return tile;
                    }
                }
                else if (grid.IsColumnBlocker())
                {
                    return grid;
                }
            }
        }

        return null;
    }

    public GridTile GetHighestPlayableGridTile(int column)
    {
        GridTile highest = null;
        for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
        {
            highest = GetGridTileAtGPos(column, row);
            if (highest != null && highest.IsPlayableGridTile())
            {
                return highest;
            }
        }

        return null;
    }

    public GridTile GetLowestPlayableGridTile(int column)
    {
        GridTile lowest = null;
        for (int row = MonoSingleton<LevelData>.Instance.RowVisibleLast(); row >= MonoSingleton<LevelData>.Instance.RowVisibleFirst(); --row)
        {
            lowest = GetGridTileAtGPos(column, row);
            if (lowest != null && lowest.IsPlayableGridTile())
            {
                return lowest;
            }
        }

        return null;
    }

    public GameTile GetHighestMovableGameTile(int column)
    {
        GameTile high = null;
        for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
        {
            high = GetGameTileAtGPos(column, row);
            if (high != null)
            {
                return high;
            }
        }

        return null;
    }

    public GridPos FindGPosRefillBelowTile(Tile queryTile)
    {
        // NOTE: In positive Y up world space, aligned with the positive Y going "down" in grid pos coords

        GridPos gposFloor = FindFloorGPos(queryTile);
        while (gposFloor.mRow > queryTile.mGPos.mRow)
        {
            GridTile gridFloor = GetGridTileAtGPos(gposFloor);
            if (gridFloor != null && gridFloor.CanReceiveFallingTile())
            {
                GameTile gameTileOnBottomDiagonal = GetGameTileAtGPos(gposFloor.mCol - 1, gposFloor.mRow - 1);
                if (gameTileOnBottomDiagonal != null && !gameTileOnBottomDiagonal.IsDraggable())
                {
                    gameTileOnBottomDiagonal = null;
                }

                if (gameTileOnBottomDiagonal == null)
                {
                    gameTileOnBottomDiagonal = GetGameTileAtGPos(gposFloor.mCol + 1, gposFloor.mRow - 1);
                    if (gameTileOnBottomDiagonal != null && !gameTileOnBottomDiagonal.IsDraggable())
                    {
                        gameTileOnBottomDiagonal = null;
                    }
                }

                if (gameTileOnBottomDiagonal != null)
                {
                    return gposFloor;
                }
            }

            --gposFloor.mRow;
        }

        return gposFloor;
    }

    public bool RaycastBoard(Vector3 inPos)
    {
        if (UICamera.currentCamera != null)
        {
            // Careful mapping position to viewpoint as tricks NGUI internals can end
            // up with returning bad NaN point which can cause spurious raycast results
            Vector3 viewpoint = UICamera.currentCamera.ScreenToViewportPoint(inPos);
            if (Single.IsNaN(viewpoint.x) || Single.IsNaN(viewpoint.y))
            {
                return false;
            }

            // Make sure viewpoint is valid as well
            if (viewpoint.x < 0f || viewpoint.x > 1f ||
                viewpoint.y < 0f || viewpoint.y > 1f)
            {
                return false;
            }

            Ray ray = UICamera.currentCamera.ScreenPointToRay(inPos);
            return Physics.Raycast(ray, out mRaycastHit);
        }

        return UICamera.Raycast(inPos, out mRaycastHit);
    }

    public GridTile GetGridTileAtScreenPos(Vector3 position)
    {
        if (RaycastBoard(position))
        {
            for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
            {
                for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
                {
                    GridTile gridTile = GetGridTileAtGPos(col, row);
                    if (gridTile != null &&
                        mRaycastHit.collider.gameObject == gridTile.gameObject)
                    {
                        return gridTile;
                    }
                }
            }
        }

        return null;
    }

    public GridTile GetGridTileAtWorldPos(Vector3 position)
    {
        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile gridTile = GetGridTileAtGPos(col, row);
                if (gridTile != null && gridTile.PointInBounds(position))
                {
                    return gridTile;
                }
            }
        }

        return null;
    }

    public GridTile GetGridTileAtGPos(GridPos gpos)
    {
        return mBoardZones.SelectedGrid.GetItem(gpos.mCol, gpos.mRow);
    }

    public GridTile GetGridTileAtGPos(int col, int row)
    {
        return mBoardZones.SelectedGrid.GetItem(col, row);
    }

    public GridTileDesc GetGridTileDescAtGPos(int col, int row)
    {
        GridTile gridTile = mBoardZones.SelectedGrid.GetItem(col, row);
        if (gridTile != null)
        {
            return gridTile.mDescSnapshot;
        }

        return null;
    }

    public DropTile GetDropTileAtGPos(GridPos gpos)
    {
        return GetDropTileAtGPos(gpos.mCol, gpos.mRow);
    }

    public DropTile GetDropTileAtGPos(int col, int row)
    {
        GridTile gridTile = GameControl.Board().GetGridTileAtGPos(col, row);
        if (gridTile != null)
        {
            GameTile gameTile = gridTile.GetOwnedGameTile();
            if (gameTile != null && gameTile.IsDropTile())
            {
                return gameTile as DropTile;
            }

            gameTile = gridTile.GetOwnedTileBySlot(GridTile.OwnedSlot.Underlay);
            if (gameTile != null && gameTile.IsDropTile())
            {
                return gameTile as DropTile;
            }
        }

        return null;
    }

    public GridTile FindClosestWalkableGridTileTo(PathNode location)
    {
        GridTile gridClosest = null;
        float distClosest = float.MaxValue;

        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile gridTile = GetGridTileAtGPos(col, row);
                if (gridTile != null)
                {
                    if (gridTile.IsWalkableGridTile())
                    {
                        float distToTile = Vector2.Distance(gridTile.mXform.position, location.mXform.position);
                        if (gridClosest == null || distToTile < distClosest)
                        {
                            gridClosest = gridTile;
                            distClosest = distToTile;
                        }
                    }
                }
            }
        }

        return gridClosest;
    }

    public GameTile GetGameTileAtGPos(GridPos gpos)
    {
        return GetGameTileAtGPos(gpos.mCol, gpos.mRow);
    }

    public GameTile GetGameTileAtGPos(int col, int row)
    {
        GridTile grid = GetGridTileAtGPos(col, row);
        if (grid != null)
        {
            return grid.GetOwnedGameTile();
        }

        return null;
    }

    public Tile GetMatchableTileAtGPos(GridPos gpos, bool replaceWithSwapped = false, bool ignoreUnsettled = false)
    {
        return GetMatchableTileAtGPos(gpos.mCol, gpos.mRow, replaceWithSwapped, ignoreUnsettled);
    }

    public Tile GetMatchableTileAtGPos(int col, int row, bool replaceWithSwapped = false, bool ignoreUnsettled = false)
    {
        GridTile gridTile = GetGridTileAtGPos(col, row);
        if (gridTile != null)
        {
            return gridTile.GetMatchableTile(replaceWithSwapped, ignoreUnsettled);
        }

        return null;
    }

    public GameTile GetBestFallingGameTileAboveGridTile(GridTile grid, Tile tileCeiling)
    {
        // NOTE: Check top left
        GameTile result = null;
        GridTile gridAbove = GetGridTileAtGPos(grid.mGPos.mCol - 1, grid.mGPos.mRow - 1);
        if (gridAbove != null && gridAbove.IsWalkableGridTile() && !gridAbove.IsBuried())
        {
            result = gridAbove.GetOwnedGameTile();
            if (result != null && result.CanFall())
            {
                return result;
            }
        }

        // NOTE: Check top right
        gridAbove = GetGridTileAtGPos(grid.mGPos.mCol + 1, grid.mGPos.mRow - 1);
        if (gridAbove != null && gridAbove.IsWalkableGridTile() && !gridAbove.IsBuried())
        {
            result = gridAbove.GetOwnedGameTile();
            if (result != null && result.CanFall())
            {
                return result;
            }
        }

        // Punt
        return tileCeiling as GameTile;
    }

    public void DrawSelectedPathHighlight(PathNode current, PathNode next, LbSearchSolution<PathNode> remainingPath)
    {
        ClearSelectedPathHighlight();
        if (remainingPath == null)
        {
            return;
        }

        // Has to be this ID (can't use mTileSet because they are different on NGUI atlas)
        TileSet.ID ID = TileSet.ID.INVALID;
        if (!MonoSingleton<LevelData>.Instance.GetTileSet().FindGridTileTypeSetID(Tile.Type.GridWalkableSelected, out ID))
        {
            return;
        }

        GridTile gridTile = current as GridTile;
        if (gridTile != null)
        {
            MonoSingleton<LevelData>.Instance.GetTileSet().ChangeTileToType(gridTile, ID, false);
        }
        gridTile = next as GridTile;
        if (gridTile != null)
        {
            MonoSingleton<LevelData>.Instance.GetTileSet().ChangeTileToType(gridTile, ID, false);
        }

        Array.Clear(mSelectedPathRemaining, 0, mSelectedPathRemaining.Length);
        remainingPath.mStack.CopyTo(mSelectedPathRemaining, 0);
        for (int i = 0; i < mSelectedPathRemaining.Length; ++i)
        {
            gridTile = mSelectedPathRemaining[i] as GridTile;
            if (gridTile != null)
            {
                MonoSingleton<LevelData>.Instance.GetTileSet().ChangeTileToType(gridTile, ID, false);
            }
        }
    }

    public void ClearSelectedPathHighlight()
    {
        mBoardZones.SelectedZone.ChangeGridTilesToDefault();
    }

    public void TriggerPlayerHintNearMatch()
    {
        if (GameControl.Objectives().GetMovesRemaining() == 0)
        {
            return;
        }

        if (mNearMatchTracker.Count > 0)
        {
            TileTriplet tileNearMatch = mNearMatchTracker.NextTriplet();
            Tile tile = tileNearMatch.FirstItem();
            while (tile != null)
            {
                tile.PlayAnimation("TileAttract");

                tile = tileNearMatch.NextItem();
            }
        }
    }

    public void CancelPlayerHintNearMatch()
    {
        if (mNearMatchTracker.Count > 0)
        {
            TileTriplet tileNearMatch = mNearMatchTracker.FirstItem();
            while (tileNearMatch != null)
            {
                Tile tile = tileNearMatch.FirstItem();
                while (tile != null)
                {
                    tile.StopAnimation("TileAttract");
                    tile.ResetPhysicalProperties();

                    tile = tileNearMatch.NextItem();
                }

                tileNearMatch = mNearMatchTracker.NextItem();
            }

            mNearMatchTracker.ResetTripletIndex();
        }
    }

    public GameTile RetrievePooledGameTile()
    {
        GameTile gameTile = null;
        if (mPoolGameTiles != null)
        {
            gameTile = mPoolGameTiles.Retrieve();
            if (gameTile != null)
            {
                gameTile.OnSpawned();
            }
        }

        return gameTile;
    }

    public void ReleasePooledGameTile(GameTile tile)
    {
        if (tile != null && tile.gameObject.activeInHierarchy)
        {
            tile.OnDespawned();
            if (mPoolGameTiles != null)
            {
                mPoolGameTiles.Release(tile);
            }
        }
    }

    public PropTile RetrievePooledPropTile()
    {
        PropTile prop = null;
        if (mPoolProps != null)
        {
            prop = mPoolProps.Retrieve();
            if (prop != null)
            {
                prop.OnSpawned();
            }
        }

        return prop;
    }

    public void ReleasePooledPropTile(PropTile prop)
    {
        if (prop != null && prop.gameObject.activeInHierarchy)
        {
            prop.OnDespawned();
            if (mPoolProps != null)
            {
                mPoolProps.Release(prop);
            }
        }
    }

    public DropTile RetrievePooledDropTile()
    {
        DropTile drop = null;
        if (mPoolDropTiles != null)
        {
            drop = mPoolDropTiles.Retrieve();
            if (drop != null)
            {
                drop.OnSpawned();
            }
        }

        return drop;
    }

    public void ReleasePooledDropTile(DropTile drop)
    {
        if (drop != null && drop.gameObject.activeInHierarchy)
        {
            drop.OnDespawned();
            if (mPoolDropTiles != null)
            {
                mPoolDropTiles.Release(drop);
            }
        }
    }

    public ProjectileTile RetrievePooledProjectile(Vector3 worldPosStart)
    {
        ProjectileTile projectile = null;
        if (mPoolProjectiles != null)
        {
            projectile = mPoolProjectiles.Retrieve();
            if (projectile != null)
            {
                projectile.OnSpawned();
                projectile.SetWorldPosition(worldPosStart);
            }
        }

        return projectile;
    }

    public void ReleasePooledProjectile(ProjectileTile projectile)
    {
        if (projectile != null && projectile.gameObject.activeInHierarchy)
        {
            projectile.OnDespawned();
            if (mPoolProjectiles != null)
            {
                mPoolProjectiles.Release(projectile);
            }
        }
    }

    public GameTile RetrievePooledTileForTileID(TileSet.ID desiredID)
    {
        if (desiredID == TileSet.ID.INVALID)
        {
            return null;
        }

        Tile.Type type = mTileSet.GetTileType(desiredID);
        if (Tile.IsTypeProp(type))
        {
            return RetrievePooledPropTile();
        }
            
        return RetrievePooledGameTile();
    }

    public void ReleaseAllPooledGameTiles()
    {
        LbManagedArray<GridTile> gridTileList = mBoardZones.mGridSelected;
        if (gridTileList != null)
        {
            for (int i = gridTileList.FirstItemIndex(); i > -1; i = gridTileList.NextItemIndex(i))
            {
                GridTile gridTile = gridTileList[i];
                gridTile.DisownAllTiles();
            }
        }

        if (mPoolGameTiles != null)
        {
            foreach (GameTile tile in mPoolGameTiles.ToList)
            {
                ReleasePooledGameTile(tile);
            }
        }

        if (mPoolProps != null)
        {
            foreach (PropTile prop in mPoolProps.ToList)
            {
                ReleasePooledPropTile(prop);
            }
        }

        if (mPoolDropTiles != null)
        {
            foreach (DropTile drop in mPoolDropTiles.ToList)
            {
                ReleasePooledDropTile(drop);
            }
        }

        if (mPoolProjectiles != null)
        {
            foreach (ProjectileTile projectile in mPoolProjectiles.ToList)
            {
                ReleasePooledProjectile(projectile);
            }
        }
    }

    public TileSet.ID GetRandomBasicTileSetID()
    {
        return mBagBasicTile.NextItem();
    }

    public TileSet.ID GetRandomCollectibleTileSetID()
    {
        return mBagCollectTileStatue.NextItem();
    }

    public TileSet.ID GetRandomPowerupTileSetID()
    {
        return mBagPowerupTile.NextItem();
    }

    public TileSet.ID GetFilteredRandomBarricadeTileSetID(GridPos gpos, int startsWithHashCode)
    {
        Tile.Type typeMatch;
        if (MonoSingleton<LevelData>.Instance.GetBarrierTileTypeFromHashcode(startsWithHashCode, out typeMatch))
        {
            switch (typeMatch)
            {
                case Tile.Type.PropBarrier_1:
                    return mNearMatchTracker.GenerateNonMatchingTileSetID(this, gpos, mBagBarricadeTileHP1);
                
                case Tile.Type.PropBarrier_2:
                    return mNearMatchTracker.GenerateNonMatchingTileSetID(this, gpos, mBagBarricadeTileHP2);
                
                case Tile.Type.PropBarrier_3:
                    return mNearMatchTracker.GenerateNonMatchingTileSetID(this, gpos, mBagBarricadeTileHP3);
            }
        }

        return mNearMatchTracker.GenerateNonMatchingTileSetID(this, gpos, mBagBarricadeTileHP1);
    }

    public TileSet.ID GetFilteredRandomGameTileSetID(GridPos gpos)
    {
        TileSet.ID ID = GetRandomSpecialTileSetID();
        if (ID == TileSet.ID.INVALID)
        {
            ID = GetRandomCollectableTileSetID();
        }
        if (ID == TileSet.ID.INVALID)
        {
            ID = mNearMatchTracker.GenerateNonMatchingTileSetID(this, gpos, mBagBasicTile);
        }

        return ID;
    }

    public TileSet.ID GetRandomSpecialTileSetID()
    {
        int chance = UnityEngine.Random.Range(0, 100);

        int min = 0; int max = MonoSingleton<LevelData>.Instance.mSpecialChanceScore;
        if (MonoSingleton<LevelData>.Instance.mSpecialChanceScore > 0 && LbUtil.INRANGE(chance, min, max))
        {
            return mBagSpecialTileScore.NextItem();
        }

        min = max; max += MonoSingleton<LevelData>.Instance.mSpecialChanceTool;
        if (MonoSingleton<LevelData>.Instance.mSpecialChanceTool > 0 && LbUtil.INRANGE(chance, min, max))
        {
            return mBagSpecialTileTool.NextItem();
        }

        return TileSet.ID.INVALID;
    }

    public TileSet.ID GetRandomCollectableTileSetID()
    {
        if (MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.MatchCollectibleTiles) &&
            !MonoSingleton<LevelData>.Instance.mbPlacedCollectibleOnly)
        {
            if (MonoSingleton<LevelData>.Instance.mKeyTileCollection > 0 && mBagCollectTileStatue.Count > 0)
            {
                int count = CountGameTiles(Tile.Type.CollectedKey);
                int chance = 100 - (int)(((float)count / (float)MonoSingleton<LevelData>.Instance.mKeyTileCollection) * 100.0f);  // / 25 helps spread out when number of tiles left gets low
                chance = (chance == 100) ? chance : (chance / 4);

                int roll = UnityEngine.Random.Range(0, 100);
                if (LbUtil.INRANGE(roll, 0, chance))
                {
                    return mBagCollectTileStatue.NextItem();
                }
            }

            if (MonoSingleton<LevelData>.Instance.mProjectileCollection > 0 && mBagCollectTileProjectile.Count > 0)
            {
                int count = CountGameTiles(Tile.Type.CollectedProjectile);
                int chance = 100 - (int)(((float)count / (float)MonoSingleton<LevelData>.Instance.mProjectileCollection) * 100.0f);  // / 25 helps spread out when number of tiles left gets low
                chance = (chance == 100) ? chance : (chance / 4);

                int roll = UnityEngine.Random.Range(0, 100);
                if (LbUtil.INRANGE(roll, 0, chance))
                {
                    return mBagCollectTileProjectile.NextItem();
                }
            }
        }

        return TileSet.ID.INVALID;
    }

    public void SpawnAllGameTiles()
    {
        int retry = 0; bool bFoundMatches = true;
        for (; retry < msMinRetry; ++retry)
        {
            ReleaseAllPooledGameTiles();

            // Fill the board with tiles
            for (int col = 0; col < MonoSingleton<LevelData>.Instance.Columns(); ++col)
            {
                for (int row = 0; row < MonoSingleton<LevelData>.Instance.Rows(); ++row)
                {
                    GridTile gridTile = GetGridTileAtGPos(col, row);
                    if (gridTile != null)
                    {
                        // All GridTiles update snapshots on spawn, but not all spawn GameTiles into play
                        gridTile.InitializeSnapshot(true);

                        if (gridTile.IsVisibleInUIPanel())
                        {
                            if (gridTile.IsPlayableGridTile() || gridTile.IsWalkableGridTile() || gridTile.IsSolidEdgeGridTile())
                            {
                                gridTile.Unhibernate(true);
                            }
                        }
                        else
                        {
                            gridTile.Hibernate(true);
                        }
                    }
                }
            }

            // Test for matches
            if (CountPlayableGridTiles() > 0)
            {
                bFoundMatches = EvaluateBoardForNearMatches(0, MonoSingleton<LevelData>.Instance.Columns(), 0, MonoSingleton<LevelData>.Instance.Rows());
            }

            // Stop once the board offers matches
            if (bFoundMatches)
            {
                break;
            }
        }

        // Now contents are settled, time to give first drop location a chance
        PlaceFirstDropTile();
    }

    public void RespawnAllGameTiles()
    {
        SpawnAllGameTiles();
    }

    public void ClearGameBoardForShuffling(Tile epicenter=null)
    {
        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile gridTile = GetGridTileAtGPos(col, row);
                if (gridTile != null && gridTile.IsPlayableGridTile())
                {
					gridTile.UpdateSnapshot();

                    // Hook for Quest #10252
					if (gridTile.IsChained(false))
					{
						continue;
					}

                    GameTile gameTile = gridTile.GetOwnedGameTile();
                    if (gameTile != null && gameTile.IsReshuffleable())
                    {
                        gameTile.SetMatchAward(Game.MatchAward.Award_SysShuffleOut);
                        if (epicenter != null)
                        {
                            gameTile.mMatchEpicenter = epicenter.mGPos;
                        }
                        else
                        {
                            gameTile.mMatchEpicenter.Invalidate();
                        }
                    }
                }
            }
        }
    }

    public void ShuffleGameBoard()
    {
        int retry = 0; bool bFoundMatches = false;
        for (; retry < msMaxRetry; ++retry)
        {
            for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
            {
                for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
                {
                    GridTile gridTile = GetGridTileAtGPos(col, row);
                    if (gridTile != null && gridTile.IsPlayableGridTile())
                    {
                        if (gridTile.mDescSnapshot.IsEmpty())
                        {
                            continue;
                        }
                        if (gridTile.mDescSnapshot.IsChained())
                        {
                            continue;
                        }

                        Tile.Type type = mTileSet.GetTileType(gridTile.mDescSnapshot.mStarterGameTileID);
                        if (Tile.IsTypeReshuffleable(type))
                        {
                            // Shuffle the tile at one place then check around it
                            gridTile.ShuffleSnapshot();

                            // NOTE: Only spawn GameTiles because VFX or others are likely to be problematic
                            //       if left in place when a shuffle call takes place.
                            gridTile.SpawnGameTileBySlot(GridTile.OwnedSlot.GameTile);
                        }
                    }
                }
            }

            bFoundMatches = EvaluateBoardForNearMatches(MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(), MonoSingleton<LevelData>.Instance.ColumnVisibleLast(),
                                                        MonoSingleton<LevelData>.Instance.RowVisibleFirst(), MonoSingleton<LevelData>.Instance.RowVisibleLast());
            if (bFoundMatches)
            {
                break;
            }
        }
    }

    public void UpdatePooledGameTileMovement()
    {
        LbManagedArray<GridTile> gridTileList = mBoardZones.mGridSelected;
        if (gridTileList != null)
        {
            for (int i = gridTileList.FirstItemIndex(); i > -1; i = gridTileList.NextItemIndex(i))
            {
                GridTile gridTile = gridTileList[i];

                if (!gridTile.IsVisibleInUIPanel())
                {
                    continue;
                }

                gridTile.UpdateOwnedTileMovement();
            }
        }
    }

    public void UpdateAndRefillGridTiles()
    {
        // Don't continue when board changing
        if (EvaluateBoardForDropTileMatches())
        {
            return;
        }

        float velocity = 0f; bool bFoundCeilingBlocker = false;
        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            GridTile gridTop = GetGridTileAtGPos(col, MonoSingleton<LevelData>.Instance.RowVisibleFirst());
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleLast(); row >= MonoSingleton<LevelData>.Instance.RowVisibleFirst(); --row)
            {
                GridTile gridFloor = GetGridTileAtGPos(col, row);
                if (gridFloor == null)
                {
                    continue;
                }

                gridFloor.UpdateSnapshot();

                if (gridFloor.CanReceiveFallingTile())
                {
                    // Find nearest tile above to replace this one
                    Tile tileCeiling = FindCeilingTile(col, row);
                    if (tileCeiling != null)
                    {
                        // Handle effects of column blocking (aka chained down tiles)
                        if (tileCeiling.IsColumnBlocker())
                        {
                            bFoundCeilingBlocker = true;
                        }
                        else
                        {
                            GameTile falling = GetBestFallingGameTileAboveGridTile(gridFloor, tileCeiling);
                            if (falling != null && falling.IsDraggable())
                            {
                                mGPosFloor = FindFloorGPos(tileCeiling);
                                AssignGameTileToGPos(falling, mGPosFloor);
                            }
                        }
                    }
                    else
                    {
                        velocity = 0f;
                        GameTile gameTileHighest = GetHighestMovableGameTile(col);
                        if (gameTileHighest != null)
                        {
                            // Use the highest contiguous tile to hold new tile (if not offscreen, as was required before full column tile spawning)
                            if (gameTileHighest.mXform.position.y > gridTop.mXform.position.y)
                            {
                                mPos = gameTileHighest.mXform.position;
                                velocity = gameTileHighest.mVelocity;
                            }
                            else
                            {
                                mPos = gridTop.mXform.position;
                            }
                        }
                        else
                        {
                            mPos = gridTop.mXform.position;
                        }

                        // Make new game tile
                        GameTile gameTile = RetrievePooledGameTile();
                        if (gameTile != null)
                        {
                            // Adjust height to offscreen position
                            RandomizeGameTile(gameTile, false);
                            mPos.y += gameTile.mHeightScreenRel;

                            // Initialize properties
                            gameTile.ResetVelocity(velocity);

                            // Full column tile spawning (only movable tiles and chess pieces are effected, everything else descends down from top)
                            AssignGameTileToGPosPutAtWorldPos(gameTile, gridFloor, mPos, true);
                        }
                    }
                }
            }
        }

        // Do full refill of column blocked tiles last, as changes can have cascading effects
        if (bFoundCeilingBlocker)
        {
            for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
            {
                for (int row = MonoSingleton<LevelData>.Instance.RowVisibleLast(); row >= MonoSingleton<LevelData>.Instance.RowVisibleFirst(); --row)
                {
                    GridTile gridFloor = GetGridTileAtGPos(col, row);
                    if (gridFloor != null && gridFloor.CanReceiveFallingTile())
                    {
                        // Find nearest tile above to replace this one
                        Tile tileCeiling = FindCeilingTile(col, row);
                        if (tileCeiling != null)
                        {
                            // Handle effects of column blocking (aka chained down tiles)
                            if (tileCeiling.IsColumnBlocker())
                            {
                                // Fixup top priority mechanic for blocked column fill (correct behavior)
                                mGPosFloor = FindGPosRefillBelowTile(tileCeiling);
                                bool bBlockColumnFill = true;

                                // Disable effect outside of valid limits
                                if (!LbUtil.INRANGE(gridFloor.mGPos.mRow, mGPosFloor.mRow - 1, mGPosFloor.mRow))
                                {
                                    bBlockColumnFill = false;
                                }

                                if (row - 1 < tileCeiling.mGPos.mRow)
                                {
                                    bBlockColumnFill = false;
                                }

                                // Test for already dropping tiles (those have priority)
                                GameTile gameTileFloor = GetGameTileAtGPos(mGPosFloor.mCol, mGPosFloor.mRow + 1);
                                if (gameTileFloor != null && gameTileFloor.isMoving)
                                {
                                    bBlockColumnFill = false;
                                }

                                // Actually blocking, do the column fill
                                if (bBlockColumnFill)
                                {
                                    // See if we can fall on bottom left to fill
                                    GameTile gameTileOnBottomLeft = GetGameTileAtGPos(col - 1, row - 1);
                                    if (gameTileOnBottomLeft != null && gameTileOnBottomLeft.IsDraggable())
                                    {
                                        AssignGameTileToGPos(gameTileOnBottomLeft, mGPosFloor);
                                    }
                                    else
                                    {
                                        // See if we can fall on bottom right to fill
                                        GameTile gameTileOnBottomRight = GetGameTileAtGPos(col + 1, row - 1);
                                        if (gameTileOnBottomRight != null && gameTileOnBottomRight.IsDraggable())
                                        {
                                            AssignGameTileToGPos(gameTileOnBottomRight, mGPosFloor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Place tile AFTER all tiles have settled, because of board changing external
        // effects (dynamic rules) can completely alter the checks performed above even
        // during the same frame
        PlaceNextDropTile();
    }

    public void PutGameTileOnGPos(GameTile gameTile, int col, int row, bool PutInPlay = true)
    {
        GridTile gridTile = GetGridTileAtGPos(col, row);
        if (gridTile != null)
        {
            GameTile gameTileOld = gridTile.OwnTile(gameTile);
            if (gameTileOld != null)
            {
                gameTileOld.DespawnTile();
            }

            if (PutInPlay)
            {
                gameTile.PutInPlay(true);
            }
            else
            {
                gameTile.PutOutOfPlay(true);
            }
            gameTile.AlignWithParentGridTile();
        }
    }

    public void PutGameTileOnGPos(GameTile gameTile, GridPos gpos, bool PutInPlay = true)
    {
        PutGameTileOnGPos(gameTile, gpos.mCol, gpos.mRow, PutInPlay);
    }

    public void AssignGameTileToGPos(GameTile gameTile, int col, int row)
    {
        GridTile gridTile = GetGridTileAtGPos(col, row);
        if (gridTile != null)
        {
            GameTile gameTileOld = gridTile.OwnTile(gameTile);
            if (gameTileOld != null)
            {
                gameTileOld.DespawnTile();
            }
            gameTile.FallToWorldPosition(gridTile.mXform.position);
        }
    }

    public void AssignGameTileToGPos(GameTile gameTile, GridPos gpos)
    {
        AssignGameTileToGPos(gameTile, gpos.mCol, gpos.mRow);
    }

    public void AssignGameTileToGPosPutAtWorldPos(GameTile gameTile, GridTile gridTileOwner, Vector3 pos, bool PutInPlay = true)
    {
        GameTile gameTileOld = gridTileOwner.OwnTile(gameTile);
        if (gameTileOld != null)
        {
            gameTileOld.DespawnTile();
        }

        if (PutInPlay)
        {
            gameTile.PutInPlay(true);
        }
        else
        {
            gameTile.PutOutOfPlay(true);
        }
        gameTile.SetWorldPositionTemporary(pos);
        gameTile.FallToWorldPosition(gridTileOwner.mXform.position);
    }

    public bool RandomizeGameTile(GameTile gameTile, bool avoidMatches = true)
    {
        if (avoidMatches)
        {
            TileSet.ID ID = GetFilteredRandomGameTileSetID(gameTile.mGPos);
            if (ID != TileSet.ID.INVALID)
            {
                return mTileSet.ChangeTileToType(gameTile, ID);
            }
        }
        else
        {
            TileSet.ID ID = GetRandomBasicTileSetID();
            if (ID != TileSet.ID.INVALID)
            {
                return mTileSet.ChangeTileToType(gameTile, ID);
            }
        }

        return false;
    }

    public bool RandomizeGameTileAsSpecial(GameTile gameTile)
    {
        if (mTileSet != null)
        {
            int chance = UnityEngine.Random.Range(0, 100);

            int min = 0; int max = MonoSingleton<LevelData>.Instance.mSpecialChanceScore;
            if (MonoSingleton<LevelData>.Instance.mSpecialChanceScore > 0 && LbUtil.INRANGE(chance, min, max))
            {
                return mTileSet.ChangeTileToType(gameTile, mBagSpecialTileScore.NextItem());
            }

            min = max; max += MonoSingleton<LevelData>.Instance.mSpecialChanceTool;
            if (MonoSingleton<LevelData>.Instance.mSpecialChanceTool > 0 && LbUtil.INRANGE(chance, min, max))
            {
                return mTileSet.ChangeTileToType(gameTile, mBagSpecialTileTool.NextItem());
            }
        }

        return false;
    }

    public bool RandomizeGameTileAsCollectable(GameTile gameTile)
    {
        if (mTileSet != null)
        {
            if (!MonoSingleton<LevelData>.Instance.mbPlacedCollectibleOnly)
            {
                if (MonoSingleton<LevelData>.Instance.IsGameGoalType(Game.GoalType.MatchCollectibleTiles))
                {
                    if (MonoSingleton<LevelData>.Instance.mKeyTileCollection > 0 && mBagCollectTileStatue.Count > 0)
                    {
                        int count = CountGameTiles(Tile.Type.CollectedKey);
                        int chance = 100 - (int)(((float)count / (float)MonoSingleton<LevelData>.Instance.mKeyTileCollection) * 100.0f);  // / 25 helps spread out when number of tiles left gets low
                        chance = (chance == 100) ? chance : (chance / 4);

                        int roll = UnityEngine.Random.Range(0, 100);
                        if (LbUtil.INRANGE(roll, 0, chance))
                        {
                            return mTileSet.ChangeTileToType(gameTile, mBagCollectTileStatue.NextItem());
                        }
                    }

                    if (MonoSingleton<LevelData>.Instance.mProjectileCollection > 0 && mBagCollectTileProjectile.Count > 0)
                    {
                        int count = CountGameTiles(Tile.Type.CollectedProjectile);
                        int chance = 100 - (int)(((float)count / (float)MonoSingleton<LevelData>.Instance.mProjectileCollection) * 100.0f);  // / 25 helps spread out when number of tiles left gets low
                        chance = (chance == 100) ? chance : (chance / 4);

                        int roll = UnityEngine.Random.Range(0, 100);
                        if (LbUtil.INRANGE(roll, 0, chance))
                        {
                            return mTileSet.ChangeTileToType(gameTile, mBagCollectTileProjectile.NextItem());
                        }
                    }
                }
            }
        }

        return false;
    }

    public bool RandomizeGameTileAsBarricade(GameTile gameTile, Tile.Type typeMatch = Tile.Type.UNTYPED)
    {
        if (typeMatch == Tile.Type.PropBarrier_1)
        {
            return mTileSet.ChangeTileToType(gameTile, mBagBarricadeTileHP1.NextItem());
        }
        else if (typeMatch == Tile.Type.PropBarrier_2)
        {
            return mTileSet.ChangeTileToType(gameTile, mBagBarricadeTileHP2.NextItem());
        }
        else if (typeMatch == Tile.Type.PropBarrier_3)
        {
            return mTileSet.ChangeTileToType(gameTile, mBagBarricadeTileHP3.NextItem());
        }

        return false;
    }

    public bool ChangeGameTile(GameTile gameTile, TileSet.ID ID)
    {
        if (mTileSet.ChangeTileToType(gameTile, ID))
        {
            gameTile.PutInPlay();
            return true;
        }

        return false;
    }
        
    public void PlaceFirstDropTile()
    {
    }

    public void PlaceNextDropTile()
    {
    }
        
    public void PlaceDropTileRandom(TileSet.ID tilesetID = TileSet.ID.INVALID, bool bTileInMotionOnly = false)
    {
    }

    public void PlaceDropTileSpawnNode()
    {
    }

    public int InitPlayableTileShuffleBag()
    {
        mPlayableTileSpawnBag.Clear();
        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleLast(); row >= MonoSingleton<LevelData>.Instance.RowVisibleFirst(); --row)
            {
                GridTile gridTile = GetGridTileAtGPos(col, row);
                if (gridTile != null && gridTile.IsPlayableGridTile() && (gridTile.GetOwnedGameTile() != null))
                {
                    mPlayableTileSpawnBag.Add(gridTile);
                }
            }
        }

        return mPlayableTileSpawnBag.Count;
    }

    public GridTile GetRandomPlayableGridTile()
    {
        return mPlayableTileSpawnBag.NextItem();
    }

    public UpdateStatus OnUpdateGameBoard()
    {
        return mUpdateStatus = mBoardZones.OnUpdatePlay();
    }
    
    public void OnInputRejected(GridTile gridTile)
    {
        if (mInputNotifyTimer.IsTimerExpired())
        {
            mInputNotifyTimer.SetExpireDuration(msInputNotifyTimeout);

            MonoSingleton<AppConfig>.Instance.AudioSystem.Play("InvalidMove");
            if (GameControl.Objectives().GetMovesRemaining() == 0 && mTextBlaster != null)
            {
                gridTile.GetUIPanelRelativeLocalPosition(out mPos);
                mTextBlaster.TextBlast(Localization.Get("TXTID_LOSE_MOVES"), mPos, 30f, Color.red, msInputNotifyTimeout);
            }
        }
    }

    public void OnInputNudgeTile(GridTile gridTile, Vector2 direction)
    {
        if (mInputNotifyTimer.IsTimerExpired())
        {
            mInputNotifyTimer.SetExpireDuration(0.5f * msInputNotifyTimeout);

            MonoSingleton<AppConfig>.Instance.AudioSystem.Play("InvalidMove");
            gridTile.NudgeContents(direction);
        }
    }

    public void OnFinishPlay()
    {
        if (mStateMachine != null)
        {
            mStateMachine.ChangeStateTo("BoardStateFinishPlaying");
        }
    }

    public void OnPausePlay()
    {
        if (mStateMachine != null)
        {
            mStateMachine.QueueHighPriorityInternalEvent(LbEventID.CtrlPause);
        }
    }
    
    #region ILbEventListener Methods
    public virtual bool NotifyEvent(LbEventID eventID, LbEventData data = null)
    {
        // Do this before state machine update
        if (eventID == LbEventID.CtrlGotoInitPlay)
        {
            if (mTextBlaster == null)
            {
                mTextBlaster = MonoSingleton<UIController>.Instance.GetHud<InGameHud>().TextBlaster;
            }
        }
        else if (eventID == LbEventID.PlayerTookAction)
        {
            mUpdateStatus = UpdateStatus.TilesInFlux;
        }

        return ( SendToStateMachine(eventID, data) );
    }
    #endregion // ILbEventListener Methods

    #region Unity Methods
    private void Start()
    {
        // Connect board managers
        mBoardZones = GetComponent<BoardManagerZones>();

        // Do this first because it may be accessed during board / tile init
        SetupTilePools();

        // Do this before any code tries to recieve events
        SetupStateMachine();

        // Register for events
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.BoardReshuffle);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.BoardWaitTileSelectBegin);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.BoardWaitTileSelectEnd);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlGotoInitPlay);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlStartPlay);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlRestartPlay);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlContinuePlay);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlQuit);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlGameLose);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlGameWin);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerTookAction);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerAwardMatch);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerToolFinished);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.PlayerToolCanceled);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ZoneTransition);
        MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ZoneScrollBegin);
    }

    private void Update()
    {

    }
    #endregion // Unity Methods

    #region Helper Methods
    protected bool SetupTilePools()
    {
        mPoolGameTiles = new ObjectPool<GameTile>(delegate()
        {
            if (gameTilePrefab != null)
            {
                GameObject tile = LbUtil.AddChild(MonoSingleton<UIController>.Instance.BoardPanel.gameObject, gameTilePrefab.gameObject);
                if (tile != null)
                {
                    GameTile gameTile = tile.GetComponent<GameTile>();
                    if(gameTile != null)
                    {
                        gameTile.EnableTile(false);
                    }
                    return gameTile;
                }
            }
            return null;
        }, msGameTilePoolSize);

        mPoolProps = new ObjectPool<PropTile>(delegate()
        {
            if (propTilePrefab != null)
            {
                GameObject tile = LbUtil.AddChild(MonoSingleton<UIController>.Instance.BoardPanel.gameObject, propTilePrefab.gameObject);
                if (tile != null)
                {
                    PropTile propTile = tile.GetComponent<PropTile>();
                    if (propTile != null)
                    {
                        propTile.EnableTile(false);
                    }
                    return propTile;
                }
            }
            return null;
        }, msPropTilePoolSize);

        mPoolDropTiles = new ObjectPool<DropTile>(delegate()
        {
            if (dropTilePrefab != null)
            {
                GameObject tile = LbUtil.AddChild(MonoSingleton<UIController>.Instance.BoardPanel.gameObject, dropTilePrefab.gameObject);
                if (tile != null)
                {
                    DropTile dropTile = tile.GetComponent<DropTile>();
                    if (dropTile != null)
                    {
                        dropTile.EnableTile(false);
                    }
                    return dropTile;
                }
            }
            return null;
        }, msDropTilePoolSize);

        mPoolProjectiles = new ObjectPool<ProjectileTile>(delegate()
        {
            if (projectileTilePrefab != null)
            {
                GameObject tile = LbUtil.AddChild(MonoSingleton<UIController>.Instance.BoardPanel.gameObject, projectileTilePrefab.gameObject);
                if (tile != null)
                {
                    ProjectileTile projectileTile = tile.GetComponent<ProjectileTile>();
                    if (projectileTile != null)
                    {
                        projectileTile.EnableTile(false);
                    }
                    return projectileTile;
                }
            }
            return null;
        }, msProjectilePoolSize);

        return true;
    }

    protected void FreeTilePools()
    {
        mPoolGameTiles = null;
        mPoolProps = null;
        mPoolDropTiles = null;
        mPoolProjectiles = null;
    }

    protected bool SendToStateMachine(LbEventID eventID, LbEventData data = null)
    {
        if (mStateMachine != null)
        {
            return mStateMachine.NotifyEvent(eventID, data);
        }
        return false;
    }

    protected virtual void SetupStateMachine()
    {
        if (stateMachineTemplate != null)
        {
            mStateMachine = GameObject.Instantiate(stateMachineTemplate) as LbStateMachine;
            if (mStateMachine != null)
            {
                mStateMachine.transform.parent = gameObject.transform;
                mStateMachine.SetOwnerGameObject(gameObject);
            }
        }
    }

    protected bool GameTilesSettled()
    {
        for (int col = MonoSingleton<LevelData>.Instance.ColumnVisibleFirst(); col <= MonoSingleton<LevelData>.Instance.ColumnVisibleLast(); ++col)
        {
            for (int row = MonoSingleton<LevelData>.Instance.RowVisibleFirst(); row <= MonoSingleton<LevelData>.Instance.RowVisibleLast(); ++row)
            {
                GridTile gridTile = GetGridTileAtGPos(col, row);
                if (gridTile != null)
                {
                    Tile tile = gridTile.GetMatchableTile();
                    if (tile != null && !tile.IsMostlySettled())
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }
    #endregion // Helper Methods
}

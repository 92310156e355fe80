/*
 * Base component for board actors such as heroes and enemies, combining health, turn-based action
 * points, grid path following, interpolated movement and facing, and event forwarding to an
 * optional state machine. Awake caches the transform and builds the model, animation sequencer,
 * state machine and attachment, so it must run before any positioning call, since those read
 * mXform. A spawn runs OnSpawned and then OnSpawnedComplete, which reset health, behaviours and
 * movement and then decide whether the actor is on the visible board. Each frame Update advances
 * the animation sequencer and the rotation toward the facing goal; a caller drives position
 * through UpdateMoveToPositionGoal and consumes path nodes through pathGridNodeNext. Static
 * scratch vectors and the default blocker result are shared by every actor instance.
 */
using UnityEngine;
using System;

public class Actor
    :
    MonoBehaviour,
    ILbEventListener
{
    public enum Type
    {
        UNTYPED,
        Enemy,
        Hero,
    };

    public enum Mood
    {
        UNSPECIFIED,
        Wander,
        Aggressive,
        Flee,
        Passive,
    };

    /// <summary>
    /// Forward has no case in GoalRotationByFacing, so it rotates toward the identity quaternion.
    /// </summary>
    public enum Facing
    {
        Forward,
        Left,
        Right,
        Up,
        Down,
    };

    /// <summary>
    /// Serves both as the position interpolator's minimum step and as the distance within which the
    /// actor counts as aligned with a grid node.
    /// </summary>
    public const float mcMoveDeltaMin = 0.005f;
    /// <summary>
    /// Equals the number of Mood values after UNSPECIFIED.
    /// </summary>
    public const int mcNumMoods = 4;

    public int mHealthMax;
    public Mood mMoodDefault;
    public float mDamageAttack;
    public float mSpeedMove;
    public float mSpeedJog;
    public float mSpeedRun;
    public float mScoreMultiplier = 1.0f;
    /// <summary>
    /// ValidateActorData raises this to at least 1.
    /// </summary>
    public int mGridCellsPerMove;

    public bool mUseCenterOfMass;
    public bool mUseHealthBarUI;
    public bool mUseDefaultBounds;

    /// <summary>
    /// ValidateActorData raises this to at least 0.5; ResetAttackParams overwrites it.
    /// </summary>
    public float mRealTimeAttackTimer;
    public int mTurnBasedAttackTimer;
    /// <summary>
    /// Passed to mTurnTracker.Init by ResetBehaviors.
    /// </summary>
    public int mTurnBasedMoveTimer;
    
    /// <summary>
    /// PlaySoundFX ignores null or empty cues, so any of these may be left blank.
    /// </summary>
    public string strCueSpawn;
    public string strCueImpact;
    public string strCueDeath;
    public string strCueMove;

    /// <summary>
    /// Rotations about the Z axis in degrees, used by GoalRotationByFacing only when
    /// mUseCenterOfMass is set; otherwise the board's own rotations are used.
    /// </summary>
    public static Quaternion msDefaultActorLeft = Quaternion.Euler(0.0f, 0.0f, 90.0f);
    public static Quaternion msDefaultActorRight = Quaternion.Euler(0.0f, 0.0f, -90.0f);
    public static Quaternion msDefaultActorUp = Quaternion.Euler(0.0f, 0.0f, 0.0f);
    public static Quaternion msDefaultActorDown = Quaternion.Euler(0.0f, 0.0f, 180.0f);

    public ParticleSystem vfxPrefabSpawned;
    public ParticleSystem vfxPrefabDeath;

    /// <summary>
    /// When set, Awake instantiates a copy under this actor; when null, an LbStateMachine on the
    /// same GameObject is used instead.
    /// </summary>
    public LbStateMachine stateMachinePrefab;
    public AttachmentTile attachmentPrefab;
    public GameObject mBaseModelPrefab;
    public RuntimeAnimatorController mControllerPrefab;

    public Type type;

    [NonSerialized]
    public Mood mMood;

    [NonSerialized]
    public Tile.MatchType mActorMatchType;

    [NonSerialized]
    public BoardZone.ZoneID mZoneID;

    [NonSerialized]
    public Transform mXform;

    /// <summary>
    /// A non-null value is what IsOnGameBoard tests, independent of the onGameBoard flag.
    /// </summary>
    [NonSerialized]
    public GridTile mCurrentGridPathNode;

    [NonSerialized]
    public PathNode mSpawnedAtPathNode;

    [NonSerialized]
    public PathNode mDestinationPathNode;

    /// <summary>
    /// Sized from msMaxPathCount; static initializers run before any instance, so the capacity is
    /// 200 unless the static is changed first.
    /// </summary>
    [NonSerialized]
    public LbSearchSolution<PathNode> mPathFollowing = new LbSearchSolution<PathNode>(msMaxPathCount); 

    /// <summary>
    /// OnDespawned sets this to -1.
    /// </summary>
    [NonSerialized]
    public int mInternalID;

    [NonSerialized]
    public Actor mTargetActor;

    protected Facing mFacing;
    
    /// <summary>
    /// The speed given here is replaced by SetMovementSpeed, which ResetMovement calls with
    /// mSpeedMove.
    /// </summary>
    protected LbInterp mInterpPos = new LbInterp(LbInterp.eType.kITLinear, 0.1f, mcMoveDeltaMin);
    protected LbInterp mInterpLook = new LbInterp(LbInterp.eType.kITLinear, 10.0f, 0.00001f);
    
    protected Vector3 mGoalPosMoveTo = new Vector3();
    protected Quaternion mGoalAngleRotTo = new Quaternion();

    /// <summary>
    /// Equals mBounds except when mUseDefaultBounds is set and mBounds is larger than the default
    /// grid bounds; see CalculateBounds.
    /// </summary>
    [NonSerialized]
    public Bounds mBoundsInteract = new Bounds();
    
    [NonSerialized]
    public Bounds mBounds = new Bounds();
    /// <summary>
    /// Filled by CalculateWidgetCorners; CalculateBounds takes corners 0 and 2 as the box minimum
    /// and maximum.
    /// </summary>
    protected Vector3[] mSpriteCorners = new Vector3[4];
    protected Vector3 mTargetMePos = new Vector3();

    protected int mHealthCurrent;
    public int currentHealth
    {
        get { return mHealthCurrent; }
        set { mHealthCurrent = value; }
    }

    public int currentActionPoints
    {
        get { return mTurnTracker.currentActionPoints; }
        set { mTurnTracker.currentActionPoints = value; }
    }

    public Facing facing
    {
        get { return mFacing; }
        set { mFacing = value; }
    }

    protected bool mOnGameBoard;
    protected bool mIsMoving;
    protected bool mIsRunning;
    protected bool mIsTakingDamage;
    protected bool mIsInLimbo;
    
    public virtual bool moving
    {
        get { return mIsMoving; }
        set { mIsMoving = value; }
    }

    public bool running
    {
        get { return mIsRunning; }
        set { mIsRunning = value; }
    }

    public bool takingDamage
    {
        get { return mIsTakingDamage; }
        set { mIsTakingDamage = value; }
    }

    public bool inLimbo
    {
        get { return mIsInLimbo; }
        // Entering limbo clears the actor's grid tile assignment; leaving it only changes the
        // flag.
        set
        {
            mIsInLimbo = value;
            if (mIsInLimbo)
                GameControl.ActiveZone().ClearActorGridTileAssignment(this);
        }
    }

    public bool onGameBoard
    {
        get { return mOnGameBoard; }
        set
        {
            // The enter or exit callback runs only on a real change and before the flag is stored,
            // so inside the callback mOnGameBoard still holds the old value.
            if(value != mOnGameBoard)
            {
                if(mOnGameBoard)
                    OnExitedGameBoard();
                else
                    OnEnteredGameBoard();
            }
            mOnGameBoard = value;
        }
    }

    public PathNode pathNodeSpawned
    {
        get { return mSpawnedAtPathNode; }
        set { mSpawnedAtPathNode = value; }
    }

    public PathNode pathNodeCurrent
    {
        get { return mCurrentGridPathNode; }
        // Nodes that are not a GridTile are stored as null.
        set { mCurrentGridPathNode = value as GridTile; }
    }

    public GridTile pathGridNodeCurrent
    {
        get { return mCurrentGridPathNode; }
        set { mCurrentGridPathNode = value; }
    }

    public GridTile pathGridNodeNext
    {
        // This getter has side effects: it clears the destination when the path is empty and, once
        // the actor is aligned with the head node, makes that node current and pops it. It returns
        // null when CanMove is false, the path is empty, the head is not a GridTile, or the head
        // is blocked; otherwise it returns the head node, popped or not.
        get
        {
            if(!CanMove())
                return null;

            if(mPathFollowing == null || mPathFollowing.Count == 0)
            {
                mDestinationPathNode = null;
                return null;
            }
            else
            {
                GridTile gridNodeNext = mPathFollowing.Peek() as GridTile;
                if(gridNodeNext != null)
                {
                    if(IsBlockedByGridPathNode(gridNodeNext))
                        return null;

                    if(IsAlignedWithGridPathNode(gridNodeNext))
                    {
                        mCurrentGridPathNode = gridNodeNext;
                        gridNodeNext = mPathFollowing.Pop() as GridTile;
                    }
                }
                return gridNodeNext;
            }
        }
        // Assignments are ignored.
        set { }
    }

    public PathNode pathNodeDestination
    {
        get { return mDestinationPathNode; }
        set { mDestinationPathNode = value; }
    }


    public virtual void EnableActor(bool isEnabled = true)
    {
        // The grid assignment is cleared before the reset so a disabled actor no longer occupies
        // its tile.
        if(!isEnabled)
            GameControl.ActiveZone().ClearActorGridTileAssignment(this);
        ResetProperties();
        ResetStateMachine();
        ResetMovement();
        // Set after ResetProperties, which clears it, and through the field so the inLimbo setter
        // does not clear the grid assignment a second time.
        mIsInLimbo = !isEnabled;
        gameObject.SetActive(isEnabled);
    }

    public void ResetProperties()
    {
        mHealthCurrent = mHealthMax;
        mTurnTracker.currentActionPoints = 0;
        mFacing = Facing.Forward;
        mIsRunning = false;
        mIsTakingDamage = false;
        // Written directly, bypassing the onGameBoard setter, so OnExitedGameBoard does not run
        // here.
        mOnGameBoard = false;
        mIsInLimbo = false;
        mLinkedActor = null;
        if(mSprite != null)
            mSprite.alpha = 1.0f;
    }

    public void ResetStateMachine()
    {
        if(mStateMachine != null)
        {
            if(!mStateMachine.mIsInitialized)
                mStateMachine.InitStateMachine();
            mStateMachine.ResetCurrentState();
        }
    }

    public void CalculateBounds()
    {
        // Bounds come from the model renderer first, then the sprite corners, then the zone's
        // default grid bounds.
        if(mRenderer != null)
            mBounds.SetMinMax(mRenderer.bounds.min, mRenderer.bounds.max);
        else if(mSprite != null)
        {
            GameCollection.CalculateWidgetCorners(mSprite, ref mSpriteCorners);
            mBounds.SetMinMax(mSpriteCorners[0], mSpriteCorners[2]);
        }
        else
        {
            mBounds = GameControl.Zones().mDefaultGridBounds;
            if(mUseCenterOfMass)
                mBounds.center = mXform.position;
            else
            {
                // Without a centre of mass the box sits on the actor's position: for default
                // bounds 1 unit high and an actor at y = 3, the centre becomes y = 3.5. Z is
                // forced to 0.
                msPosResult.Set(mXform.position.x, mXform.position.y + 0.5f * mBounds.size.y, 0.0f); 
                mBounds.center = msPosResult;
            }
        }

        if(mUseDefaultBounds)
        {
            // If either dimension exceeds the default grid bounds, interaction uses the default
            // size instead; a 2 by 1 box against a 1 by 1 default becomes 1 by 1, recentred the
            // same way as above.
            if(mBounds.size.x > GameControl.Zones().mDefaultGridBounds.size.x || mBounds.size.y > GameControl.Zones().mDefaultGridBounds.size.y)
            {
                mBoundsInteract = GameControl.Zones().mDefaultGridBounds;
                if(mUseCenterOfMass)
                    mBoundsInteract.center = mBounds.center;
                else
                {
                    msPosResult.Set(mXform.position.x, mXform.position.y + 0.5f * mBoundsInteract.size.y, 0.0f); 
                    mBoundsInteract.center = msPosResult;
                }
                
            }
            else
                mBoundsInteract = mBounds;
        }
        else
            mBoundsInteract = mBounds;

    }

    /// <summary>
    /// One instance shared by all actors through the parameterless NextPathNodeBlocked, so results
    /// are only valid until the next call from any actor.
    /// </summary>
    protected static PathNodeBlocker mBlockerResults = new PathNodeBlocker();

    public bool IsInsideBoardPanel()
    {
        BoardZone zone = GameControl.ActiveZone();
        // With no active zone or no panel widget the actor is treated as visible.
        if(zone == null )
            return true;

        BoardPanelWidget panelWidget = zone.GetUIPanelWidget();
        if(panelWidget == null)
            return true;

		// Tests the local position, not the world position.
		return panelWidget.IsPointVisible(mXform.localPosition);
    }

    public UISprite GetSprite()
    {
        // Lazily fetched, since mSprite may be null before Awake or on actors without a UISprite.
        if(mSprite == null)
            mSprite = GetComponent<UISprite>();
        return mSprite;
    }

    public void SetSpriteImage(UIAtlas atlasInUse, string atlasImageName, Game.SpriteDepth depth = Game.SpriteDepth.ActorDepth)
    {
        UISprite sprite = GetSprite();
        if(sprite != null)
        {
            // The atlas is reassigned only when it differs; MakePixelPerfect runs after the sprite
            // name so the size matches the new image.
            if(sprite.atlas != atlasInUse)
                sprite.atlas = atlasInUse;

            sprite.spriteName = atlasImageName;
            sprite.depth = (int)depth;
            sprite.MakePixelPerfect();
        }
    }

    public bool HasModel()
    {
        return mRenderer != null;
    }

    public virtual void EnableRendering(bool isEnabled = true)
    {
        // Affects only the model renderer; a sprite-only actor stays visible.
        if(mRenderer != null)
            mRenderer.enabled = isEnabled;
    }

    public Animator GetAnimator()
    {
        if(mAnimator == null)
            mAnimator = GetComponent<Animator>();
        return mAnimator;
    }

    public void UpdateAnimSequencer()
    {
        if(mAnimSequencer != null)
            mAnimSequencer.OnUpdate();
    }

    public void PlayLegacyAnim(string animName, AnimationBlendMode mode = AnimationBlendMode.Blend)
    {
        if(animation != null)
        {
            // Missing clips are skipped silently instead of being played.
            AnimationState anim = animation[animName];
            if(anim != null)
            {
                anim.blendMode = mode;
                animation.Play(animName);
            }
        }
    }

    public void StopLegacyAnim(string animName)
    {
        if(animation != null)
            animation.Stop(animName);
    }

    public bool IsLegacyAnimPlaying(string animName)
    {
        if(animation != null)
            return animation.IsPlaying(animName);
        return false;
    }

    public void PlaySoundFX(string cue)
    {
        if(!string.IsNullOrEmpty(cue))
            AppConfig.Instance.AudioSystem.Play(cue);
    }

    public void ResetBehaviors()
    {
        // Restarts the turn tracker from the configured move timer and drops any target.
        mTurnTracker.Init(mTurnBasedMoveTimer, 0.0f);
        ClearTarget();
    }

    public virtual void ChooseCurrentMood()
    {
        mMood = mMoodDefault;
    }

    public bool IsDirectlyMatchable()
    {
        // Matches_ALL and Matches_NONE are decided first; any other type is directly matchable
        // only if it falls between Matches_A and Matches_J as LbUtil.INRANGE checks it.
        if(mActorMatchType == Tile.MatchType.Matches_ALL)
            return true;
        if(mActorMatchType == Tile.MatchType.Matches_NONE)
            return false;
        return LbUtil.INRANGE((int)mActorMatchType, (int)Tile.MatchType.Matches_A, (int)Tile.MatchType.Matches_J);
    }

    public bool IsIndirectlyMatchable()
    {
        return mActorMatchType == Tile.MatchType.Matches_Adjacent;
    }

    public bool Matches(Tile.MatchType type)
    {
        // A directly matchable actor matches its own type or Matches_ALL; an actor whose own type
        // is Matches_ALL therefore matches only Matches_ALL, since both comparisons test the same
        // value.
        if(IsDirectlyMatchable())
            return type == mActorMatchType || type == Tile.MatchType.Matches_ALL;
        if(IsIndirectlyMatchable())
            return type == Tile.MatchType.Matches_Adjacent;
        return false;
    }

    public void AwardActionPoint(bool GiveFullAward = false)
    {
        mTurnTracker.AwardActionPoint(GiveFullAward);
    }

    public void ResetActionPoints()
    {
        mTurnTracker.ResetActionStatus();
    }

    public bool CanTakeAction()
    {
        // A running actor may always act, bypassing the turn tracker.
        if(mIsRunning)
            return true;
        return mTurnTracker.CanTakeAction();
    }

    public void MarkHasTakenAction()
    {
        mTurnTracker.MarkHasTakenAction();
    }

    public virtual int TurnsTillNextAction()
    {
        return 0;
    }

    public bool IsAlive()
    {
        // An inactive GameObject counts as dead whatever its health.
        if(!gameObject.activeInHierarchy)
            return false;
        return mHealthCurrent > 0.0f;
    }

    public void Kill()
    {
        ChangeHealth(-mHealthCurrent);
    }

    /// <summary>
    /// Health is clamped to the range 0 to mHealthMax and the applied change is returned: at 3 of
    /// 5, a delta of -10 gives 0 and returns -3, while +4 gives 5 and returns 2. Death fires only
    /// when health falls from above 0 to 0; it is broadcast and then sent to the state machine with
    /// its queued transitions cleared. Any other call, healing included, sends ActorDamaged, and
    /// OnDamaged runs only when no state machine handles it.
    /// </summary>
    public virtual int ChangeHealth(int delta)
    {
        int oldHealth = mHealthCurrent;
        mHealthCurrent += delta;
        mHealthCurrent = Mathf.Clamp(mHealthCurrent, 0, mHealthMax);
        if(oldHealth > 0.0f && mHealthCurrent == 0.0f)
        {
            GameEventSys.evtActor.Broadcast(LbEventID.ActorDeath, this);
            SendToStateMachine(LbEventID.ActorDeath, GameEventSys.evtActor, true);
        }
        else if(!SendToStateMachine(LbEventID.ActorDamaged, GameEventSys.evtActor, true))
        {
            OnDamaged();
        }
        return (mHealthCurrent - oldHealth);
    }

    public virtual int ApplyMatchDamage(Game.MatchAward award, Tile.MatchType matchTypeOfAward)
    {
        return 0;
    }

    public virtual void CopyActorSettings(Actor otherActor)
    {
    }

    public bool ChangeStateTo(string stateName)
    {
        if(mStateMachine != null)
            return mStateMachine.ChangeStateTo(stateName);
        return false;
    }

    public virtual bool IsMoving()
    {
        return mIsMoving;
    }

    /// <summary>
    /// The base returns false, so pathGridNodeNext yields null unless a subclass overrides this.
    /// </summary>
    public virtual bool CanMove()
    {
        return false;
    }
    
    public bool IsStandingOnGridTile(GridTile grid)
    {
        return mCurrentGridPathNode == grid;
    }

    public void NormalizeZ()
    {
        // Puts the local Z at -75; after SetPosition sets world Z to 0, this local value is the
        // one that holds.
        mXform.localPosition = LocalPositionNormalizeZ(mXform.localPosition);
    }

    public Vector3 PositionNormalizeZ(Vector3 position)
	{
		return new Vector3(position.x, position.y, 0);
    }

    public Vector3 LocalPositionNormalizeZ(Vector3 position)
	{
		return new Vector3(position.x, position.y, -75.0f);
	}
    
    /// <summary>
    /// Recomputes bounds and updates the zone's grid assignment on every call, including every
    /// frame of UpdateMoveToPositionGoal.
    /// </summary>
    public void SetPosition(Vector3 pos)
    {
		mXform.position = PositionNormalizeZ(pos);
        NormalizeZ();
        CalculateBounds();
        GameControl.ActiveZone().UpdateActorGridTileAssignment(this);
    }

    /// <summary>
    /// Unlike the Vector3 overload, assigns the actor directly to the given node.
    /// </summary>
    public void SetPosition(PathNode node)
    {
		mXform.position = PositionNormalizeZ(node.GetGraphPosition(mUseCenterOfMass));
        NormalizeZ();
        CalculateBounds();
        GameControl.ActiveZone().AssignActorToPathNode(this, node);
    }

    public Vector3 GetPosition()
    {
        return PositionNormalizeZ(mXform.position);
    }

    public void SetGoalPosition(Vector3 pos)
    {
        mGoalPosMoveTo = pos;
    }

    public void SetGoalRotation(Quaternion rot)
    {
        mGoalAngleRotTo = rot;
    }

    public Quaternion GoalRotationByFacing()
    {
        switch(mFacing)
        {
            case Facing.Left:
                return mUseCenterOfMass ? msDefaultActorLeft : GameControl.Board().mActorLeft;
            case Facing.Right:
                return mUseCenterOfMass ? msDefaultActorRight : GameControl.Board().mActorRight;
            case Facing.Down:
                return mUseCenterOfMass ? msDefaultActorDown : GameControl.Board().mActorDown;
            case Facing.Up:
                return mUseCenterOfMass ? msDefaultActorUp : GameControl.Board().mActorUp;
        }
        return Quaternion.identity;
    }

    /// <summary>
    /// The goal is set to the current position so the next movement update leaves the actor where
    /// it is.
    /// </summary>
    public void ResetMovement()
    {
        mFacing = Facing.Forward;
        mIsMoving = false;
        SetMovementSpeed(mSpeedMove);
        SetGoalPosition(GetPosition());
        SetGoalRotation(Quaternion.identity);
        ResetPathFollowing();
    }

    public void SetMovementSpeed(float speed)
    {
        mInterpPos.Set(LbInterp.eType.kITLinear, speed, mcMoveDeltaMin);
    }

    /// <summary>
    /// Goes through the virtual GetMovementSpeed, which the base answers with mSpeedMove for every
    /// mood.
    /// </summary>
    public void SetMovementSpeed(Mood moodType)
    {
        mInterpPos.Set(LbInterp.eType.kITLinear, GetMovementSpeed(moodType), mcMoveDeltaMin);
    }
    
    public virtual float GetMovementSpeed(Mood moodType)
    {
        return mSpeedMove;
    }

    public virtual float GetMovementSpeed()
    {
        return GetMovementSpeed(mMood);
    }

    /// <summary>
    /// Scratch values shared by all actors; they hold meaningful data only right after the call
    /// that fills them.
    /// </summary>
    protected static Vector3 msPos = new Vector3();
    protected static Vector3 msPosResult = new Vector3();
    protected static Quaternion msAngleResult = new Quaternion();

    public bool UpdateMoveToPositionGoal()
    {
        msPos = PositionNormalizeZ(mXform.position);
        // The interpolator's result becomes the moving flag, and the new position is applied
        // through SetPosition so bounds and the grid assignment follow the actor.
        mIsMoving = mInterpPos.AsVector(msPos, mGoalPosMoveTo, Time.deltaTime, out msPosResult);
        this.SetPosition(msPosResult);
        return mIsMoving;
    }

    public bool UpdateRotationGoal()
    {
        bool isRotating = false;
        // Rotation is applied only to actors with a model renderer; sprite actors never rotate
        // here.
        if(HasModel())
        {
            isRotating = mInterpLook.AsQuaternion(mXform.rotation, GoalRotationByFacing(), Time.smoothDeltaTime, out msAngleResult);
            mXform.rotation = msAngleResult;
        }
        return isRotating;
    }

    public void FacePositionGoal()
    {
        FaceDirection(mGoalPosMoveTo);
    }

    /// <summary>
    /// Snaps the offset to its dominant axis, with ties going to X: an offset of (0.3, -0.5)
    /// becomes (0, -0.5) and gives Down. A zero offset leaves facing unchanged.
    /// </summary>
    public void FaceDirection(Vector3 normPos)
    {
        Vector3 deltaVec = LbUtil.ZEROCLAMP(normPos - mXform.position);
        if(Mathf.Abs(deltaVec.x) >= Mathf.Abs(deltaVec.y))
        {
            deltaVec.y = 0.0f;
        }
        else if(Mathf.Abs(deltaVec.y) >= Mathf.Abs(deltaVec.x))
        {
            deltaVec.x = 0.0f;
        }
        
        if(deltaVec.x > 0.0f)
        {
            facing = Facing.Right;
        }
        else if(deltaVec.x < 0.0f)
        {
            facing = Facing.Left;
        }
        else if(deltaVec.y > 0.0f)
        {
            facing = Facing.Up;
        }
        else if(deltaVec.y < 0.0f)
        {
            facing = Facing.Down;
        }
    }

    public void FaceForward()
    {
        facing = Facing.Forward;
    }

    public void ResetPathFollowing()
    {
        if(mPathFollowing != null)
            mPathFollowing.Clear();
        pathNodeDestination = null;
    }

    public void AlignWithCurrentPathNode()
    {
        // Requires mCurrentGridPathNode to be set.
        mXform.position = PositionNormalizeZ(mCurrentGridPathNode.GetGraphPosition(mUseCenterOfMass));
        NormalizeZ();
    }

    public bool IsAlignedWithCurrentGridPathNode()
    {
        // The distance is measured in 2D, so Z differences are ignored.
        return Vector2.Distance(mXform.position, mCurrentGridPathNode.GetGraphPosition(mUseCenterOfMass)) <= Actor.mcMoveDeltaMin;
    }

    public bool IsAlignedWithGridPathNode(GridTile gridPathNode)
    {
        return Vector2.Distance(mXform.position, gridPathNode.GetGraphPosition(mUseCenterOfMass)) <= Actor.mcMoveDeltaMin;
    }

    public GridTile PeekAtNextGridTilePathNode()
    {
        if(mPathFollowing != null && mPathFollowing.Count > 0)
        {
            return mPathFollowing.Peek() as GridTile;
        }
        return null;
    }

    public bool IsFollowingPath()
    {
        return (mPathFollowing != null && mPathFollowing.Count > 0);
    }

    public bool StartFollowingPath(PathNode nodeDest)
    {
        // Only records the destination; the path queue is filled elsewhere. The result is always
        // true.
        pathNodeDestination = nodeDest;
        return true;
    }

    public bool CanAdvanceFollowedPath()
    {
        // An empty path or a head that is not a GridTile counts as advanceable.
        if(mPathFollowing != null && mPathFollowing.Count > 0)
        {
            GridTile nextNode = mPathFollowing.Peek() as GridTile;
            if(nextNode != null)
            {
                return !nextNode.IsBlockedWalkableGridTile();
            }
        }
        return true;
    }

    public virtual bool IsBlockedByGridPathNode(GridTile gridPathNode)
    {
        return gridPathNode.WalkableGridTileBlockedBy() != null;
    }

    public virtual bool NextPathNodeBlocked()
    {
        return NextPathNodeBlocked(ref mBlockerResults);
    }

    public virtual bool NextPathNodeBlocked(ref PathNodeBlocker results)
    {
        // Results are reset first, so an empty path reports no blockage.
        results.Reset();
        GridTile gridPathNode = PeekAtNextGridTilePathNode();
        if(gridPathNode != null)
            results.mBlockerTile = gridPathNode.WalkableGridTileBlockedBy();

        return results.HasBlockages();
    }

    public bool HasArrivedAtPathDestination()
    {
        // A null destination counts as arrived.
        return mDestinationPathNode == null || mDestinationPathNode == mCurrentGridPathNode;
    }

    public bool IsOnGameBoard()
    {
        // Checks for a grid node, which differs from onGameBoard, a flag based on panel
        // visibility.
        return mCurrentGridPathNode != null;
    }

    public bool ShouldWaitForTileExplosion()
    {
        GridTile nextPathNode = null;
        GameTile nextTile = null;

        nextPathNode = pathGridNodeCurrent;
        if(nextPathNode != null)
        {
            // Actors matched by adjacency wait on any exploding tile in the 3 by 3 area around
            // their tile; others check only their own tile. The board lookup takes column before
            // row.
            if(IsIndirectlyMatchable())
            {
                for(int dRow = -1; dRow <= 1; ++dRow)
                {
                    for(int dCol = -1; dCol <= 1; ++dCol)
                    {
                        Tile tile = GameControl.Board().GetMatchableTileAtGPos(nextPathNode.mGPos.mCol + dCol, nextPathNode.mGPos.mRow + dRow);
                        if(tile != null && tile.IsExploding())
                            return true;
                    }
                }
            }
            else
            {
                Tile tile = GameControl.Board().GetMatchableTileAtGPos(nextPathNode.mGPos.mCol, nextPathNode.mGPos.mRow);
                if(tile != null && tile.IsExploding())
                    return true;
            }
        }
        // Reading pathGridNodeNext may pop the path and change the current node as a side effect.
        nextPathNode = pathGridNodeNext;
        if(nextPathNode != null)
        {
            nextTile = nextPathNode.GetOwnedGameTile();
            if(nextTile != null && nextTile.IsMatched())
                return true;
        }
        return false;
    }

    public void ResetAttackParams(float timer)
    {
        mRealTimeAttackTimer = timer;
    }

    public void SetTarget(Actor actor)
    {
        mTargetActor = actor;
    }

    public void ClearTarget(Actor actorCheck = null)
    {
        if(mTargetActor != null)
        {
            // When a specific actor is given, the target is cleared only if it is that actor.
            if(actorCheck != null && actorCheck != mTargetActor)
                 return;

            mTargetActor = null;  
        }
    }

    public bool HaveTarget()
    {
        // A dead target is dropped before answering.
        if(mTargetActor != null && !mTargetActor.IsAlive())
            ClearTarget();
        return mTargetActor != null;
    }

    public bool HasTargetMoved()
    {
        // Compares the target's current node with this actor's path destination, so it reports a
        // move whenever the destination was not set to the target's node.
        if(HaveTarget() && mTargetActor.pathNodeCurrent != mDestinationPathNode)
            return true;
        return false;
    }

    public virtual bool IsWithinAttackRange()
    {
        if(mTargetActor != null)
        {
            // Uses the cached interaction bounds; neither actor recalculates them here.
            return mBoundsInteract.Intersects(mTargetActor.mBoundsInteract);
        }
        return false;
    }

    public virtual Vector3 GetTargetMePos()
    {
        // Bounds are recalculated first so the returned point reflects the current position.
        CalculateBounds();
        mTargetMePos = PositionNormalizeZ(mBoundsInteract.center);
        return mTargetMePos;
    }

    public virtual void OnSpawned()
    {
        // Bounds are computed before the property reset, and the path is cleared so no route
        // carries over from a previous spawn.
        NormalizeZ();
        CalculateBounds();
        ResetProperties();
        ResetStateMachine();
        ResetBehaviors();
        ResetPathFollowing();
        PlaySoundFX(strCueSpawn);
    }

    public virtual void OnSpawnedComplete()
    {
        // A per-actor effect prefab takes precedence over the generic spawn effect.
        if(vfxPrefabSpawned != null)
            GameControl.GameVFX().AttachVFX(this, vfxPrefabSpawned);
        else
            GameControl.GameVFX().AttachVFX(this, GameCollectionVFX.ActorEffect.Spawn);
        ResetMovement();
        ChooseCurrentMood();
        // Goes through the setter, so OnEnteredGameBoard runs if the actor starts inside the
        // panel.
        onGameBoard = IsInsideBoardPanel();
    }

    public virtual void OnDespawned()
    {
        GameControl.GameVFX().DetachAllVFX(this);
        mInternalID = -1;
        mLinkedActor = null;
    }

    public virtual void OnEnteredGameBoard()
    {
        EnableRendering(true);
    }

    public virtual void OnExitedGameBoard()
    {
        EnableRendering(false);
        GameControl.GameVFX().DetachAllVFX(this);
    }

    public virtual void OnStartedMoving()
    {
        PlaySoundFX(strCueMove);
    }

    /// <summary>
    /// Plays the actor's impact cue and then the generic damage cue.
    /// </summary>
    public virtual void OnDamaged()
    {
        PlaySoundFX(strCueImpact);
        PlaySoundFX("GenericDamage");
    }

    public virtual void OnDeathBegin()
    {
        if(vfxPrefabDeath != null)
            GameControl.GameVFX().AttachVFX(this, vfxPrefabDeath);
        else
            GameControl.GameVFX().AttachVFX(this, GameCollectionVFX.ActorEffect.Death);
        PlaySoundFX(strCueImpact);
        PlaySoundFX(strCueDeath);
        PlaySoundFX("GenericDeathPoof");
    }

    public virtual void OnDeathEnd()
    {
        GameControl.GameVFX().DetachAllVFX(this);
        // The actor is removed from the zone after its effects are detached.
        GameControl.Zones().RemoveActor(this);
    }

    public virtual void OnAttack()
    {

    }

    public virtual bool NotifyEvent(LbEventID eventID, LbEventData data = null)
    {
        // A player action grants a partial action point; RunToPos sets running, which lets
        // CanTakeAction pass until ResetProperties clears it. Every event is then forwarded to the
        // state machine.
        if(eventID == LbEventID.PlayerTookAction)
            AwardActionPoint(false);
        else if(eventID == LbEventID.RunToPos)
            mIsRunning = true;

        return SendToStateMachine(eventID, data);
    }

    // SETUP / INIT

    public virtual void Awake()
    {
        // The sprite and transform are cached before the setup steps because positioning and
        // bounds methods read mXform.
        mSprite = GetComponent<UISprite>();
        mXform = transform;
        SetupModel();
        SetupAnimSequencer();
        SetupStateMachine();
        SetupAttachments();
        SetupVFX();
    }

    public virtual void Update()
    {
        UpdateAnimSequencer();
        UpdateRotationGoal();
        // Keeps polling panel visibility until the actor first becomes visible; after that only an
        // explicit assignment clears the flag.
        if(!onGameBoard)
            onGameBoard = IsInsideBoardPanel();
    }

    /// <summary>
    /// Null data is ignored.
    /// </summary>
    public static void ValidateActorData(Actor data)
    {
        if(data == null)
            return;

        data.mGridCellsPerMove = Mathf.Max(data.mGridCellsPerMove, 1);
        data.mRealTimeAttackTimer = Mathf.Max(data.mRealTimeAttackTimer, 0.5f);
    }

    public void SetupVFX()
    {
    }

    protected virtual bool SetupVFX(ParticleSystem vfxPrefab)
    {
        // Logs and returns false when the prefab has no ParticleSystem component; a null prefab
        // passes.
        if(vfxPrefab != null && vfxPrefab.GetComponent<ParticleSystem>() == null)
        {
            LbUtil.Error("VFX Prefab {0} is not a valid particle system!", vfxPrefab.name);
            return false;
        }
        return true;
    }

    protected virtual void SetupModel()
    {
        // The model prefab is instantiated as a child; its root must carry an Animator, and a
        // Renderer is searched for anywhere below it.
        if(mBaseModelPrefab != null)
            mModelPrefab = LbUtil.AddChild(gameObject, mBaseModelPrefab);

        if(mModelPrefab != null)
        {
            mAnimator = mModelPrefab.GetComponent<Animator>();
            if(mAnimator == null)
            {
                LbUtil.Error("Actor ({0}) is linked to an invalid model prefab ({1}):  Missing Animator Component!", gameObject.name, mModelPrefab.name);
                // An early return leaves mRenderer null, so HasModel is false and CalculateBounds
                // falls back to the sprite or the default bounds.
                return;
            }
            
            mAnimator.runtimeAnimatorController = mControllerPrefab;
            mAnimator.applyRootMotion = false;
            mAnimator.animatePhysics = false;
            
            mRenderer = mModelPrefab.GetComponentInChildren<Renderer>();
            if(mRenderer == null)
            {
                LbUtil.Error("Actor ({0}) is linked to an invalid model prefab ({1}):  Missing Renderer Component!", gameObject.name, mModelPrefab.name);
                return;
            }
        }
    }

    protected virtual void SetupStateMachine()
    {
        if(stateMachinePrefab != null)
        {
            // An instantiated copy is parented under this actor so it is destroyed with it.
            mStateMachine = UnityEngine.Object.Instantiate(stateMachinePrefab) as LbStateMachine;
            if(mStateMachine != null)
            {
                mStateMachine.transform.parent = transform;
            }
        }
        else
        {
            mStateMachine = GetComponent<LbStateMachine>();
        }

        if(mStateMachine != null)
        {
            // Initialization, owner assignment and state reset happen in this order for either
            // source.
            mStateMachine.InitStateMachine();
            mStateMachine.SetOwnerGameObject(gameObject);
            mStateMachine.ResetCurrentState();
        }
    }

    protected virtual void SetupAttachments()
    {
        // Runs only when both a locator and a prefab exist; the copy keeps the prefab's local
        // offset and scale and starts hidden.
        if(mAttachmentLocator != null && attachmentPrefab != null)
        {
            mAttachment = UnityEngine.Object.Instantiate(attachmentPrefab) as AttachmentTile;
            if(mAttachment != null)
            {
                mAttachment.transform.parent = mAttachmentLocator;
                mAttachment.transform.localPosition = attachmentPrefab.transform.localPosition;
                mAttachment.transform.localRotation = Quaternion.identity;
                mAttachment.transform.localScale = attachmentPrefab.transform.localScale;
                mAttachment.Show(false);
            }
        }
    }

    protected virtual bool SetupAnimSequencer()
    {
        mAnimSequencer = GetComponent<GameAnimSequencer>();
        return mAnimSequencer != null;
    }

    protected bool SendToStateMachine(LbEventID eventID, LbEventData data = null, bool IsHighPriority = false)
    {
        if(mStateMachine != null)
        {
            // High-priority events clear pending transitions so they are handled ahead of anything
            // queued.
            if(IsHighPriority)
                mStateMachine.ClearTransitionQueue();
            return mStateMachine.NotifyEvent(eventID, data);
        }
        // Returns false when there is no state machine, which lets ChangeHealth fall back to
        // OnDamaged.
        return false;
        
    }

    /// <summary>
    /// ResetProperties and OnDespawned both clear this link.
    /// </summary>
    [NonSerialized]
    public Actor mLinkedActor;
    protected GameObject mModelPrefab;
    protected Transform mAttachmentLocator;
    protected AttachmentTile mAttachment;
    protected Animator mAnimator;
    protected UISprite mSprite;
    protected LbStateMachine mStateMachine;
    [NonSerialized]
    public GameAnimSequencer mAnimSequencer;
    protected Renderer mRenderer;

    /// <summary>
    /// Holds the action points and readiness that the turn methods above delegate to.
    /// </summary>
    protected ActionTracker mTurnTracker = new ActionTracker();

    public static int msMaxPathCount = 200;
}

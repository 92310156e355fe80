/*
 * Represents one board piece: it holds a category type, a match classification, a grid position
 * and the motion, match and award state used by the board logic. In Awake it picks up or creates
 * an optional state machine, and NotifyEvent forwards events to it. SetMatchAward records which
 * award a match earned and raises any combo upgrade the tile has earned. Movement is goal based:
 * MoveToWorldPosition or FallToWorldPosition sets a goal, and each call to UpdateMovementGoal
 * steps the tile toward it. OnSpawned reactivates the tile, resets it and recomputes its
 * screen-relative sizes; OnDespawned removes its VFX and deactivates it.
 */
using System;
using UnityEngine;


///////////////////////////////////////////////////////////////////////////////
// PUBLIC CLASS DEFINITIONS
///////////////////////////////////////////////////////////////////////////////


public class Tile : PathNode, ILbEventListener
{

	///////////////////////////////////////////////////////////////////////////
	// ILbEventListener PUBLIC INTERFACE:


	public virtual bool NotifyEvent(LbEventID eventID, LbEventData data = null)
	{
		// The flag starts false, so the state machine is always asked, and its answer says whether
		// the event was handled.
		bool result = false;

		if (!result)
		{
			result |= NotifyEventStateMachine(eventID, data);
		}

		return result;
	}

	public bool NotifyEventImmediate(LbEventID eventID, LbEventData data = null)
	{
		// Uses the state machine's immediate internal path instead of NotifyEvent; with no state
		// machine the event is dropped and false is returned.
		if (mStateMachine != null)
			return mStateMachine.SendInternalEventImmediate(eventID, data);

		return false;
	}


	///////////////////////////////////////////////////////////////////////////
	// PUBLIC TYPES & CONSTANTS

	public enum MatchType
	{
		/// <summary>
		/// Order matters: Matches_A through Matches_J form the contiguous range
		/// IsTypeSimpleMatchable tests, and UNCLASSIFIED passed to SetMatchAward means "use the
		/// tile's own match type".
		/// </summary>
		UNCLASSIFIED = 0,
		Matches_NONE,
		Matches_A,
		Matches_B,
		Matches_C,
		Matches_D,
		Matches_E,
		Matches_F,
		Matches_G,
		Matches_H,
		Matches_I,
		Matches_J,
		/// <summary>
		/// Matches accepts another tile of this type as a wildcard, but a tile of this type only
		/// matches another tile of the same type.
		/// </summary>
		Matches_ALL,
		/// <summary>
		/// These two values, and no others, count as indirectly matchable.
		/// </summary>
		Matches_Adjacent,
		Matches_AboveOrBelow,
		/// <summary>
		/// For this value, Matches hands the decision to the enemy actor assigned to the contact
		/// tile.
		/// </summary>
		Matches_EnemyInContact,
		Matches_EnemyAttackOnly,
		COUNT
	};

	/// <summary>
	/// SetMatchAward compares with "&gt; Unspecified", so only Horizontal through StraightDown
	/// count as real directions; NULL and Unspecified mean no motion.
	/// </summary>
	public enum MotionType
	{
		NULL,
		Unspecified,
		Horizontal,
		Vertical,
		StraightUp,
		StraightDown,
	}

	/// <summary>
	/// Categories are contiguous ranges bounded by the static first/last values below, so new
	/// values must go inside the right range. BasicRainbow and BasicLineRainbow come after
	/// PwrUpTreasureTileEpic and fall outside every one of these ranges.
	/// </summary>
	public enum Type
	{
		UNTYPED = 0,
		GridPlayable,
		GridWalkable,
		GridWalkableSelected,
		GridWalkableSpawner,
		GridEdgeSolid,
		GridEdgeEmpty,
		Basic,
		BasicHealth,
		ComboBomb,
		ComboLineBomb,
		ComboCrossBomb,
		ComboRainbowBomb,
		PropExit,
		PropDoorToPrimaryZone,
		PropDoorToSubZone1,
		PropDoorToSubZone2,
		PropLockExit,
		PropLockSubZone1,
		PropLockSubZone2,
		PropGate,
		PropLockGate_A,
		PropLockGate_B,
		PropLockGate_C,
		PropLockGate_D,
		PropScrollLeftRight,
		PropScrollUpDown,
		PropChains,
		PropToolTarget,
		PropToolHighlight,
		PropMine,
		PropBarrier_1,
		PropBarrier_2,
		PropBarrier_3,
		PropSlate_1,
		PropSlate_2,
		PropSlate_3,
		PropLandingZone,
		PropSpawnLocation,
		CollectedKey,
		CollectedProjectile,
		PwrUpDigit,
		PwrUpFeatureLetter,
		PwrUpRalraFen,
		PwrUpExtraTime,
		PwrUpExtraMoves,
		PwrUpExtraPointsSmall,
		PwrUpExtraPoints,
		PwrUpExtraPointsLarge,
		PwrUpExtraPointsEpic,
		PwrUpTreasureTile,
		PwrUpTreasureTileEpic,
		BasicRainbow,
		BasicLineRainbow,
		INVALID
	};

	/// <summary>
	/// EnableSprite(false) shrinks the transform to this scale instead of deactivating the object.
	/// </summary>
	public static Vector3		svScaleDisabled			= new Vector3(0.01f, 0.01f, 0.01f);

	/// <summary>
	/// Bounds of the category ranges; the IsType* predicates test membership with LbUtil.INRANGE on
	/// the enum's integer values.
	/// </summary>
	public static Type			sGridTileTypeFirst		= Type.GridPlayable;
	public static Type			sGridTileTypeLast		= Type.GridEdgeEmpty;
	public static Type			sBasicTileTypeFirst		= Type.Basic;
	public static Type			sBasicTileTypeLast		= Type.BasicHealth;
	public static Type			sComboTileTypeFirst		= Type.ComboBomb;
	public static Type			sComboTileTypeLast		= Type.ComboRainbowBomb;
	public static Type			sPropTileTypeFirst		= Type.PropExit;
	public static Type			sPropTileTypeLast		= Type.PropSpawnLocation;
	public static Type			sCollectedTileTypeFirst	= Type.CollectedKey;
	public static Type			sCollectedTileTypeLast	= Type.CollectedProjectile;
	public static Type			sPowerupTileTypeFirst	= Type.PwrUpDigit;
	public static Type			sPowerupTileTypeLast	= Type.PwrUpTreasureTileEpic;
	/// <summary>
	/// The game range runs from Basic to PwrUpTreasureTileEpic, so it takes in the basic, combo,
	/// prop, collected and powerup values.
	/// </summary>
	public static Type			sGameTileTypeFirst		= sBasicTileTypeFirst;
	public static Type			sGameTileTypeLast		= sPowerupTileTypeLast;

	// PUBLIC DATA MEMBERS

	public UISprite				mSprite;
	public UILabel				mLabel;
	/// <summary>
	/// Awake instantiates this prefab as a child state machine; when it is null, an LbStateMachine
	/// on the same object is used instead.
	/// </summary>
	public LbStateMachine		brainPrefab;

	[NonSerialized]
	public TileSet.ID			mTileSetID;		// easy reverse lookup reference
	[NonSerialized]
	public Type					mTileType;		// type distinction
	[NonSerialized]
	public MatchType			mTileMatchType;	// matching algorithm specification

	/// <summary>
	/// Read by ToString and IsVisibleInUIPanel; set through the virtual SetGridPos.
	/// </summary>
	[NonSerialized]
	public GridPos				mGPos;
	/// <summary>
	/// ResetMovement reconfigures this with the board's fall acceleration; UpdateMovementGoal uses
	/// it to ease mVelocity toward mVelocityGoal.
	/// </summary>
	[NonSerialized]
	public LbInterp				mInterpVel		= new LbInterp(LbInterp.eType.kITLinear, 1.0f, 0.025f);
	/// <summary>
	/// Rebuilt on each UpdateMovementGoal step from the current velocity and the snap distance.
	/// </summary>
	[NonSerialized]
	public LbInterp				mInterpPos		= new LbInterp(LbInterp.eType.kITLinear, 1.0f, 0.025f);

	/// <summary>
	/// Refreshed by CalculateBounds from the sprite's corners and read by PointInBounds and
	/// Intersects.
	/// </summary>
	[NonSerialized]
	public Bounds				mBounds			= new Bounds();
	/// <summary>
	/// Set by OnChangedType according to the tile's category.
	/// </summary>
	[NonSerialized]
	public GameCollectionVFX.GroupFilter mVFXGroupFilter;
	/// <summary>
	/// None means unmatched. Only SetMatchAward raises it, and only ClearMatchAward lowers it.
	/// </summary>
	[NonSerialized]
	public Game.MatchAward		mMatchAwarded;
	/// <summary>
	/// Only ever raised through SetMatchAwardUpgrade, which keeps the higher value.
	/// </summary>
	[NonSerialized]
	public Game.MatchAward		mMatchAwardUpgrade;
	/// <summary>
	/// Captured only by the first SetMatchAward call after a clear.
	/// </summary>
	[NonSerialized]
	public MatchType			mMatchTypeOfAward;
	[NonSerialized]
	public MotionType			mMatchMotion;
	/// <summary>
	/// ClearMatchAward sets this to -1; WasMatchedThisFrame compares it with Time.frameCount.
	/// </summary>
	[NonSerialized]
	public int					mMatchedOnFrame;			// time stamp to help distinguish this 
															// natural match from others prior
	[NonSerialized]
	public int					mTileTypeChangeAmount;		// extra information required to properly morph a tile corrupt During
															// a swap of a transmuter tile
	[NonSerialized]
	public TileSet.ID			mRespawnTileID;
	/// <summary>
	/// Invalidated by ResetPlayProperties.
	/// </summary>
	[NonSerialized]
	public GridPos				mMatchEpicenter;
	[NonSerialized]
	public float				mMatchTimeDelay;

	public bool					isSelected
	{
		get { return mIsSelected;  }
		set { mIsSelected = value; }
	}

	public bool					wasSelectedWhenMatched
	{
		get { return mSelectedWhenMatched;	}
		set { mSelectedWhenMatched = value; }
	}

	public bool					isSwapped
	{
		get { return mIsSwapped;			}
		set { mIsSwapped = value;			}
	}
	
	public virtual bool			isMoving
	{
		get { return mIsMoving;				} 
		set { mIsMoving = value;			}
	}

	/// <summary>
	/// The getter needs both the allow flag and the moving flag, while the setter only changes the
	/// allow flag. ResetMovement clears that flag, so UpdateMovementGoal does nothing after a reset
	/// until the flag is set true again.
	/// </summary>
	public bool					canUpdateMovementGoal
	{
		get { return mAllowMoveUpdates && mIsMoving; } 
		set { mAllowMoveUpdates = value;	} 
	}

	public bool					isFalling
	{
		get { return mIsFalling;			}
		set { mIsFalling = value;			}
	}

	/// <summary>
	/// The base EvaluateParentGridTileAlignment always sets this to true; IsMatchEligible and
	/// IsMostlySettled reject tiles where it is false.
	/// </summary>
	public virtual bool			alignedWithParent
	{
		get { return mIsAlignedWithParent;	} 
		set { mIsAlignedWithParent = value; } 
	}
	
	public virtual bool			nearParent
	{ 
		get { return mIsNearParent;			}
		set { mIsNearParent = value;		} 
	}

	/// <summary>
	/// The base tile has no actor and its setter discards the value, so the enemy-contact branches
	/// of Matches return false unless a subclass supplies an actor.
	/// </summary>
	public virtual Actor	assignedActor
	{
		get { return null;	}
		set { }
	}

	/// <summary>
	/// Only SetWorldPosition writes this; RestoreWorldPosition returns to it, and temporary moves
	/// leave it alone.
	/// </summary>
	[NonSerialized]
	public Vector3				mWorldPosHome;
	/// <summary>
	/// Both move methods force z to 0.
	/// </summary>
	[NonSerialized]
	public Vector3				mWorldPosGoal;
	/// <summary>
	/// ResetVelocity never leaves this at or below zero; it falls back to 0.05.
	/// </summary>
	[NonSerialized]
	public float				mVelocity;
	/// <summary>
	/// UpdateMovementGoal skips its work while this is zero or negative.
	/// </summary>
	[NonSerialized]
	public float				mVelocityGoal;
	/// <summary>
	/// Taken from the board's TileMoveMinDelta in ResetMovement and passed to mInterpPos on each
	/// step.
	/// </summary>
	protected float				mDistSnapTo;


	/// <summary>
	/// Sprite size as a fraction of the screen, computed in OnInitialize.
	/// </summary>
	[NonSerialized]
	public float				mHeightScreenRel;
	[NonSerialized]
	public float				mWidthScreenRel;
	/// <summary>
	/// OnInitialize sets this to 0.3 of mHeightScreenRel.
	/// </summary>
	[NonSerialized]
	public float				mAlignDistScreenRel;

	[NonSerialized]
	public GameAnimSequencer mAnimSequencer;

	// PROTECTED DATA MEMBERS

	protected LbStateMachine	mStateMachine;
	protected bool				mIsSelected;
	protected bool				mIsSwapped;
	protected bool				mIsMoving;
	protected bool				mIsFalling;
	protected bool				mSelectedWhenMatched;
	protected bool				mUsingParamMoveToPos;
	protected bool				mIsAlignedWithParent;
	protected bool				mIsNearParent;
	protected bool				mAllowMoveUpdates;
	/// <summary>
	/// Four-slot buffer filled by CalculateWidgetCorners; CalculateBounds uses slots 0 and 2 as the
	/// opposite corners.
	/// </summary>
	protected Vector3[]			mSpriteCorners	= new Vector3[4];

	/// <summary>
	/// A single static scratch vector shared by all tiles; UpdateMovementGoal writes it and reads
	/// it back straight away.
	/// </summary>
	protected static Vector3	msvResult		= default(Vector3);

	// PUBLIC FUNCTIONALITY:

	public void EnableTile(bool bEnable)
	{
		// Deactivates the whole GameObject, and with it the child state machine, rather than only
		// hiding the sprite.
		gameObject.SetActive(bEnable);
	}

	public void EnableStateMachine(bool bEnable)
	{
		if (mStateMachine != null)
			mStateMachine.enabled = bEnable;
	}

	public virtual Tile DespawnTile()
	{
		// The base tile has nothing to despawn; RespawnAsTileID returns whatever this gives.
		return null;
	}

	public virtual Tile RespawnTile()
	{
		return null;
	}

	public virtual Tile RespawnAsTileID(TileSet.ID respawnID)
	{
		// An INVALID ID is rejected without touching the stored respawn ID. Otherwise the ID is
		// stored before despawning, so later code can read it through RespawnTileIDIsValid.
		if (respawnID == TileSet.ID.INVALID)
			return null;
		mRespawnTileID = respawnID;
		return DespawnTile();
	}


	public virtual void ResetTile()
	{
		// Animations are stopped before the sequencer is reset, and identity is cleared before the
		// other resets. After this, every type and category query reports false until a new type
		// is set. ResetMovement needs GameControl.Board() to be available.
		StopAnimation();

		if (mAnimSequencer != null)
			mAnimSequencer.Reset();

		mTileSetID		= TileSet.ID.INVALID;
		mTileMatchType	= MatchType.UNCLASSIFIED;
		mTileType		= Type.UNTYPED;

		ResetMovement();
		ResetPlayProperties();
		ResetPhysicalProperties();
		ResetStateMachine();
	}

	public virtual void ResetPlayProperties()
	{
		// Clears the swap, award and motion state so a reused tile starts with no match history.
		isSwapped = false;
		ClearMatchAward();
		ClearMatchMotion();

		wasSelectedWhenMatched = false;

		// possibly reset swap properties, possibly reset match delay properties
		mMatchEpicenter.Invalidate();
		mMatchTimeDelay = 0.0f;
	}

	public virtual void ResetPhysicalProperties()
	{
		// Restores full scale, undoing any earlier EnableSprite(false).
		mXform.localScale	= Vector3.one;

		if (mSprite != null)
		{
			mSprite.color	= Color.white;
			mSprite.alpha	= 1.0f;
		}
	}

	public void ResetStateMachine()
	{
		if (mStateMachine != null)
		{
			// Initializes the machine lazily, then queues the reset rather than applying it, so
			// the reset takes effect when the machine next processes.
			if (!mStateMachine.mIsInitialized)
			    mStateMachine.InitStateMachine();

			mStateMachine.QueueCurrentStateReset();
		}
	}

	public void ResetRespawnTileID()
	{
		mRespawnTileID = TileSet.ID.INVALID;
	}

	public bool RespawnTileIDIsValid()
	{
		return (mRespawnTileID != TileSet.ID.INVALID);
	}

	public virtual Tile GetParentTile()
	{
		return null;
	}

	public virtual void AlignWithParentGridTile()
	{
	}

	public virtual void EvaluateParentGridTileAlignment()
	{
		// A base tile has no parent grid tile, so it counts as near and aligned.
		mIsNearParent		= true;
		mIsAlignedWithParent = true;
	}

	public virtual Tile GetLinkedMatchableTile()
	{
		return null;
	}

	public virtual bool IsHoldingProp()
	{
		return false;
	}

	public virtual bool IsHoldingPowerup()
	{
		return false;
	}

	public virtual bool IsHoldingVirtualPowerup()
	{
		return false;
	}

	public virtual void SetVirtualPowerup(string text)
	{
	}

	public virtual Type GetVirtualPowerup()
	{
		return Type.UNTYPED;
	}

	public virtual float GetLifetime()
	{
		// -1 stands for "no lifetime" in both lifetime getters.
		return -1.0f;
	}

	public virtual float GetLifetimeRemaining()
	{
		return -1.0f;
	}

	public virtual MatchType GetMatchType()
	{
		return mTileMatchType;
	}

	public void SetMatchType(MatchType matchType)
	{
		mTileMatchType = matchType;
	}

	public virtual bool IsMatchEligible()
	{
		// Example: a tile matched two frames ago is no longer eligible, but one matched this frame
		// still is, so further matches in the same frame can raise its award.
		if (!IsInPlay())
			return false;

		if (IsMatched() && !WasMatchedThisFrame())
			return false;

		if (!alignedWithParent)
			return false;

		return true;
	}

	public bool IsMatched()
	{
		return (mMatchAwarded != Game.MatchAward.None);
	}
	
	public bool WasMatchedThisFrame()
	{
		// Requires both an award and a timestamp equal to the current frame; ClearMatchAward's -1
		// never equals a frame count.
		return (mMatchAwarded != Game.MatchAward.None &&
				mMatchedOnFrame == Time.frameCount);
	}


	/// <summary>
	/// Only this tile must be directly matchable, not the other. Two enemy-contact tiles never
	/// match each other. When exactly one side is an enemy-contact tile, its enemy actor judges the
	/// other side's match type. Otherwise the types must be equal or the other side must be
	/// Matches_ALL. For example, A against ALL gives true, while ALL against A gives false.
	/// </summary>
	public virtual bool Matches(Tile other)
	{
		if (other != null && IsDirectlyMatchable())
		{
			if (IsEnemyContactMatchable())
			{
				if (other.IsEnemyContactMatchable())
					return (false);

				Actor actor = assignedActor;
				if (actor != null && actor.type == Actor.Type.Enemy)
				{
					return (actor.Matches(other.mTileMatchType));
				}
				return (false);
			}
			else if (other.IsEnemyContactMatchable())
			{
				Actor actor = other.assignedActor;
				if (actor != null && actor.type == Actor.Type.Enemy)
				{
					return (actor.Matches(mTileMatchType));
				}
				return (false);
			}
			if (mTileMatchType == other.mTileMatchType ||
				other.mTileMatchType == MatchType.Matches_ALL)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Example: a first call with Award_3StraightLine and Horizontal motion records Horizontal. A
	/// later call with Vertical motion and an award in the same range raises the upgrade to
	/// Award_Cross.
	/// </summary>
	public virtual void SetMatchAward(Game.MatchAward award, MatchType matchTypeOfAward = MatchType.UNCLASSIFIED, MotionType motion = MotionType.Unspecified, float tileTypeChangeAmount = -1.0f)
	{
		// do not allow award status to change once it 
		// has initially been awarded w/ a successful match
		if (mMatchAwarded == Game.MatchAward.None)
		{
			// The first award fixes the match type and motion; later calls in the same match
			// cannot change them.
			if (matchTypeOfAward == MatchType.UNCLASSIFIED)
			{
				mMatchTypeOfAward	= mTileMatchType;
			}
			else
			{
				mMatchTypeOfAward = matchTypeOfAward;
			}
			// in some cases this motion will be used to request proper upgrades for tile being matched
			SetMatchMotion(motion);
			// Copies the swap flag, not the selection flag.
			wasSelectedWhenMatched = isSwapped;
		}

		// possibly upgrade the award status that has been earned
		if (award > mMatchAwarded)
		{
			// The frame stamp is refreshed only when the award rises, so an equal or lower award
			// keeps the older frame.
			mMatchAwarded	= award;
			mMatchedOnFrame = Time.frameCount;
		}
		// only increase the amount of type change the tile will cause
		if (Mathf.Abs(tileTypeChangeAmount) > Mathf.Abs( (float)mTileTypeChangeAmount))
		{
			// Only the magnitude is compared. The default of -1 turns a cleared 0 into -1, and
			// Convert.ToInt32 rounds, so -2.5 is stored as -2.
			mTileTypeChangeAmount = Convert.ToInt32(tileTypeChangeAmount);
		}
		// obtain upgrades to a matched tile's award type as required 
		// by this tiles award status and what has been matched so far
		if (award == Game.MatchAward.Award_4)
		{
			// Upgrades only ratchet up, so a later lower upgrade never replaces a higher one.
			SetMatchAwardUpgrade(Game.MatchAward.Award_Line);
		}
		if (LbUtil.INRANGE((int)award, (int)Game.MatchAward.Award_5, (int)Game.MatchAward.Award_Rainbow))
		{
			SetMatchAwardUpgrade(Game.MatchAward.Award_Rainbow);
		}
		// Both the incoming award and the stored award must be in the straight-line-to-rainbow
		// range, both motions must be real directions, and they must differ. On the first call
		// mMatchMotion was just set to motion, so a Cross needs at least a second call.
		if (LbUtil.INRANGE((int)award, (int)Game.MatchAward.Award_3StraightLine, (int)Game.MatchAward.Award_Rainbow)
			&& LbUtil.INRANGE((int)mMatchAwarded, (int)Game.MatchAward.Award_3StraightLine, (int)Game.MatchAward.Award_Rainbow) 
			&& motion > MotionType.Unspecified && mMatchMotion > MotionType.Unspecified 
			&& motion != mMatchMotion)
		{
			SetMatchAwardUpgrade(Game.MatchAward.Award_Cross);
		}
	}

	public void SetMatchAwardUpgrade(Game.MatchAward awardUpgrade)
	{
		if (awardUpgrade > mMatchAwardUpgrade)
			mMatchAwardUpgrade = awardUpgrade;
	}

	public bool HasMatchAwardUpgrade()
	{
		return (mMatchAwardUpgrade > Game.MatchAward.None);
	}

	public void SwapMatchAwardUpgradesWithTile(Tile otherTile)
	{
		if (otherTile != null)
		{
			// Exchanges only the upgrades; each tile keeps its own award and timestamp.
			Game.MatchAward temp		= otherTile.mMatchAwardUpgrade;
			otherTile.mMatchAwardUpgrade= mMatchAwardUpgrade;
			mMatchAwardUpgrade			= temp;
		}
	}

	public void ClearMatchAward()
	{
		mMatchAwarded		= Game.MatchAward.None;
		mMatchAwardUpgrade	= Game.MatchAward.None;
		mMatchedOnFrame		= -1;
		// Resets the type change amount to 0; the first SetMatchAward call that uses the default
		// then stores -1.
		mTileTypeChangeAmount		= 0;
	}

	public void SetMatchMotion(MotionType motion)
	{
		mMatchMotion = motion;
	}

	public void ClearMatchMotion()
	{
		mMatchMotion = MotionType.Unspecified;
	}

	public int GetMinimumTileCountForMatchAward()
	{
		// Line and cross bombs need no other tiles to earn an award, rainbow bombs need one, and
		// every other type needs three.
		if (mTileType == Type.ComboLineBomb || mTileType == Type.ComboCrossBomb)
			return 0;
		if (mTileType == Type.ComboRainbowBomb)
			return 1;
		return 3;
	}

	public virtual bool IsInPlay()
	{
		return (true);
	}
	
	public virtual bool IsDraggable()
	{
		return false;
	}

	public virtual bool CanFall()
	{
		return (false);
	}

	public virtual bool IsDestructible()
	{
		return (false);
	}

	public virtual bool IsColumnBlocker()
	{
		return (false);
	}

	public virtual bool IsChained(bool ignoreMatchedChains = false)
	{
		return (false);
	}

	public virtual bool IsLocked()
	{
		return (false);
	}

	public virtual bool IsBuried()
	{
		return (false);
	}

	public virtual bool IsReshuffleable()
	{
		// Decided purely by the tile's type category.
		return IsTypeReshuffleable( mTileType );
	}

	public virtual bool IsShufflingOut()
	{
		// A shuffle-out is stored as a match award, so IsMatched is also true for a tile that is
		// shuffling out.
		return (mMatchAwarded == Game.MatchAward.Award_SysShuffleOut);
	}

	public virtual bool IsDestroyed()
	{
		return false;
	}

	public bool IsExploding()
	{
		// Asks the VFX collection which effect the current award plays and whether that effect is
		// explosive.
		if (IsMatched())
		{
			GameCollectionVFX.TileEffect effectForMatch = GameControl.GameVFX().GetTileEffectForMatch(mMatchAwarded);
			return GameControl.GameVFX().IsEffectExplosive(effectForMatch);
		}
		return false;
	}

	public bool IsVisibleInUIPanel()
	{
		// Needs the LevelData singleton to be present.
		LevelData levelData = LevelData.Instance;
		return levelData.IsGPosVisible(mGPos);
	}

	public bool IsSimpleMatchable()
	{	
		return IsTypeSimpleMatchable(mTileMatchType);
	}

	public virtual bool IsDirectlyMatchable()
	{
		// Line, cross and rainbow bombs, but not plain ComboBomb, count as directly matchable
		// while swapped, whatever their match type.
		if (IsTypeMatchableOnlyWhenSwapped(mTileType) && isSwapped )
			return true;
		return IsTypeDirectlyMatchable(mTileMatchType);
	}

	public virtual bool IsIndirectlyMatchable()
	{
		return IsTypeIndirectlyMatchable(mTileMatchType);
	}

	public bool IsEnemyContactMatchable()
	{
		return (mTileMatchType == MatchType.Matches_EnemyInContact);
	}

	public bool IsEnemyAttackOnly()
	{
		return (mTileMatchType == MatchType.Matches_EnemyAttackOnly);
	}

	public bool IsGridTile()
	{
		return IsTypeGrid(mTileType);
	}

	public bool IsGameTile()
	{
		return IsTypeGame(mTileType);
	}

	public bool IsBasicGameTile()
	{
		return IsTypeBasic(mTileType);
	}

	public bool IsComboGameTile()
	{
		return IsTypeCombo(mTileType);
	}

	public bool IsSpecialGameTile()
	{
		return IsTypeSpecial(mTileType);
	}

	public bool IsCollectibleGameTile()
	{
		return IsTypeCollectible(mTileType);
	}

	public bool IsCollectibleProjectileTile()
	{
		return IsTypeCollectibleProjectile(mTileType);
	}

	public bool IsDropTile()
	{
		return IsTypeDrop(mTileType);
	}

	public bool IsDropTileHazard()
	{
		return IsTypeDropHazard(mTileType);
	}

	public bool IsPropTile()
	{
		return (IsTypeProp(mTileType) );
	}

	public bool IsSlatePropTile()
	{
		return (IsTypeSlate(mTileType) );
	}

	public bool IsGatePropTile()
	{
		return (IsTypeGate(mTileType) );
	}

	public bool IsLockPropTile()
	{
		return (IsTypeLock(mTileType) );
	}

	public bool IsKeyPropTile()
	{
		return (IsTypeKey(mTileType) );
	}

	public bool IsBarrierPropTile()
	{
		return (IsTypeBarrier(mTileType) );
	}

	public bool IsZoneExitTile()
	{
		return (IsTypeZoneExit(mTileType) );
	}

	public bool IsZoneTransitionTile()
	{
		return (IsTypeZoneTransition(mTileType) );
	}

	public bool IsZoneTransitionScroll()
	{
		return (IsTypeZoneScroll(mTileType) );
	}

	public bool IsPowerupTile()
	{
		return (IsTypePowerup(mTileType) );
	}

	public bool IsPowerupTileTreasure(bool onlyWantEpic = false)
	{
		if (onlyWantEpic)
			return (IsTypePowerupTreasureEpic(mTileType) );
		else 
			return (IsTypePowerupTreasure(mTileType) );
	}

	public bool IsUnderlayTile()
	{
		// Slates and landing zones are underlays. The hazard check below always returns false in
		// the base.
		if (IsPropTile())
		{
			if (LbUtil.INRANGE((int)mTileType, (int)Type.PropSlate_1, (int)Type.PropSlate_3)
				|| mTileType == Type.PropLandingZone)
				return (true);
		}
		if (IsDropTileHazard())
			return (true);
		return (false);
	}

	public bool IsOverlayTile()
	{
		// Chains and every kind of lock draw over the tile.
		if ((mTileType == Type.PropChains) 
		    ||(IsLockPropTile()))
			return (true);
		return (false);
	}

	public bool IsOverlayToolTile()
	{
		if (IsPropTile())
		{
			return (LbUtil.INRANGE((int)mTileType, (int)Type.PropToolTarget, (int)Type.PropToolHighlight));
		}
		return (false);
	}

	public bool IsProjectile()
	{
		// Decided by the runtime class, not by mTileType.
		return (this is ProjectileTile);
	}



	static public bool IsTypeGrid(Type type)
	{
		// The static predicates test only the Type value, so callers can classify a type before
		// any tile of that type exists.
		return (LbUtil.INRANGE((int)type, (int)sGridTileTypeFirst, (int)sGridTileTypeLast) );
	}
	
	static public bool IsTypeGame(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)sGameTileTypeFirst, (int)sGameTileTypeLast) );
	}
	
	static public bool IsTypeBasic(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)sBasicTileTypeFirst, (int)sBasicTileTypeLast) );
	}

	static public bool IsTypeCombo(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)sComboTileTypeFirst, (int)sComboTileTypeLast) );
	}
	
	static public bool IsTypeSpecial(Type type)
	{
		// The special, drop, drop hazard and key predicates always return false, so the instance
		// checks built on them, and OnChangedType's drop branch, never succeed.
		return (false);
	}

	static public bool IsTypeDrop(Type type)
	{
		return (false);
	}

	static public bool IsTypeProp(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)sPropTileTypeFirst, (int)sPropTileTypeLast) );
	}

	static public bool IsTypeSlate(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)Type.PropSlate_1, (int)Type.PropSlate_3));
	}

	static public bool IsTypeDropHazard(Type type)
	{
		return (false);
	}

	static public bool IsTypeBarrier(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)Type.PropBarrier_1, (int)Type.PropBarrier_3));
	}

	static public bool IsTypeGate(Type type)
	{
		// A single-value range, so only PropGate qualifies.
		return (LbUtil.INRANGE((int)type, (int)Type.PropGate, (int)Type.PropGate));
	}

	static public bool IsTypeLock(Type type)
	{
		// Exit and subzone locks are checked one by one, and gate locks A to D as a range.
		if (type == Type.PropLockExit
			|| type == Type.PropLockSubZone1 || type == Type.PropLockSubZone2)
			return (true);
		if (LbUtil.INRANGE((int)type, (int)Type.PropLockGate_A, (int)Type.PropLockGate_D))
			return (true);
		return (false);
	}

	static public bool IsTypeKey(Type type)
	{
		return (false);
	}

	static public bool IsTypeMatchableOnlyWhenSwapped(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)Type.ComboLineBomb, (int)Type.ComboRainbowBomb));
	}
	static public bool IsTypeCollectible(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)sCollectedTileTypeFirst, (int)sCollectedTileTypeLast));
	}

	static public bool IsTypePowerup(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)sPowerupTileTypeFirst, (int)sPowerupTileTypeLast));
	}

	static public bool IsTypePowerupTreasure(Type type)
	{
		return (type == Type.PwrUpTreasureTile || IsTypePowerupTreasureEpic(type));
	}

	static public bool IsTypePowerupTreasureEpic(Type type)
	{
		return (type == Type.PwrUpTreasureTileEpic);
	}

	static public bool IsTypeCollectibleProjectile(Type type)
	{
		return (type == Type.CollectedProjectile);
	}

	static public bool IsTypeZoneExit(Type type)
	{
		return (type == Type.PropExit);
	}

	static public bool IsTypeZoneTransition(Type type)
	{
		return (LbUtil.INRANGE((int)type, (int)Type.PropDoorToPrimaryZone, (int)Type.PropDoorToSubZone2));
	}

	static public bool IsTypeZoneScroll(Type type)
	{
		return (type == Type.PropScrollLeftRight || type == Type.PropScrollUpDown);
	}

	static public bool IsTypeReshuffleable(Type type)
	{
		// Collectibles and barriers are excluded; every other value, UNTYPED included, can be
		// reshuffled.
		if ( IsTypeDrop(type) ) return( false );
		if ( IsTypeCollectible(type) ) return( false );
		if ( IsTypeBarrier( type ) ) return( false );
		return(true);
	}
	
	static public bool IsTypeDirectlyMatchable(MatchType typeMatch)
	{
		// Enemy-contact and wildcard tiles count alongside the simple A to J types; indirect types
		// do not.
		return (typeMatch == MatchType.Matches_EnemyInContact || typeMatch == MatchType.Matches_ALL || IsTypeSimpleMatchable(typeMatch) );
	}

	static public bool IsTypeSimpleMatchable(MatchType typeMatch)
	{
		return (LbUtil.INRANGE((int)typeMatch, (int)MatchType.Matches_A, (int)MatchType.Matches_J) );
	}

	static public bool IsTypeIndirectlyMatchable(MatchType typeMatch)
	{
		return (typeMatch == MatchType.Matches_Adjacent || typeMatch == MatchType.Matches_AboveOrBelow);
	}

	public float PlayAnimation(string animName, AnimationBlendMode mode = AnimationBlendMode.Blend)
	{
		// Uses the legacy Animation component. Returns the clip length so callers can wait for it,
		// or 0 when there is no component or no clip of that name.
		if (animation != null)
		{
			AnimationState state = animation[animName];
			if (state != null)
			{
				state.blendMode = mode;
				animation.Play(animName);
				return state.length;
			}
		}

		return 0.0f;
	}

	public bool IsAnimationPlaying(string animName = null)
	{
		if (animation != null)
		{
			// A null or empty name asks whether any clip is playing.
			if (String.IsNullOrEmpty(animName))
				return animation.isPlaying;
			else
				return animation.IsPlaying(animName);
		}

		return false;
	}

	public void StopAnimation(string animName = null)
	{
		if (animation != null)
		{
			// A null or empty name stops every clip.
			if (String.IsNullOrEmpty(animName))
				animation.Stop();
			else
				animation.Stop(animName);
		}
	}

	public virtual void PlayBehaviorAnimation()
	{
		if (mAnimSequencer != null)
			mAnimSequencer.TriggerIdle();
	}

	public void SetTileName(string newName)
	{
		// The name must be set before InitGraphNodeParams, which reads it.
		name = newName;

		// Tile name is used as key in LbGraphNode, perform custom
		// action to reinit the hash key
		InitGraphNodeParams();
	}

	public void SetSpriteImage(UIAtlas atlasInUse, string atlasImageName, Game.SpriteDepth depth, bool bChangeName = true )
	{
		if (mSprite != null)
		{
			// The atlas is reassigned only when it differs.
			if ( mSprite.atlas != atlasInUse )
			{
				mSprite.atlas = atlasInUse;
			}
			
			mSprite.spriteName	= atlasImageName;
			mSprite.depth		= (int)depth;
			// MakePixelPerfect resizes the sprite, which changes the widths and heights read
			// later; bounds are not recomputed here.
			mSprite.MakePixelPerfect();
		}
	}

	public UISprite	GetSprite()
	{
		// Looks on this object first, then in its children, and caches the result.
		if (mSprite == null)
		{
			mSprite = GetComponent<UISprite>();

			if (mSprite == null)
			{
				// double prefab case needs this line
				mSprite = GetComponentInChildren<UISprite>();
			}
		}

		return (mSprite);
	}

	public void EnableSprite(bool bEnable = true)
	{
		// Shrinking the transform also shrinks child objects such as the label, while the state
		// machine keeps running.
		if (mXform != null)
		{
			if ( bEnable )
			{
				mXform.localScale	= Vector3.one;
			}
			else
			{
				mXform.localScale	= svScaleDisabled;
			}
		}
	}

	public void EnableUILabel(bool isEnabled = true)
	{
		if (mLabel == null)
			return;

		mLabel.enabled = isEnabled;
	}

	public void NormalizeUILabelProperties()
	{
		if (mLabel == null || mSprite == null)
			return;

		// Gives the label the sprite's size and draws it one depth above the sprite.
		mLabel.width = mSprite.width;
		mLabel.height = mSprite.height;
		mLabel.depth = mSprite.depth +1;
	}

	public void SetUILabelText(string text)
	{
		if (mLabel == null)
			return;

		mLabel.text = text;
	}

	public virtual bool IsCompletelySettled()
	{
		// Completely settled is stricter than mostly settled: the tile must not be moving, falling
		// or matched.
		if (isMoving || isFalling || IsMatched())
		{
			return false;
		}

		return true;
	}
	// checks if the tile is not aligned with the board, or if the tile is matched
	public virtual bool IsMostlySettled()
	{
		// Moving or falling tiles still pass here if they are aligned.
		if ((!alignedWithParent) || (IsMatched()))
		{
			return false;
		}
		
		return true;
	}
	
	// return the width in ngui pixels of the tile
	public float GetTileWidth()
	{
		if (mSprite != null)
		{
			return (mSprite.width);
		}		
		return (0.0f);
	}

	// return the height int ngui pixels of the tile
	public float GetTileHeight()
	{
		if (mSprite != null)
		{
			return (mSprite.height);
		}
		return (0.0f);
	}

	// calculate the tile width relative to our current screen width
	public float CalculateWidthScreenRel()
	{
		// Example: a 100-pixel sprite on a 1000-pixel-wide screen gives 0.1.
		float result = GetTileWidth() / (float)Screen.width;
	
		return (result);

	}
	// calculate the tile height relative to our current screen height, values altered by a scaling of ngui to our screen aspect ratio 
	public float CalculateHeightScreenRel()
	{
		// The height fraction is also divided by the game's screen ratio, so it is not the same
		// measure as the width fraction.
		float result = (GetTileHeight()) / (float)Screen.height;
		result /= GameControl.Instance.mScreenRatio;
		return (result);
	}

	public void GetUIPanelRelativeLocalPosition(out Vector3 result)
	{
		// Stays zero when there is no active zone or panel widget. Otherwise the tile's local x
		// and y are added to the panel's scroll-adjusted position, and z comes from the panel
		// alone.
		result =  Vector3.zero;
		// might return null
		BoardZone zone = GameControl.ActiveZone();
		if ( zone == null)
			return;
		BoardPanelWidget panelWidget = zone.GetUIPanelWidget();
		if (panelWidget)
		{
			result = panelWidget.GetScrollAdjustedLocalPosition();
			result.x += transform.localPosition.x;
			result.y += transform.localPosition.y;
		}
	}


	public override string ToString()
	{
		// Prints column then row.
		return String.Format("Tile@[{0}, {1}]", mGPos.mCol, mGPos.mRow);
	}

	public virtual void SetGridPos(GridPos gpos)
	{
		mGPos = gpos;
	}

	public void CalculateBounds()
	{
		// With no sprite, the old bounds stay in place.
		if (mSprite != null)
		{
			GameCollection.CalculateWidgetCorners(mSprite, ref mSpriteCorners);

			mBounds.SetMinMax(mSpriteCorners[0], mSpriteCorners[2]);
		}
	}

	public bool PointInBounds(Vector3 point)
	{
		// Only x and y are tested; z is ignored.
		if (LbUtil.INRANGE(point.x, mBounds.min.x, mBounds.max.x))
			if (LbUtil.INRANGE(point.y, mBounds.min.y, mBounds.max.y))
				return true;
		return false;
	}

	public bool Intersects(Bounds bounds, float sizeScaleFactor = 1.0f)
	{
		// Both centers lose their z, and only the other box's size is scaled. For example, a
		// factor of 0.5 halves their extents while this tile's stay full size.
		Vector3 myCenter = new Vector3(mBounds.center.x, mBounds.center.y);
		Bounds myBounds = new Bounds(myCenter, mBounds.size);

		Vector3 theirCenter = new Vector3(bounds.center.x, bounds.center.y);
		Bounds theirBounds = new Bounds(theirCenter, sizeScaleFactor * bounds.size);

		return myBounds.Intersects(theirBounds);
	}

	public void ResetVelocity(float velocity = 0.0f)
	{
		// Example: 0 or -1 gives 0.05, while 0.2 stays 0.2.
		mVelocity		= ((velocity > 0.0f) ? velocity : 0.05f);
	}

	public void ResetMovement()
	{
		// Turning the allow flag off here is why canUpdateMovementGoal stays false until it is set
		// again.
		mAllowMoveUpdates = false;

		mIsMoving		= false;
		mIsFalling		= false;
		mDistSnapTo		= GameControl.Board().TileMoveMinDelta;
		ResetVelocity();
		mInterpVel.Set(LbInterp.eType.kITLinear, GameControl.Board().TileAccelFall, 0.1f);
	}

	public virtual void LocalPositionAdjustDepth()
	{

	}

	public void SetWorldPositionTemporary(Vector3 worldPos)
	{
		// Moves the tile and refreshes depth, bounds and alignment, but keeps the home position.
		SetPosition(worldPos.x, worldPos.y, 0.0f);
		this.LocalPositionAdjustDepth();
		this.CalculateBounds();
		this.EvaluateParentGridTileAlignment();
	}

	public void SetWorldPosition( Vector3 worldPos )
	{
		SetPosition(worldPos.x, worldPos.y, 0.0f);
		LocalPositionAdjustDepth();
		// Home is read back from the transform after the depth adjustment, so it includes any
		// depth change.
		mWorldPosHome	= mXform.position;
		CalculateBounds();
		EvaluateParentGridTileAlignment();
	}
	
	public void RestoreWorldPosition()
	{
		SetPosition(mWorldPosHome);
		LocalPositionAdjustDepth();
		CalculateBounds();
		EvaluateParentGridTileAlignment();
		mIsMoving		= false;
	}
	
	public void MoveToWorldPosition(Vector3 worldPos)
	{
		// Only records the goal and marks the tile as moving. UpdateMovementGoal also needs the
		// allow flag and a positive velocity goal.
		mWorldPosGoal.Set(worldPos.x, worldPos.y, 0.0f);
	
		mIsMoving		= true;

		EvaluateParentGridTileAlignment();
	}
	
	public void FallToWorldPosition(Vector3 worldPos)
	{
		mWorldPosGoal.Set(worldPos.x, worldPos.y, 0.0f);
		mIsMoving		= true;
		mIsFalling		= true;
		EvaluateParentGridTileAlignment();
	}

	public void ClearWorldPositionGoal()
	{
		// Makes the current position the goal and sets the velocity back to its floor.
		mWorldPosGoal	= mXform.position;
		mIsMoving		= false;
		ResetVelocity();
	}

	// Performs simple animated linear movement toward the world position goal.
	// Returns whether the tile is still moving.
	//
	public bool UpdateMovementGoal()
	{
		if (canUpdateMovementGoal && mVelocityGoal > 0.0f)
		{
			// The step time is clamped to between about 1/60 and 1/15 of a second, so frame spikes
			// cannot make a tile jump far.
			float updateTime = Mathf.Clamp(Time.smoothDeltaTime, 0.0167f, 0.0667f);
			mInterpVel.AsFloat(mVelocity, mVelocityGoal, updateTime, out mVelocity);
			mInterpPos.Set(LbInterp.eType.kITLinear, mVelocity, mDistSnapTo);
			// AsVector returns whether the goal is still out of reach, using the snap distance as
			// its threshold.
			mIsMoving = mInterpPos.AsVector(mXform.position, mWorldPosGoal, updateTime, out msvResult);
			if (!mIsMoving)
			{
				ResetVelocity();
			}
			// Uses the temporary setter, so the home position stays fixed while bounds and
			// alignment follow each step.
			SetWorldPositionTemporary(msvResult);
		}
		return (mIsMoving);
	}
	
	
	// ---- base functionality

	public virtual void OnInitialize()
	{
		// Depends on the sprite's current size. Example: a height fraction of 0.1 gives an
		// alignment distance of 0.03.
		mWidthScreenRel = CalculateWidthScreenRel();
		mHeightScreenRel = CalculateHeightScreenRel();
		mAlignDistScreenRel = 0.3f * mHeightScreenRel;
	}
	
	public override void OnSpawned()
	{
		// The tile is activated before ResetTile so its components are live, and screen sizes are
		// computed only after the reset.
		base.OnSpawned();

		EnableTile(true);
		ResetTile();

		OnInitialize();
	}

	public virtual void OnDespawned()
	{
		// VFX are detached before deactivation, so no effects stay attached to the idle tile.
		GameControl.GameVFX().DetachAllVFX(this);
		EnableTile(false);
	}

	public virtual void OnChangedType()
	{
		// The first category that matches wins, and a tile in none of them stays UNCLASSIFIED.
		// Existing VFX are then replaced by the Spawned effect.
		mVFXGroupFilter = GameCollectionVFX.GroupFilter.UNCLASSIFIED;
		
		if (IsBasicGameTile())
		{
			mVFXGroupFilter = GameCollectionVFX.GroupFilter.BasicTiles;
		}
		else if (IsComboGameTile())
		{
			mVFXGroupFilter = GameCollectionVFX.GroupFilter.ComboTiles;
		}
		else if (IsDropTile())
		{
			mVFXGroupFilter = GameCollectionVFX.GroupFilter.DropTiles;
		}
		else if (IsPowerupTile())
		{
			mVFXGroupFilter = GameCollectionVFX.GroupFilter.PowerUpTiles;
		}
		else if (IsCollectibleGameTile())
		{
			mVFXGroupFilter = GameCollectionVFX.GroupFilter.CollectibleTiles;
		}

		GameControl.GameVFX().DetachAllVFX(this);
		GameControl.GameVFX().AttachVFX(this, GameCollectionVFX.TileEffect.Spawned);
	}

	public virtual void OnTileMatched(GameCollectionVFX.TileEffect effect = GameCollectionVFX.TileEffect.Matched)
	{
		// Collectibles also play the treasure sound.
		if ( IsCollectibleGameTile() )
			MonoSingleton<AppConfig>.Instance.AudioSystem.Play("TreasureCollected");
		GameControl.GameVFX().AttachVFX(this, effect);
	}

	public virtual void OnTileExploded(GameCollectionVFX.TileEffect effect = GameCollectionVFX.TileEffect.Explosion)
	{
		// Collectibles, barriers, underlays and overlays get the Matched effect on top of the
		// explosion.
		GameControl.GameVFX().AttachVFX(this, effect);
		if (IsCollectibleGameTile())
		{
			GameControl.GameVFX().AttachVFX(this, GameCollectionVFX.TileEffect.Matched);
			MonoSingleton<AppConfig>.Instance.AudioSystem.Play("TreasureCollected");
		}
		else if (IsBarrierPropTile() || IsUnderlayTile() || IsOverlayTile())
		{
			GameControl.GameVFX().AttachVFX(this, GameCollectionVFX.TileEffect.Matched);
		}
	}

	public virtual void OnTileShuffleOut(GameCollectionVFX.TileEffect effect = GameCollectionVFX.TileEffect.Despawned)
	{
		GameControl.GameVFX().AttachVFX(this, effect);
	}

	public virtual void OnTileCombined()
	{
		GameControl.GameVFX().AttachVFX(this, GameCollectionVFX.TileEffect.Combined);
		// Plain ComboBomb and all other types play no sound.
		switch (mTileType)
		{
			case Type.ComboCrossBomb:
				MonoSingleton<AppConfig>.Instance.AudioSystem.Play("ComboCreatedCross");
				break;
			case Type.ComboLineBomb:
				MonoSingleton<AppConfig>.Instance.AudioSystem.Play("ComboCreatedLine");
				break;
			case Type.ComboRainbowBomb:
				MonoSingleton<AppConfig>.Instance.AudioSystem.Play("ComboCreatedSuper");
				break;
			default:
				break;
		}
	}

	public virtual float OnTileBounce()
	{
		return PlayAnimation("TileBounce", AnimationBlendMode.Additive);
	}

	public virtual void OnTileNudge(Vector3 direction)
	{
		// Horizontal direction wins, so a diagonal nudge plays left or right. A zero vector plays
		// nothing and does not stop the current animation.
		if (direction.x < 0.0f)
		{
			StopAnimation();
			PlayAnimation("TileNudgeLeft", AnimationBlendMode.Additive);
		}
		else if (direction.x > 0.0f)
		{
			StopAnimation();
			PlayAnimation("TileNudgeRight", AnimationBlendMode.Additive);
		}
		else if (direction.y < 0.0f)
		{
			StopAnimation();
			PlayAnimation("TileNudgeDown", AnimationBlendMode.Additive);
		}
		else if (direction.y > 0.0f)
		{
			StopAnimation();
			PlayAnimation("TileNudgeUp", AnimationBlendMode.Additive);
		}
	}

	public virtual void OnTileRevealed()
	{
	}

	public virtual void OnTileAttract()
	{
	}

	public virtual void OnTileGrantedPowerup()
	{
	}

	// LbMonoBehaviour overrides

	public override void Awake()
	{
		// Order: label lookup, then state machine, sprite and VFX setup, and base.Awake last.
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
		}

		SetupStateMachine( GetStateMachinePrefab() );
		SetupSprite();
		SetupVFX();

		base.Awake();
	}

	public virtual void Start()
	{
	}

	// Initialization

	protected void SetupVFX()
	{
	}

	/// <summary>
	/// A null prefab counts as success; only a prefab without a ParticleSystem fails.
	/// </summary>
	protected virtual bool SetupVFX(ParticleSystem vfxPrefab)
	{
		// Spin up any VFX that might be necessary for this object

		if (vfxPrefab != null)
		{
			ParticleSystem ps = vfxPrefab.GetComponent<ParticleSystem>();
			if (ps == null)
			{
				LbUtil.Error("VFX Prefab {0} is not a valid particle system!", vfxPrefab.name);
				return false;
			}
		}

		return true;
	}

	protected virtual LbStateMachine GetStateMachinePrefab()
	{
		return brainPrefab;
	}

	/// <summary>
	/// A second setup with a prefab is refused. Without a prefab, a machine on this object is used.
	/// Either way the machine is initialized, given this object as owner and reset.
	/// </summary>
	protected virtual void SetupStateMachine(LbStateMachine stateMachinePrefab)
	{
		// Spin up any state machines that might be attached to this object

		if (stateMachinePrefab != null)
		{
			if (mStateMachine != null)
			{
				LbUtil.Error("Attempting to add state machine to {0} more than once!", gameObject.name);
				return;
			}
			
			LbStateMachine sm = stateMachinePrefab.GetComponent<LbStateMachine>();
			if (sm == null)
			{
				LbUtil.Error("State machine Prefab {0} is not a valid state machine!", stateMachinePrefab.name);
				return;
			}

			mStateMachine = Instantiate(stateMachinePrefab) as LbStateMachine;
			if (mStateMachine != null)
			{
				mStateMachine.transform.parent = transform;
			}
		}
		else
		{
			mStateMachine = GetComponent<LbStateMachine>();
		}

		// Init the state machine to start out from a known state
		if (mStateMachine != null)
		{
			mStateMachine.InitStateMachine();
			mStateMachine.SetOwnerGameObject(gameObject);
			mStateMachine.ResetCurrentState();
		}
	}

	protected virtual void SetupSprite(UISprite spritePrefab = null)
	{
		// Awake passes nothing, so an inspector-assigned sprite is kept and the lookup runs only
		// when the field is empty.
		if (spritePrefab != null)
		{
			mSprite = spritePrefab;
			
			UISprite sp = mSprite.GetComponent<UISprite>();
			if (sp == null)
			{
				LbUtil.Error("{0} is linked to an invalid sprite object!", gameObject.name);
				mSprite = null;
			}
		}

		if (mSprite == null)
		{
			mSprite = GetComponent<UISprite>();

			if (mSprite == null)
			{
				// double prefab case needs this line
				mSprite = GetComponentInChildren<UISprite>();
			}
		}
	}

	protected bool NotifyEventStateMachine(LbEventID eventID, LbEventData data = null)
	{
		// With no state machine, events are not handled and false is returned.
		if (mStateMachine != null)
			return mStateMachine.NotifyEvent(eventID, data);
		return false;
	}
	
}

/*
 * Base behaviour for a player tool. It keeps charge points between 0 and pointTotalToActivate, a
 * Status value, rule flags and an optional model that can be equipped onto a locator. As an event
 * listener, it gains points from PlayerAwardMatch events, but only while Idle and in ChargeUp
 * mode. A use runs OnUseButtonClicked, then OnUseButtonBegin, then OnUseButtonFinish, which
 * broadcasts tool events, zeroes the points and returns to Idle through OnStatusIdle and
 * ResetStatus. Its virtual status hooks let subclasses add steps such as tile selection.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Game;

using Debug = UnityEngine.Debug;

/************************************************************************************
HeroAbility
************************************************************************************/
public class HeroAbility : MonoBehaviour, ILbEventListener
{
	// Types .............................................................................
	public enum ActivationType
	{
		ChargeUp = 0,
		Consumable,
		InfiniteUse,
	};

	public enum EquipType
	{
		Never = 0,
		OnUse,
		Always,
	};

	[Flags]
	public enum Rules
	{
		None = 0,
		UsesCustomUIElementHandling = 1 << 0,
		UsesCustomSoundTriggers = 1 << 1,
	};

	public enum Status
	{
		Idle = 0,
		Disabled,
		WaitingForTileSelection,
		WaitingForInputRelease,
		WaitingForPortrait,
		InProgress,
		WaitingToFinish,
	};

	/// <summary>
	/// ShouldChargeATurnOnUse returns this, so when it is true, finishing a use broadcasts
	/// PlayerTookAction.
	/// </summary>
	public bool mCostsATurnToUse;

	// Properties ........................................................................
	public float							CurrentPoints					{ get { return mCurrentPoints; } }
	public string							EnabledSpriteName			{ get { return spriteNameEnabled; } }

	// Inspector ---------------------------------------------
	public UIAtlas						atlasPrefab;
	public string							spriteNameEnabled;
	public string							spriteNameAux;
	public ParticleSystem			vfxPrefabAux;
	public float							multiplierEffect;

	/// <summary>
	/// Indexed by Tile.MatchType cast to int. NotifyEvent ignores a simple-matchable tile whose
	/// entry is false.
	/// </summary>
	public bool[]							activatedBy						 = new bool[(int)Tile.MatchType.COUNT];
	public EquipType					mEquipType						 = EquipType.Never;
	public GameObject					ModelPrefab;

	//
	public ActivationType			mActivateType					 = ActivationType.ChargeUp;
	public int								pointTotalToActivate;

	// Members ...........................................................................
	protected Rules							mRules								= Rules.None;
	protected Status						mStatus								= Status.Idle;
	protected float							mCurrentPoints				= 0.0f;

	/// <summary>
	/// Filled lazily by GetLinkedActor and replaced by OnTriggerExternally.
	/// </summary>
	protected Actor							mPlayerHero						= null;
	protected GameObject				mModel								= null;

	protected const float				mcAlphaFull						= 1.0f;
	protected const float				mcAlphaNormal					= 1.00f;
	protected const float				mcAlphaDim						= 0.50f;
	protected const float				mcAlphaDimLow					= 0.35f;

	public virtual string FacebookOpenGraphObjectId
	{
		get { return string.Empty;}
	}

	public virtual ActorAbilityType GetToolType()
	{
		return ActorAbilityType.Unspecified;
	}

	public virtual void InitForLevel()
	{
		ResetStatus();
	}

	public virtual void DeinitForLevel()
	{
	}

	public void ClearRules()
	{
		mRules = Rules.None;
	}

	public void SetRule( Rules rule )
	{
		mRules |= rule;
	}

	public bool IsRuleSet( Rules rule )
	{
		// A mask of several flags counts as set when any one of them is set.
		return ( mRules & rule ) != 0;
	}

	public Actor GetLinkedActor()
	{
		// The lookup result is cached; a null result is looked up again on the next call.
		if ( mPlayerHero == null )
			mPlayerHero = GameControl.Zones().GetPlayerHero();

		return mPlayerHero;
	}

	public Vector3 GetPosition()
	{
		return Vector3.zero;
	}


	public virtual void ResetTool()
	{
		SetPoints( 0.0f );
		ResetStatus();
	}

	/// <summary>
	/// ChargeUp has no case here and keeps its points. InitForLevel therefore keeps ChargeUp
	/// charge, while ResetTool zeroes it first.
	/// </summary>
	public virtual void ResetStatus()
	{
		switch ( mActivateType )
		{
			case ActivationType.InfiniteUse:
				SetPoints( pointTotalToActivate );
				break;

			case ActivationType.Consumable:
				SetPoints( pointTotalToActivate ); 
				break;
		}
	
		SetStatus( Status.Idle );
	}

	public void SetStatus( Status status )
	{
		mStatus = status;
	}

	public bool IsStatus( Status status )
	{
		return mStatus == status;
	}

	public bool IsActive()
	{
		// Every status other than Idle counts as active, Disabled included.
		return ( mStatus != Status.Idle );
	}

	/// <summary>
	/// Example: with pointTotalToActivate 10, a ChargeUp or InfiniteUse tool is enabled at 10
	/// points but not at 9.5.
	/// </summary>
	public bool IsUseButtonEnabled()
	{
		// For consumable abilities, they are always usable even if not fully charged
		// (it will just be decidedly less useful)
		if ( mActivateType == ActivationType.Consumable )
			return true;
		else
			return mCurrentPoints >= pointTotalToActivate;
	}

	public virtual bool ShouldChargeATurnOnUse()
	{
  	return mCostsATurnToUse;
	}

	public void Equip( Transform locator )
	{
		// The model is reparented under the locator with zero local position and unit scale, so it
		// sits exactly on the locator.
		if ( mModel != null )
		{
			mModel.gameObject.SetActive( true );
			mModel.transform.parent = locator;
			mModel.transform.localPosition = Vector3.zero;
			mModel.transform.localScale = Vector3.one;
		}
	}

	public void Unequip()
	{
		if ( mModel != null )
		{
			// Unequipping moves the model to the scene root and hides it until the next Equip.
			mModel.transform.parent = null;
			mModel.gameObject.SetActive( false );
		}
	}

	public void PlayUseAnimation()
	{
		if ( mModel != null && mModel.animation != null )
		{
			mModel.animation.Play();
		}
	}

	public void GrantFullToolCharge()
	{
		SetPoints( pointTotalToActivate );
	}

	public static bool IsTileActiveToolOverlay(GameTile prop)
	{
		// The alpha is compared with mcAlphaFull (1.0), so an overlay sprite at 0.99 alpha is not
		// yet active.
		if( prop==null || !prop.IsOverlayToolTile() )
			return false;

		// If it's an overlay tool, then it is only "active" if it is visible
		if (prop.GetSprite()==null || prop.GetSprite().alpha<mcAlphaFull )
			return false;

		return true;
	}
	// INTERFACE LbEventListener ..................................................................

	public virtual void OnUpdate()
	{
	}

	public void OnTriggerExternally( Actor player )
	{
		// The actor is stored before the click so GetLinkedActor returns this player instead of
		// looking it up.
		mPlayerHero = player;
		OnUseButtonClicked();
	}

	public void OnUseButtonClicked()
	{
		// An enabled tool begins a new use even while it waits for tile selection; cancel happens
		// only when the tool is not enabled.
		if ( IsUseButtonEnabled() )
			OnUseButtonBegin();
		else if ( IsStatus( Status.WaitingForTileSelection ) )
			OnUseButtonCancel();
	}

	/// <summary>
	/// With finishImmediately false, the tool keeps its current status until something calls
	/// OnUseButtonFinish.
	/// </summary>
	public virtual void OnUseButtonBegin( bool finishImmediately = true )
	{
		if ( !IsRuleSet( Rules.UsesCustomSoundTriggers ) )
			AppConfig.Audio().Play( "ToolUsed" );

		MonoSingleton<LbEventSys>.Instance.Broadcast( LbEventID.PlayerToolTriggered );

		if ( finishImmediately )
			OnUseButtonFinish();
	}
		

	public virtual void OnUseButtonFinish()
	{
		// Save for consumable items, we want to actually use them up server side
		if ( mActivateType == ActivationType.Consumable )
			MonoSingleton<AppConfig>.Instance.DataManager.SaveLocalPlayer( false );

		// After the points are zeroed, OnStatusIdle runs ResetStatus, which refills Consumable and
		// InfiniteUse tools to pointTotalToActivate; only ChargeUp tools end at zero.
		mCurrentPoints = 0;
		OnStatusIdle();

		// Our usage usually takes up the turn.
		if ( ShouldChargeATurnOnUse() )
			MonoSingleton<LbEventSys>.Instance.Broadcast( LbEventID.PlayerTookAction );

		// Tell the tile pickups paint to put the pickups down
		LbEventSys.msDataBuffer.mfParam = pointTotalToActivate;
		// The activation total written into the shared static buffer just before this broadcast
		// travels with PlayerToolFinished.
		MonoSingleton<LbEventSys>.Instance.Broadcast( LbEventID.PlayerToolFinished, LbEventSys.msDataBuffer );
	}


	public virtual void OnUseButtonCancel()
	{
		if ( !IsRuleSet( Rules.UsesCustomSoundTriggers ) )
			AppConfig.Audio().Play( "ToolCanceled" );

		MonoSingleton<LbEventSys>.Instance.Broadcast( LbEventID.PlayerToolCanceled );

		// Start tool recharging
		OnStatusIdle();
	}

	public virtual void OnPortraitSequenceFinish()
	{
	}

	public virtual void OnStatusIdle()
	{
		SetStatus( Status.Idle );
		
		// Releases the board input pause that OnStatusWaitingForTileSelection sets.
		GameControl.Board().LimitInputPauseForTileSelect( false );
		ResetStatus();
	}

	public virtual void OnStatusDisabled()
	{
		SetStatus( Status.Disabled );
	}

	public virtual void OnStatusWaitingForTileSelection( string msg = "TXTID_SELECT_TILE" )
	{
		SetStatus( Status.WaitingForTileSelection );

		GameControl.Board().LimitInputPauseForTileSelect( true );
	}

	public virtual void OnStatusWaitingForTileRelease()
	{
		SetStatus( Status.WaitingForInputRelease );
	}

	public virtual void OnStatusWaitingForPortrait()
	{
		SetStatus( Status.WaitingForPortrait );

		// Finishing runs OnStatusIdle, so WaitingForPortrait is replaced by Idle before this
		// method returns.
		OnUseButtonFinish();
	}

	public virtual void OnStatusInProgress()
	{
		SetStatus( Status.InProgress );
	}

	public virtual void OnStatusWaitingToFinish()
	{
		SetStatus( Status.WaitingToFinish );
	}

	public virtual bool NotifyEvent( LbEventID eventID, LbEventData data )
	{
		if( eventID == LbEventID.PlayerAwardMatch )
		{
			if( mActivateType != ActivationType.ChargeUp )
				return false;

			if( !IsStatus( Status.Idle ) )
				return false;

			EventTile et = data.AsType<EventTile>();
			if( et == null || et.mGameTile==null )
				return false;

			// Simple-matchable tile types need their activatedBy entry set; other types pass this
			// check whatever their entry is.
			if( Tile.IsTypeSimpleMatchable(et.mGameTile.mTileMatchType)==true && activatedBy[(int)et.mGameTile.mTileMatchType]==false )
				return false;

			MatchTracker tracker = GameControl.Board().mMatchTracker;
			if( tracker!=null && tracker.HaveMatches() )
			{
				// Example: with a total of 10, 8 points plus 5 tracked matches gives 13, which
				// SetPoints clamps to 10.
				SetPoints( mCurrentPoints + tracker.matchCountTotal );
			}

			// An accepted event returns true even when no matches added points.
			return true;
		}		
		else if( eventID == LbEventID.PlayerAwardBooster )
		{

		}

		return false;

	}

	// UNITY .....................................................................................


	// Update is called once per frame
	void Update()
	{
	}

	// CONSTRUCTION ............................................................................
	void Awake()
	{
		BuildModel();
		BuildPortrait();
	}

	// Use this for initialization
	void Start()
	{
	}

	protected void BuildModel()
	{
		if ( ModelPrefab != null )
		{
			// The model is added as a child and hidden until Equip. Its animation is set to play
			// once, and only when PlayUseAnimation runs.
			mModel = LbUtil.AddChild( gameObject, ModelPrefab );

			if ( mModel != null )
			{
				if ( mModel.animation != null )
				{
					mModel.animation.playAutomatically = false;
					mModel.animation.wrapMode = WrapMode.Once;
					mModel.animation.Stop();
				}

        mModel.SetActive( false );
			}
		}
	}

	protected void BuildPortrait()
	{
	}

	private void SetPoints( float newPoints )
	{
		// Points stay within 0 to pointTotalToActivate; a total of 0 keeps the points at 0.
		mCurrentPoints = Mathf.Clamp( newPoints, 0, pointTotalToActivate );
	}

	protected virtual void SpawnToolOverlayTiles( Tile.Type typeIcon )
	{
		Actor actor = GetLinkedActor();
		if( actor==null )
			return;
		GridTile origin = actor.pathGridNodeCurrent;

		TileSet.ID idTileIcon;
		// When the tile set has an icon for typeIcon, a pooled prop tile with it goes on every
		// visible, walkable, unblocked grid tile without enemies in the selected zone, except the
		// actor's own tile.
		if( MonoSingleton<LevelData>.Instance.GetTileSet().FindTileSetID( typeIcon, Tile.MatchType.UNCLASSIFIED, out idTileIcon )==true )
		{
			LbManagedArray<GridTile> gridTiles = GameControl.Zones().SelectedZone.maWalkableGridTiles;
			int idx = gridTiles.FirstItemIndex();
			// FirstItemIndex and NextItemIndex walk the occupied slots until they return -1.
			while( idx>-1 )
			{
				GridTile grid = gridTiles[idx];
				if( grid!=null && grid!=origin && grid.IsVisibleInUIPanel()==true && grid.IsWalkableGridTile()==true
				    && grid.IsBlockedWalkableGridTile()==false && GameControl.Zones().AreEnemiesOnGridTile(grid)==false )
				{
					PropTile prop = GameControl.Board().RetrievePooledPropTile();
					GameControl.Board().ChangeGameTile( prop, idTileIcon );
					GameControl.Board().PutGameTileOnGPos( prop, grid.mGPos, true );
				}

				idx = gridTiles.NextItemIndex( idx );
			}
		}

	}

	protected virtual void DespawnToolOverlayTiles()
	{
		// Despawning walks mGridSelected, not the walkable list used when spawning, so only
		// overlay tiles on grid tiles in that collection are removed.
		LbManagedArray<GridTile> gridTiles = GameControl.Zones().mGridSelected;
		int idx = gridTiles.FirstItemIndex();
		while( idx>-1 )
		{
			GridTile grid = gridTiles[idx];
			GameTile prop = grid.GetOwnedTileBySlot(GridTile.OwnedSlot.OverlayTool);
			if( prop!=null )
			{
				prop.DespawnTile();
			}

			idx = gridTiles.NextItemIndex( idx );
		}						
	}

	protected virtual bool IsValidGridSelection( GridTile grid )
	{
		return grid!=null && grid.IsWalkableGridTile();
	}
}

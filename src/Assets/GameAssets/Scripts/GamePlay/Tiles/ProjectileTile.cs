using UnityEngine;
using System;


///-----------------------------------------------------------------------------------------------------------------
/// <summary>
/// ProjectileTile - use this as a base for all projectiles that move at speed; this allows us to use
/// a state machine and trigger events while it is moving.
/// </summary>
///-----------------------------------------------------------------------------------------------------------------
[AddComponentMenu("GamePlay Systems/MatchZ/Tiles/Projectile Tile")]
public class ProjectileTile : GameTile 
{
	///-----------------------------------------------------------------------------------------------------------------
    // Projectile Fields
    ///-----------------------------------------------------------------------------------------------------------------
    [NonSerialized]public float mDamage; 
    [NonSerialized]public Game.MatchAward mMatchAwardOnHit; 

    [NonSerialized]public float mAccelOverride;
    [NonSerialized]public float mSpeedOverride;
    [NonSerialized]public float mTimeToTargetOverride;
    [NonSerialized]public ILbEventListener mShooterListener;

    protected Actor mTarget;

    ///-----------------------------------------------------------------------------------------------------------------
    // Public Methods
    ///-----------------------------------------------------------------------------------------------------------------
    public override Tile DespawnTile()
    {
        PutOutOfPlay(true);
        GameControl.Board().ReleasePooledProjectile(this);
        return null;
    }

    ///-----------------------------------------------------------------------------------------------------------------
    public void SetTarget(Actor target)
    {
        mTarget = target;
    }

    ///-----------------------------------------------------------------------------------------------------------------
    public Actor GetTarget() 
    {       
        if (mTarget != null) 
        {
            if (mTarget.IsAlive() == true) 
            {
                return mTarget;
            }
            else 
            {
                mTarget = null;
            }
        }
        return null;
    }

    ///-----------------------------------------------------------------------------------------------------------------
    public void ClearTarget() 
    {
        mTarget = null;
    }
    
    ///-----------------------------------------------------------------------------------------------------------------
    public override string ToString()
    {
        return string.Format("ProjectileTile");
    }
	/// <summary>
	/// Sent to all game objects when an object is respawned from the pool.
	/// </summary>
	public override void OnSpawned() 
	{
		// Call base version.
		base.OnSpawned();

        // Reset to initial state.
        if (mStateMachine != null)
        {
            mStateMachine.ResetCurrentState();
        }

        // Cleanup.
        mAccelOverride = 0.0f;
        mSpeedOverride = 0.0f;
        mTimeToTargetOverride = 0.0f;
        mShooterListener = null;
        ClearTarget();
	}
	
	/// <summary>
	/// Sent to all game objects when an object is changed using ComponentObjectPool.SpawnComponentObject().
	/// </summary>
	public override void OnChangedType() 
	{
		// Allow vfx for projectiles
		mVFXGroupFilter = GameCollectionVFX.GroupFilter.ProjectileTiles;
	        
		// Remove existing vfx.
		GameControl.GameVFX().DetachAllVFX(this);
		
		// Add spawn vfx.
		GameControl.GameVFX().AttachVFX(this, GameCollectionVFX.TileEffect.Spawned);
	}
	
	//-----------------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
	}
}

/*
 * Moves a projectile toward a destination each frame. On entry the destination comes from the
 * event data's vector, and either a fixed travel time or an accelerating speed is set up from the
 * projectile's overrides. Each update follows a live target if one is assigned and steps the
 * position. When movement stops, it marks the projectile as not moving, notifies any shooter
 * listener with the arrival position and queues ProjectileArrived.
 */
using UnityEngine;

public class ProjectileStateMoveToPos : ProjectileStateBase
{
	public ProjectileStateMoveToPos()
		: base()
	{
	}

    /// <summary>
    /// Becomes false once the interpolator reports no further change, which is taken as arrival.
    /// </summary>
    protected bool                  mPosChanging = false;

    protected LbInterp              mInterpPos = new LbInterp(LbInterp.eType.kITLinear, 1.0f, 0.025f);

    protected float                 mCrntVel;
    protected float                 mDesiredVel;

    protected Vector3               mMoveToPos = new Vector3();
    protected Vector3               mResult = new Vector3();
	
	public override void OnStateEnter(LbEventID eventID, LbEventData data) 
	{
        ProjectileTile crntProjTile = GetProjectile();

        if (crntProjTile.mTimeToTargetOverride > 0.0f)
        {
            // Time mode: a positive time override drives interpolation by duration, and the speed
            // fields are not used.
            mInterpPos.Set(LbInterp.eType.kITTime, crntProjTile.mTimeToTargetOverride, 0.033f);
        }
        else
        {
            mInterpVel.Set(LbInterp.eType.kITLinear, crntProjTile.mAccelOverride, 0.025f);
            // Speed mode restarts from rest on every entry and ramps toward the desired speed at
            // the override acceleration.
            mCrntVel = 0.0f;

            //Base speed off override values, or use board default:
            mDesiredVel = (crntProjTile.mSpeedOverride > 0.0f) ? crntProjTile.mSpeedOverride : GameControl.Board().ProjectileSpeed;
        }

        // With null data the previous destination is kept, unless a target supplies one during
        // update.
        if (data != null)
        {
            mMoveToPos.Set(data.mvParam.x, data.mvParam.y, 0.0f);
        }
    }
	
	public override void OnStateUpdate()
	{
        ProjectileTile crntProjTile = GetProjectile();
        Actor target = crntProjTile.GetTarget();
        if (target != null)
        {
            //We've been assigned a target, so adjust our destination to follow the target.
            mMoveToPos = target.GetPosition();
        }

        if (crntProjTile.mTimeToTargetOverride > 0.0f)
        {
            //Update, using override time:
            mPosChanging = mInterpPos.AsVector(crntProjTile.mXform.position, mMoveToPos, Time.deltaTime, out mResult);
        }
        else
        {
            //Update, using "accelerate up to max speed from zero" logic:
            mInterpVel.AsFloat(mCrntVel, mDesiredVel, Time.smoothDeltaTime, out mCrntVel);
            // The position interpolator is reconfigured every frame with the current speed, so the
            // step size grows as the speed ramps up.
            mInterpPos.Set(LbInterp.eType.kITLinear, mCrntVel, GameControl.Board().TileMoveMinDelta);
            mPosChanging = mInterpPos.AsVector(crntProjTile.mXform.position, mMoveToPos, Time.deltaTime, out mResult);
        }

        crntProjTile.SetWorldPositionTemporary(mResult);

		if (!mPosChanging)
		{
			//We've arrived, so exit.
            crntProjTile.isMoving = false;

            if (crntProjTile.mShooterListener != null)
            {
                // The shared static buffer carries the arrival position; the listener is notified
                // synchronously, before the internal event is queued.
                LbEventSys.msDataBuffer.mvParam = crntProjTile.mXform.position;
                crntProjTile.mShooterListener.NotifyEvent(LbEventID.ProjectileArrived, LbEventSys.msDataBuffer);
            }

			QueueInternalEvent(LbEventID.ProjectileArrived, null);
		}
	}

	public override void OnStateExit(LbEventID eventID, LbEventData data)
	{
	}
}

using UnityEngine;

// A countdown on game time. A timer that is off (never set, or reset) reports expired.
public class LbUtilTimer
{
	bool	mIsOn;
	float	mTimeExpires;

	public void SetExpireDuration( float seconds )
	{
		mIsOn = true;
		mTimeExpires = Time.time + seconds;
	}

	public void ResetTimer()
	{
		mIsOn = false;
	}

	public bool IsTimerOn()
	{
		return( mIsOn );
	}

	public bool IsTimerExpired()
	{
		return( !mIsOn || Time.time >= mTimeExpires );
	}

	// Exactly 0 once expired.
	public float GetTimeRemainingInSecs()
	{
		return( IsTimerExpired() ? 0.0f : mTimeExpires - Time.time );
	}
}

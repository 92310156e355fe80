using UnityEngine;

// Base of the input drivers: one per kind of device, sampled by LbInput once a frame before gameplay reads it.
public class LbInputDriver
{
	protected LbInputButton invalidBtn = new LbInputButton();

	public virtual void Init()
	{
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual LbInputButton GetButton( KeyCode code )
	{
		return( invalidBtn );
	}

	public virtual bool IsButtonGestureSignaled( KeyCode code, LbInput.Gesture gesture )
	{
		return( false );
	}

	public virtual float GetAxis( string axisName )
	{
		return( 0.0f );
	}

	public virtual int GetSysTouchCount()
	{
		return( 0 );
	}

	public virtual int GetSysTouchCountMax()
	{
		return( 0 );
	}

	public virtual LbInputButton GetTouchAsButton( int index )
	{
		return( invalidBtn );
	}

	public virtual void DrawDebug()
	{
	}
}

using UnityEngine;

// The state of one button, mouse button or touch as a driver records it, and the gestures read from that state.
public class LbInputButton
{
	public bool bInUse;
	public Vector2 position;		// pixels, bottom-left origin
	public Vector2 positionInit;
	public float timeDown;
	public float timeUp;
	public float timeHold;
	public int frameDown = -1;
	public int frameUp = -1;

	private int mFrameUpdated = -1;
	private float mTimeTapDown = float.NegativeInfinity;
	private float mTimeTapDownBefore = float.NegativeInfinity;

	// Down time of the last tap; a new value keeps the one before it, which the double tap is measured against
	public float timeTapDownPrev
	{
		get { return( mTimeTapDown ); }
		set
		{
			if( value != mTimeTapDown ) {
				mTimeTapDownBefore = mTimeTapDown;
				mTimeTapDown = value;
			}
		}
	}

	public void MarkAsUpdatedThisFrame()
	{
		mFrameUpdated = Time.frameCount;
	}

	public bool UpdatedThisFrame()
	{
		return( mFrameUpdated == Time.frameCount );
	}

	public bool WasTapped()
	{
		LbInput.cGestureSensitivity tap = LbInput.GetGestureSensitivity( LbInput.Gesture.Tap );
		return( ReleasedThisFrame() && timeHold <= tap.mTimeMax && DeltaDistNrml() <= tap.mDistanceMax );
	}

	public bool IsGestureSignaled( LbInput.Gesture gesture )
	{
		LbInput.cGestureSensitivity sense = LbInput.GetGestureSensitivity( gesture );
		switch( gesture ) {
			case LbInput.Gesture.Pressed:	return( bInUse && frameDown == Time.frameCount );
			case LbInput.Gesture.Held:		return( bInUse );
			case LbInput.Gesture.Released:	return( ReleasedThisFrame() );
			case LbInput.Gesture.Tap:		return( WasTapped() );
			case LbInput.Gesture.DoubleTap:	return( WasTapped() && timeDown - mTimeTapDownBefore <= sense.mTimeMax );
			case LbInput.Gesture.Drag:		return( bInUse && DeltaDistNrml() >= sense.mDistanceMin );
			// a swipe stays signalled from its release until the button goes down again, so a hero on its way between cells sees it
			case LbInput.Gesture.Swipe:		return( !bInUse && timeHold <= sense.mTimeMax && DeltaDistNrml() >= sense.mDistanceMin );
		}
		return( false );
	}

	public Vector2 Pos()
	{
		return( position );
	}

	public Vector2 PosNrml()
	{
		return( new Vector2( position.x / Screen.width, position.y / Screen.height ) );
	}

	// Direction of the movement since the button went down, as a unit vector
	public Vector2 DeltaPosNrml()
	{
		return( (position - positionInit).normalized );
	}

	private bool ReleasedThisFrame()
	{
		return( !bInUse && frameUp == Time.frameCount );
	}

	private float DeltaDistNrml()
	{
		return( new Vector2( (position.x - positionInit.x) / Screen.width, (position.y - positionInit.y) / Screen.height ).magnitude );
	}
}

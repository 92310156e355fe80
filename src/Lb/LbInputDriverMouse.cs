using UnityEngine;

//////////////////////////////////////////////////////////////////////////
// 																		//
//	Description -  An input driver to work with Mouse hardware data	//
//																		//
//////////////////////////////////////////////////////////////////////////

public class LbInputDriverMouse : LbInputDriver {

	//////////////////////////////////////////
	//	Attributes
	//////////////////////////////////////////
	private const int mcMaxBtnCount = 3;
	/// <summary>
	/// One entry per button, indices 0..2, matching KeyCode.Mouse0..Mouse2.
	/// </summary>
	private LbInputMouseButton[] mMouseData;


	//////////////////////////////////////////
	//	Construction/Destruction
	//////////////////////////////////////////
	public LbInputDriverMouse()
	{
		mMouseData = new LbInputMouseButton[mcMaxBtnCount];
		for( int i=0; i<mcMaxBtnCount; ++i ) {
			mMouseData[i] = new LbInputMouseButton();
		}
	}


	//////////////////////////////////////////
	//	Methods: Inherited
	//////////////////////////////////////////
	override public void Init()
	{
	}

	// Update hardware states before input device realizes it's inputs for this sim-frame //
	override public void FixedUpdate()
	{
		for( int i=0; i<mcMaxBtnCount; ++i ) {
			if( mMouseData[i]==null ) { continue; }

			if( Input.GetMouseButton(i) ) {
				// Still held: refresh the position and hold time and keep the start data.
				if( mMouseData[i].bInUse ) {
					mMouseData[i].position = Input.mousePosition;   // Unity provides data in pixels, with bottom-left origin 
					mMouseData[i].timeHold = Time.time - mMouseData[i].timeDown;
					mMouseData[i].MarkAsUpdatedThisFrame();
				}
				else {          //  discovered this frame
					// First held frame: record where and when the press started and clear the
					// up-time fields left from the previous press.
					mMouseData[i].bInUse = true;
					mMouseData[i].position = Input.mousePosition;   // Unity provides data in pixels, with bottom-left origin 
					mMouseData[i].positionInit = Input.mousePosition;   // Unity provides data in pixels, with bottom-left origin 
					mMouseData[i].timeDown = Time.time;
					mMouseData[i].timeUp = 0.0f;
					mMouseData[i].timeHold = 0.0f;
					mMouseData[i].frameDown = Time.frameCount;
					mMouseData[i].frameUp = 0;
					mMouseData[i].MarkAsUpdatedThisFrame();
				}
			}
			else if( mMouseData[i].bInUse && !mMouseData[i].UpdatedThisFrame() ) { // just finished input sequence
				mMouseData[i].bInUse = false;
				mMouseData[i].timeUp = Time.time;
				mMouseData[i].timeHold = mMouseData[i].timeUp - mMouseData[i].timeDown;
				mMouseData[i].frameUp = Time.frameCount;
				mMouseData[i].MarkAsUpdatedThisFrame();
			}

			// Determine if Double-Tap-Up
			if( mMouseData[i].WasTapped() ) {
				// Stores the down time of a tapped press in timeTapDownPrev for the double-tap
				// check.
				mMouseData[i].timeTapDownPrev = mMouseData[i].timeDown;
			}
		}
	}

	override public LbInputButton GetButton( KeyCode code )
	{
		// Mouse0..Mouse2 map to indices 0..2. Any other key gets invalidBtn.
		if( LbUtil.INRANGE( (int)code, (int)KeyCode.Mouse0, (int)KeyCode.Mouse0 + mcMaxBtnCount - 1 ) ) {
			int uiMouseIndex = code - KeyCode.Mouse0;
			return( mMouseData[uiMouseIndex] );
		}

		return( invalidBtn );
	}

	override public bool IsButtonGestureSignaled( KeyCode code, LbInput.Gesture gesture )
	{
		if( LbUtil.INRANGE( (int)code, (int)KeyCode.Mouse0, (int)KeyCode.Mouse0 + mcMaxBtnCount - 1 ) ) {
			int mouseIndex = code - KeyCode.Mouse0;
			return( mMouseData[mouseIndex].IsGestureSignaled( gesture ) );
		}

		return( false );
	}

}

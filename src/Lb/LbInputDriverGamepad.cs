using UnityEngine;

//////////////////////////////////////////////////////////////////////////
// 																		//
//	Description -  An input driver to work with Gamepad hardware data	//
//																		//
//////////////////////////////////////////////////////////////////////////

public class LbInputDriverGamepad : LbInputDriver
{

	//////////////////////////////////////////
	//	Attributes
	//////////////////////////////////////////
	private const int mcMaxPadCount = 4;
	private const int mcPadButtonCount = 20;	// JoystickButton0-19 (any pad), then 20 codes a pad: Joystick1Button0-19 to Joystick4Button0-19
	private LbInputGamepad[] mGamePad;


	//////////////////////////////////////////
	//	Construction/Destruction
	//////////////////////////////////////////
	public LbInputDriverGamepad()
	{
		// One pad for each of the Joystick1 to Joystick4 code blocks.
		mGamePad = new LbInputGamepad[mcMaxPadCount];
		for( int i=0; i<mcMaxPadCount; ++i ) { mGamePad[i] = new LbInputGamepad(); }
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
	}

	/// <summary>
	/// Index 0-19 is any pad, 20-39 pad 0, 40-59 pad 1, 60-79 pad 2 and 80-99 pad 3.
	/// </summary>
	override public LbInputButton GetButton( KeyCode code )
	{
		if( LbUtil.INRANGE( (int)code, (int)KeyCode.JoystickButton0, (int)KeyCode.Joystick4Button19 ) ) {
			int uiPadButtonIndex = code - KeyCode.JoystickButton0;
			// Joystick2Button3 gives index 43, so pad 43/20-1 = 1, button 43%20 = 3.
			// JoystickButton3 and Joystick1Button3 both reach pad 0's button 3, the same object.
			return( mGamePad[PadIndex( uiPadButtonIndex )].PadButton( uiPadButtonIndex % mcPadButtonCount ) );
		}

		// Codes outside the joystick range get invalidBtn.
		return( invalidBtn );
	}

	override public bool IsButtonGestureSignaled( KeyCode code, LbInput.Gesture gesture )
	{
		if( LbUtil.INRANGE( (int)code, (int)KeyCode.JoystickButton0, (int)KeyCode.Joystick4Button19 ) ) {
			int uiPadButtonIndex = code - KeyCode.JoystickButton0;
			return( mGamePad[PadIndex( uiPadButtonIndex )].PadButton( uiPadButtonIndex % mcPadButtonCount ).IsGestureSignaled( gesture ) );
		}

		return( false );
	}

	override public float GetAxis( string axisName )
	{
		return( Input.GetAxisRaw( axisName ) );    // much better sampling of sticks than with interpolation (getaxis vs getaxisraw)
	}

	// The pad of a button counted from KeyCode.JoystickButton0; the any-pad codes read the first pad
	private int PadIndex( int uiPadButtonIndex )
	{
		// Index 3 gives max(0-1,0) = 0; index 43 gives 2-1 = 1.
		return( Mathf.Max( ( uiPadButtonIndex / mcPadButtonCount ) - 1, 0 ) );
	}

}

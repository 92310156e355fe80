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
	private LbInputGamepad[] mGamePad;


	//////////////////////////////////////////
	//	Construction/Destruction
	//////////////////////////////////////////
	public LbInputDriverGamepad()
	{
		mGamePad = new LbInputGamepad[mcMaxPadCount];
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

	override public LbInputButton GetButton( KeyCode code )
	{
		if( LbUtil.INRANGE( (int)code, (int)KeyCode.JoystickButton0, (int)KeyCode.Joystick4Button19 ) ) {
			int uiPadButtonIndex = code - KeyCode.JoystickButton0;
			return( mGamePad[0].PadButton( uiPadButtonIndex ) );
		}

		return( invalidBtn );
	}

	override public bool IsButtonGestureSignaled( KeyCode code, LbInput.Gesture gesture )
	{
		if( LbUtil.INRANGE( (int)code, (int)KeyCode.JoystickButton0, (int)KeyCode.Joystick4Button19 ) ) {
			int uiPadButtonIndex = code - KeyCode.JoystickButton0;
			return( mGamePad[0].PadButton( uiPadButtonIndex ).IsGestureSignaled( gesture ) );
		}

		return( false );
	}

	override public float GetAxis( string axisName )
	{
		return( Input.GetAxisRaw( axisName ) );    // much better sampling of sticks than with interpolation (getaxis vs getaxisraw)
	}

}

using UnityEngine;

// The buttons of one gamepad, indexed from KeyCode.JoystickButton0.
public class LbInputGamepad
{
	private const int mcMaxButtonCount = (int)KeyCode.Joystick4Button19 - (int)KeyCode.JoystickButton0 + 1;
	private LbInputButton[] mButtons = new LbInputButton[mcMaxButtonCount];

	public LbInputGamepad()
	{
		for( int i=0; i<mcMaxButtonCount; ++i ) { mButtons[i] = new LbInputButton(); }
	}

	public LbInputButton PadButton( int index )
	{
		return( mButtons[index] );
	}
}

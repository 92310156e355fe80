using UnityEngine;

// The buttons of one gamepad, 0 to 19 as in KeyCode.Joystick1Button0 to Joystick1Button19.
public class LbInputGamepad
{
	/// <summary>
	/// Joystick1Button0 to Joystick1Button19 inclusive, hence the +1: 20 buttons.
	/// </summary>
	private const int mcMaxButtonCount = (int)KeyCode.Joystick1Button19 - (int)KeyCode.Joystick1Button0 + 1;
	private LbInputButton[] mButtons = new LbInputButton[mcMaxButtonCount];

	public LbInputGamepad()
	{
		for( int i=0; i<mcMaxButtonCount; ++i ) { mButtons[i] = new LbInputButton(); }
	}

	/// <summary>
	/// The index must be 0 to 19, or the array access throws IndexOutOfRangeException.
	/// </summary>
	public LbInputButton PadButton( int index )
	{
		return( mButtons[index] );
	}
}

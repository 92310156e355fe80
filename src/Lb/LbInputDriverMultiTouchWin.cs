/*
 * A touch driver that takes the touch ID and position from the cGenericTouch record instead of
 * Unity's touch list, while reusing the base class's slot tracking. It reports a system touch
 * count of zero.
 */
using UnityEngine;

public class LbInputDriverMultiTouchWin : LbInputDriverMultiTouch
{

	//////////////////////////////////////////
	//	Attributes
	//////////////////////////////////////////
	private Vector2 mPosition = new Vector2();

    //////////////////////////////////////////
	//	Construction/Destruction
	//////////////////////////////////////////
	public LbInputDriverMultiTouchWin() : base() {}


	//////////////////////////////////////////
	//	Methods: Inherited
	//////////////////////////////////////////
	override public void Init()
	{
		mbInitialized = true;
	}

	override public int GetSysTouchCount()
	{
		// With a count of zero, the first loop in the base FixedUpdate does no work, and DrawDebug
		// draws only the No Touches box.
		return( 0 );
	}

	override public void DrawDebug()
	{
		if( GetSysTouchCount() == 0 ) {
			GUI.Box( new Rect( 10.0f, 10.0f, 160.0f, 40.0f ), "No Touches" );
			return;
		}

		for( int i=0; i<GetSysTouchCount(); ++i ) {
			LbInputButton touchBtn = GetTouchAsButton( i );

			if( touchBtn.IsGestureSignaled( LbInput.Gesture.Held ) ) {
				string strTouchInfo = "Touch {0} (ID {1})\nx={2} ({3})  y={4} ({5})";
				string str = string.Format( strTouchInfo, new object[]{ i, GetSysTouchID(),
					touchBtn.Pos().x, touchBtn.PosNrml().x.ToString("#.##"),
					touchBtn.Pos().y, touchBtn.PosNrml().y.ToString("#.##")
				});
				// Held touches are laid out left to right, 160 pixels per slot: touch 2 starts at
				// x = 10 + 2*160 = 330.
				GUI.Box( new Rect( 10.0f + (i * 160), 10.0f, 160.0f, 40.0f ), str );
			}
			else {
				string str = string.Format( "Not Held!\nTouch {0} (ID {1})", i, GetSysTouchID() );
				GUI.Box( new Rect( 10.0f, 10.0f, 160.0f, 40.0f ), str );
			}
		}
	}

	override protected void InitSysTouchInfo( int index )
	{
		return;
	}

	override protected int GetSysTouchID()
	{
		return( mGenericTouchData.fingerID );
	}

	override protected Vector2 GetSysTouchPosition()
	{
		// Writes into one reused field and returns the Vector2 by value, so each caller gets its
		// own copy.
		mPosition.x = mGenericTouchData.xPos;
		mPosition.y = mGenericTouchData.yPos;
		return( mPosition );
	}

}

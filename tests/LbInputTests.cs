/*
 * Drives LbInput through mouse, touch and gamepad drivers with synthetic input, one engine step
 * per input frame, and checks which named mappings are signalled: a drag or swipe signals Swipe
 * only on release, clicks are told from double clicks by timing, and each gamepad's buttons stay
 * separate.
 */
using UnityEngine;
using Xunit;

public class LbInputTests
{
	// The drivers and mappings as AppConfig registers them for a touch screen or for a mouse.
	static LbInput MakeInput(bool multiTouch)
	{
		Engine.Reset();
		LbInput input = new GameObject("LbInput").AddComponent<LbInput>();
		// Every mapping uses this same rectangle.
		Rect screen = new Rect(0, 0, 1, 1);
		if (multiTouch)
		{
			input.RegisterDriver(LbInput.DeviceType.MultiTouch, new LbInputDriverMultiTouch());
			input.AddTouchMapping("Swipe", LbInput.Gesture.Swipe, screen);
		}
		else
		{
			input.RegisterDriver(LbInput.DeviceType.Mouse, new LbInputDriverMouse());
			input.AddButtonMapping("Click", KeyCode.Mouse0, LbInput.Gesture.Tap, screen);
			input.AddButtonMapping("DblClick", KeyCode.Mouse0, LbInput.Gesture.DoubleTap, screen);
			input.AddButtonMapping("Swipe", KeyCode.Mouse0, LbInput.Gesture.Swipe, screen);
		}
		return input;
	}

	static void Mouse(bool down, float x, float y)
	{
		// Each call sets the pointer and button, then steps one frame.
		Input.SetMousePosition(new Vector3(x, y, 0f));
		Input.SetMouseButton(0, down);
		Engine.Step();
	}

	static void Touch(params Vector2[] at)
	{
		// Every touch uses finger 7 so the frames read as one moving finger; calling with no
		// points lifts it.
		Input.SetTouches(System.Array.ConvertAll(at, p => new Touch { fingerId = 7, position = p }));
		Engine.Step();
	}

	[Fact]
	public void MouseDragIsASwipeWithItsDirection()
	{
		LbInput input = MakeInput(false);
		LbInput.tControlMapping swipe;
		Mouse(true, 400f, 500f);
		Mouse(true, 700f, 520f);
		Mouse(true, 1000f, 540f);
		// Nothing is signalled while the button is still down.
		Assert.False(input.GetSignaledInputData("Swipe", out swipe));

		Mouse(false, 1000f, 540f);
		Assert.True(input.GetSignaledInputData("Swipe", out swipe));
		Vector2 dir = swipe.mButtonResult.DeltaPosNrml();
		// The drag moved (600, 40), which normalises to about (0.998, 0.067).
		Assert.True(dir.x > 0.99f && dir.y > 0f);
		// A drag is not also reported as a Click.
		Assert.False(input.GetSignaledInputData("Click", out swipe));

		Engine.Step();
		// The swipe stays signalled while the button remains up and clears once it is pressed
		// again.
		Assert.True(input.GetSignaledInputData("Swipe", out swipe));
		Mouse(true, 1000f, 540f);
		Assert.False(input.GetSignaledInputData("Swipe", out swipe));
	}

	[Fact]
	public void TouchSwipeIsASwipeWithItsDirection()
	{
		LbInput input = MakeInput(true);
		LbInput.tControlMapping swipe;
		Touch(new Vector2(900f, 300f));
		Touch(new Vector2(905f, 500f));
		Touch(new Vector2(910f, 700f));
		Assert.False(input.GetSignaledInputData("Swipe", out swipe));

		Touch();
		Assert.True(input.GetSignaledInputData("Swipe", out swipe));
		Vector2 dir = swipe.mButtonResult.DeltaPosNrml();
		// The move of (10, 400) normalises to about (0.025, 0.9997).
		Assert.True(dir.y > 0.99f && dir.x > 0f);
	}

	[Fact]
	public void GamepadButtonsAreReadOnTheirOwnPad()
	{
		LbInputDriverGamepad gamepad = new LbInputDriverGamepad();
		Assert.False(gamepad.IsButtonGestureSignaled(KeyCode.Joystick2Button3, LbInput.Gesture.Pressed));
		// The any-pad code JoystickButton3 reads the same button as pad 1's, while pad 2 has its
		// own.
		Assert.Same(gamepad.GetButton(KeyCode.JoystickButton3), gamepad.GetButton(KeyCode.Joystick1Button3));
		Assert.NotSame(gamepad.GetButton(KeyCode.Joystick1Button3), gamepad.GetButton(KeyCode.Joystick2Button3));
	}

	[Fact]
	public void TapIsToldFromDoubleTap()
	{
		LbInput input = MakeInput(false);
		LbInput.tControlMapping m;
		Mouse(true, 300f, 300f);
		Mouse(false, 300f, 300f);
		Assert.True(input.GetSignaledInputData("Click", out m));
		Assert.False(input.GetSignaledInputData("DblClick", out m));

		// A second click 0.1 s later and 2 pixels away counts as a double click.
		Engine.Run(0.1f);
		Mouse(true, 302f, 300f);
		Mouse(false, 302f, 300f);
		Assert.True(input.GetSignaledInputData("DblClick", out m));

		// After a full second the next click stands alone again.
		Engine.Run(1f);
		Mouse(true, 302f, 300f);
		Mouse(false, 302f, 300f);
		Assert.True(input.GetSignaledInputData("Click", out m));
		Assert.False(input.GetSignaledInputData("DblClick", out m));
	}
}

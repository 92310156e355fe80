/*
 * Maps names to touch or key gestures and to axis names, then answers gameplay queries by asking
 * each registered driver in turn. A touch mapping scans every touch slot of a driver for the
 * gesture inside a screen region; a button mapping asks the driver whether the key's gesture is
 * signalled, then tests that button's position against the region. Gesture thresholds sit in one
 * shared table indexed by Gesture, which LbInputButton reads through the static
 * GetGestureSensitivity. Until a driver is registered, every mapping reads false or 0.
 */
using System.Collections.Generic;
using UnityEngine;

// Named input mappings over the registered drivers. The drivers sample their devices once a frame: at the first read of
// a mapping in that frame, or in LbInput's Update.
public class LbInput : MonoSingleton<LbInput>
{
	public enum Gesture
	{
		None,
		Pressed,
		Held,
		Released,
		Tap,
		DoubleTap,
		Drag,
		Swipe,
		Reserved08,
		Reserved09,
		Reserved10,
		Reserved11,
		Reserved12,
		Reserved13
	}

	public enum DeviceType
	{
		MultiTouch,
		Mouse,
		Gamepad
	}

	[System.Serializable]
	public class cGestureSensitivity
	{
		public float mTimeMax = float.MaxValue;		// seconds held (Tap, Swipe); seconds between tap-downs (DoubleTap)
		public float mDistanceMin;					// screen-normalised movement (Drag, Swipe)
		public float mDistanceMax = float.MaxValue;	// screen-normalised movement (Tap)
	}

	public struct tControlMapping
	{
		public bool mbTouch;
		public KeyCode mKey;
		public Gesture mGesture;
		public Rect mRegion;
		public LbInputButton mButtonResult;
	}

	/// <summary>
	/// Must equal the number of Gesture members, since the sensitivity table is indexed by
	/// (int)gesture.
	/// </summary>
	private const int mcGestureCount = 14;

	/// <summary>
	/// One slot per DeviceType, indexed by its int value; registering the same type again replaces
	/// the driver there.
	/// </summary>
	private LbInputDriver[] mDrivers = new LbInputDriver[3];
	private Dictionary<string, tControlMapping> mMappings = new Dictionary<string, tControlMapping>();
	private Dictionary<string, string> mAxisMappings = new Dictionary<string, string>();
	/// <summary>
	/// Each gesture keeps these defaults until SetGestureSensitivity replaces its entry; a null
	/// sensitivity is ignored.
	/// </summary>
	private cGestureSensitivity[] mSensitivity = DefaultSensitivity();
	/// <summary>
	/// Starts at -1 so the first Update of any frame samples the drivers.
	/// </summary>
	private int mFrameSampled = -1;

	public static cGestureSensitivity GetGestureSensitivity( Gesture gesture )
	{
		return( Instance.mSensitivity[(int)gesture] );
	}

	public bool MultiTouchEnabled()
	{
		return( Input.touchSupported );
	}

	public void RegisterDriver( DeviceType type, LbInputDriver driver )
	{
		mDrivers[(int)type] = driver;
		driver.Init();
	}

	public void AddTouchMapping( string name, Gesture gesture, Rect region )
	{
		tControlMapping mapping = new tControlMapping();
		mapping.mbTouch = true;
		mapping.mGesture = gesture;
		mapping.mRegion = region;
		mMappings[name] = mapping;
	}

	public void AddButtonMapping( string name, KeyCode key, Gesture gesture, Rect region )
	{
		tControlMapping mapping = new tControlMapping();
		mapping.mKey = key;
		mapping.mGesture = gesture;
		mapping.mRegion = region;
		mMappings[name] = mapping;
	}

	public void AddAxisMapping( string name, string axisName )
	{
		mAxisMappings[name] = axisName;
	}

	public void SetGestureSensitivity( Gesture gesture, cGestureSensitivity sensitivity )
	{
		if( sensitivity != null ) {
			mSensitivity[(int)gesture] = sensitivity;
		}
	}

	// True when the named mapping's gesture is signalled this frame inside its region; mButtonResult is the button or touch
	public bool GetSignaledInputData( string name, out tControlMapping mapping )
	{
		// Samples the drivers before reading so gestures reflect this frame; later calls in the
		// same frame return at once.
		Update();
		if( mMappings.TryGetValue( name, out mapping ) ) {
			// Drivers are tried in MultiTouch, Mouse, Gamepad order and the first match wins.
			// mapping is a struct copy, so mButtonResult is set only on the caller's copy.
			foreach( LbInputDriver driver in mDrivers ) {
				if( driver == null ) { continue; }

				if( mapping.mbTouch ) {
					for( int i=0; i<driver.GetSysTouchCountMax(); ++i ) {
						LbInputButton touch = driver.GetTouchAsButton( i );
						// The region is in screen-normalised units with a bottom-left origin:
						// Rect(0, 0, 0.5, 1) accepts only the left half of the screen.
						if( touch.IsGestureSignaled( mapping.mGesture ) && mapping.mRegion.Contains( touch.PosNrml() ) ) {
							mapping.mButtonResult = touch;
							return( true );
						}
					}
				}
				else if( driver.IsButtonGestureSignaled( mapping.mKey, mapping.mGesture ) ) {
					LbInputButton button = driver.GetButton( mapping.mKey );
					if( mapping.mRegion.Contains( button.PosNrml() ) ) {
						mapping.mButtonResult = button;
						return( true );
					}
				}
			}
		}

		return( false );
	}

	public float GetAxisInputData( string name )
	{
		string axisName;
		float value = 0.0f;
		if( mAxisMappings.TryGetValue( name, out axisName ) ) {
			foreach( LbInputDriver driver in mDrivers ) {
				// The first driver that gives a nonzero value wins; later drivers are still
				// visited but not read.
				if( driver != null && value == 0.0f ) {
					value = driver.GetAxis( axisName );
				}
			}
		}

		return( value );
	}

	void Update()
	{
		if( mFrameSampled == Time.frameCount ) { return; }
		mFrameSampled = Time.frameCount;
		foreach( LbInputDriver driver in mDrivers ) {
			if( driver != null ) {
				driver.FixedUpdate();
			}
		}
	}

	private static cGestureSensitivity[] DefaultSensitivity()
	{
		cGestureSensitivity[] table = new cGestureSensitivity[mcGestureCount];
		for( int i=0; i<mcGestureCount; ++i ) { table[i] = new cGestureSensitivity(); }

		// A tap is a release within 0.3 s of going down that moved at most 0.03 of the screen; a
		// touch held 0.4 s is no tap.
		table[(int)Gesture.Tap].mTimeMax = 0.3f;
		table[(int)Gesture.Tap].mDistanceMax = 0.03f;
		table[(int)Gesture.DoubleTap].mTimeMax = 0.5f;
		table[(int)Gesture.Drag].mDistanceMin = 0.03f;
		table[(int)Gesture.Swipe].mTimeMax = 1.0f;
		table[(int)Gesture.Swipe].mDistanceMin = 0.05f;
		return( table );
	}
}

// Stand-in for UnityEngine: Input, fed from outside (host or test); a change fed shows as Down/Up for exactly the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> msFed = new HashSet<KeyCode>();
		static HashSet<KeyCode> msNow = new HashSet<KeyCode>();
		static HashSet<KeyCode> msPrev = new HashSet<KeyCode>();
		static Vector3 msFedMouse;
		static Touch[] msFedTouches = new Touch[0];

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				msFed.Add(key);
			else
				msFed.Remove(key);
		}

		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetMousePosition(Vector3 position) { msFedMouse = position; }
		public static void SetTouches(params Touch[] touches) { msFedTouches = touches; }

		internal static void NextFrame()
		{
			msPrev = msNow;
			msNow = new HashSet<KeyCode>(msFed);
			mousePosition = msFedMouse;
			touches = msFedTouches;
		}

		internal static void Reset()
		{
			msFed.Clear();
			msNow = new HashSet<KeyCode>();
			msPrev = new HashSet<KeyCode>();
			msFedMouse = Vector3.zero;
			msFedTouches = new Touch[0];
			touchSupported = false;
			NextFrame();
		}

		public static bool GetKey(KeyCode key) { return msNow.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return msNow.Contains(key) && !msPrev.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !msNow.Contains(key) && msPrev.Contains(key); }
		public static bool anyKey { get { return msNow.Count > 0; } }
		public static bool anyKeyDown { get { return !msNow.IsSubsetOf(msPrev); } }

		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		/// <summary>
		/// Settable here; Unity's touchSupported is read-only.
		/// </summary>
		public static bool touchSupported { get; set; }
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static float GetAxisRaw(string axisName)
		{
			// Arrow keys only; Unity's default axes also read A/D and W/S.
			if (axisName == "Horizontal")
				return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
			if (axisName == "Vertical")
				return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}

		/// <summary>
		/// No smoothing here, unlike Unity's GetAxis, which eases keyboard input over frames.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
	}
}

// Stand-in for Unity's Input (UnityEngine): keys, arrow-key axes, mouse, touches and acceleration, set by the start.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Moved = 1
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
		static Vector3 accel;
		static Touch[] currentTouches = new Touch[0];
		static Vector3 mouse;

		// The start's side: a key goes down or up; GetKeyDown / GetKeyUp answer true for the one frame after.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key))
			{
				pressed.Add(key);
			}
			else if (!down && held.Remove(key))
			{
				released.Add(key);
			}
		}

		public static void SetAcceleration(Vector3 acceleration)
		{
			accel = acceleration;
		}

		public static void SetTouches(Touch[] touches)
		{
			currentTouches = touches ?? new Touch[0];
		}

		internal static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			pressed.Clear();
			released.Clear();
			accel = Vector3.zero;
			currentTouches = new Touch[0];
			mouse = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

		// Horizontal: left/right arrows; Vertical: down/up arrows; -1, 0 or 1.
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return Axis(KeyCode.LeftArrow, KeyCode.RightArrow);
				case "Vertical": return Axis(KeyCode.DownArrow, KeyCode.UpArrow);
				default: return 0f;
			}
		}

		static float Axis(KeyCode negative, KeyCode positive)
		{
			return (GetKey(positive) ? 1f : 0f) - (GetKey(negative) ? 1f : 0f);
		}

		public static Vector3 acceleration { get { return accel; } }
		public static Vector3 mousePosition { get { return mouse; } }
		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
		public static int touchCount { get { return currentTouches.Length; } }

		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}

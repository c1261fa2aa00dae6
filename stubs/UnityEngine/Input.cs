// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode; the start feeds keys and the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// keys as (int)KeyCode, mouse buttons as -1 - button
		private static HashSet<int> _held = new HashSet<int>(), _frame = new HashSet<int>(), _prev = new HashSet<int>();
		private static Vector3 _mouse;

		public static bool multiTouchEnabled { get; set; }
		public static bool simulateMouseWithTouches { get; set; }
		/// <summary>
		/// Always empty here; Unity lists the touches of the current frame.
		/// </summary>
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Vector3 mousePosition { get { return _mouse; } }

		public static bool GetKey(KeyCode key) { return _frame.Contains((int)key); }
		public static bool GetKeyDown(KeyCode key) { return _frame.Contains((int)key) && !_prev.Contains((int)key); }
		public static bool GetKeyUp(KeyCode key) { return !_frame.Contains((int)key) && _prev.Contains((int)key); }
		public static bool GetMouseButtonDown(int button) { return _frame.Contains(-1 - button) && !_prev.Contains(-1 - button); }
		public static bool GetMouseButtonUp(int button) { return !_frame.Contains(-1 - button) && _prev.Contains(-1 - button); }
		/// <summary>
		/// Always false here, and GetAxisRaw is always 0, for any name; Unity reads the Input
		/// Manager and throws for a name that is not set up.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return false; }
		public static float GetAxisRaw(string axisName) { return 0f; }

		public static void SetKey(KeyCode key, bool held) { _set((int)key, held); }
		public static void SetMouseButton(int button, bool held) { _set(-1 - button, held); }
		public static void SetMousePosition(float x, float y) { _mouse = new Vector3(x, y, 0f); }

		private static void _set(int pId, bool pHeld) { if (pHeld) _held.Add(pId); else _held.Remove(pId); }

		internal static void BeginFrame() { _frame = new HashSet<int>(_held); }
		internal static void EndFrame() { _prev = _frame; }
	}

	public struct Touch
	{
		public int fingerId { get; }
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32, Quote = 39, Comma = 44, Period = 46,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, LeftBracket = 91, RightBracket = 93, BackQuote = 96,
		A = 97, D = 100, E, F, G, H, J = 106, O = 111, P, Q, R, S, T, U, W = 119, Y = 121, Z,
		Keypad1 = 257, Keypad2, Keypad4 = 260, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl
	}
}

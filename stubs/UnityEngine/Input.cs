// Part of the Unity engine stand-in: Input (touches, mouse and keys; the player sets their state between frames).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Input is whatever the player writes into these fields between frames, not device state as in
	/// Unity, and EndFrame clears the Down/Up sets afterwards.
	/// </summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		// state for the current frame, set by the player before a frame runs
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static readonly HashSet<int> MouseButtonsHeld = new HashSet<int>();
		public static readonly HashSet<int> MouseButtonsDown = new HashSet<int>();
		public static readonly HashSet<int> MouseButtonsUp = new HashSet<int>();
		public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Length; } }
		public static bool touchSupported { get { return true; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return MouseButtonsHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return MouseButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return MouseButtonsUp.Contains(button); }
		public static bool GetKey(KeyCode key) { return KeysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return KeysUp.Contains(key); }
		public static bool anyKey { get { return KeysHeld.Count > 0 || MouseButtonsHeld.Count > 0; } }
		public static bool anyKeyDown { get { return KeysDown.Count > 0 || MouseButtonsDown.Count > 0; } }
		/// <summary>
		/// Always 0 here for any name, unlike Unity, which reads the axis and throws for a name
		/// that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		public static string inputString { get; set; } = string.Empty;

		// clears the one-frame states (Down/Up, ended touches) after a frame
		public static void EndFrame()
		{
			MouseButtonsDown.Clear(); MouseButtonsUp.Clear(); KeysDown.Clear(); KeysUp.Clear();
			touches = touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled).ToArray();
		}
	}
}

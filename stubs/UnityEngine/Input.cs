// Stand-in of the Unity engine (not Unity): Input (mouse, keys, touches), mouse and keys set by the host through
// Host.Tap, MouseDown, MouseUp and PressKey for the next frame (no touches); Touch, TouchPhase, KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static Vector3 mousePos;
		internal static readonly bool[] down = new bool[3];
		internal static readonly bool[] up = new bool[3];
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly List<Action> queued = new List<Action>();

		public static Vector3 mousePosition { get { return mousePos; } }
		// The host gives no touches: taps come as the mouse, as in the editor.
		public static int touchCount { get { return 0; } }

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < 3 && down[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < 3 && up[button];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		internal static void Queue(Action action)
		{
			queued.Add(action);
		}

		internal static void BeginFrame()
		{
			foreach (Action a in queued)
				a();
			queued.Clear();
		}

		internal static void EndFrame()
		{
			Array.Clear(down, 0, down.Length);
			Array.Clear(up, 0, up.Length);
			keysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			queued.Clear();
			mousePos = Vector3.zero;
		}
	}

	public struct Touch
	{
		public TouchPhase phase { get { return default(TouchPhase); } }
	}

	public enum TouchPhase
	{
		Began,
		Moved
	}

	public enum KeyCode
	{
		Escape = 27
	}
}

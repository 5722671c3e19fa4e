// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode (engine not available here; the host feeds each frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		private static Touch[] _touches = Array.Empty<Touch>();
		private static bool _mouseHeld;
		private static bool _mouseHeldBefore;

		/// <summary>
		/// Fixed at true in this stub, while Unity reports whether the device actually supports
		/// touch or has a mouse.
		/// </summary>
		public static bool touchSupported => true;
		public static bool mousePresent => true;
		public static int touchCount => _touches.Length;
		public static Vector3 mousePosition { get; private set; }

		public static Touch GetTouch(int index) => _touches[index];
		public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);
		/// <summary>
		/// Only button 0 exists here, so any other button always reads false, while Unity also
		/// tracks buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && _mouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && _mouseHeld && !_mouseHeldBefore;
		public static bool GetMouseButtonUp(int button) => button == 0 && !_mouseHeld && _mouseHeldBefore;

		internal static void BeginFrame(ICollection<KeyCode> keysDown, bool mouseHeld, Vector3 mousePosition, Touch[] touches)
		{
			_keysDown.Clear();
			if (keysDown != null)
			{
				_keysDown.UnionWith(keysDown);
			}
			_mouseHeldBefore = _mouseHeld;
			_mouseHeld = mouseHeld;
			Input.mousePosition = mousePosition;
			_touches = touches ?? Array.Empty<Touch>();
		}

		internal static void ResetState()
		{
			_keysDown.Clear();
			_mouseHeld = _mouseHeldBefore = false;
			mousePosition = Vector3.zero;
			_touches = Array.Empty<Touch>();
		}
	}
}

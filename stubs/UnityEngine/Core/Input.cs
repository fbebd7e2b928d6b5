// Stand-in for UnityEngine.Input: answers from the key and mouse state the host set for this frame (UnityStandIn.Engine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// State of the current frame.
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static Vector3 s_MousePosition;
		static Vector3 s_LastMousePosition;
		static Vector2 s_ScrollDelta;

		// Requests for the next frame.
		static readonly List<KeyValuePair<KeyCode, bool>> s_Pending = new List<KeyValuePair<KeyCode, bool>>();
		static readonly HashSet<KeyCode> s_ReleaseNext = new HashSet<KeyCode>();
		static Vector2 s_PendingScroll;

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static Vector2 mouseScrollDelta { get { return s_ScrollDelta; } }

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		// The default input manager's buttons.
		static KeyCode[] ButtonKeys(string buttonName)
		{
			switch (buttonName)
			{
				case "Fire1": return new[] { KeyCode.Mouse0, KeyCode.LeftControl };
				case "Fire2": return new[] { KeyCode.Mouse1, KeyCode.LeftAlt };
				case "Fire3": return new[] { KeyCode.Mouse2, KeyCode.LeftShift };
				case "Jump": return new[] { KeyCode.Space };
				case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
				case "Cancel": return new[] { KeyCode.Escape };
				default: throw new ArgumentException("Input Button " + buttonName + " is not setup.");
			}
		}

		/// <summary>
		/// Unity's default buttons also answer to joystick buttons; in this stub only the keys and
		/// mouse buttons listed in ButtonKeys count.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return Array.Exists(ButtonKeys(buttonName), GetKeyDown); }

		// No smoothing: the same as GetAxisRaw.
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal":
					return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
				case "Vertical":
					return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
				case "Mouse X":
					return (s_MousePosition.x - s_LastMousePosition.x) * 0.1f;
				case "Mouse Y":
					return (s_MousePosition.y - s_LastMousePosition.y) * 0.1f;
				case "Mouse ScrollWheel":
					return s_ScrollDelta.y * 0.1f;
				default:
					throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			}
		}

		// Unity's key names: "a", "1", "space", "left shift", "up", "f1", "[1]", "mouse 0"...
		static KeyCode KeyFromName(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Input Key named: " + name + " is unknown");
			var n = name.ToLowerInvariant();
			if (n.Length == 1)
			{
				char ch = n[0];
				if (ch >= 'a' && ch <= 'z') return KeyCode.A + (ch - 'a');
				if (ch >= '0' && ch <= '9') return KeyCode.Alpha0 + (ch - '0');
				return (KeyCode)ch;
			}
			if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1]))
				return KeyCode.Keypad0 + (n[1] - '0');
			// A name such as "mouse x" makes int.Parse throw a FormatException here, while Unity
			// answers every unknown key name with an ArgumentException.
			if (n.StartsWith("mouse "))
				return KeyCode.Mouse0 + int.Parse(n.Substring(6));
			if (n[0] == 'f' && int.TryParse(n.Substring(1), out int f) && f >= 1 && f <= 15)
				return KeyCode.F1 + (f - 1);
			switch (n)
			{
				case "space": return KeyCode.Space;
				case "escape": return KeyCode.Escape;
				case "return": case "enter": return KeyCode.Return;
				case "tab": return KeyCode.Tab;
				case "backspace": return KeyCode.Backspace;
				case "delete": return KeyCode.Delete;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
				case "insert": return KeyCode.Insert;
				case "home": return KeyCode.Home;
				case "end": return KeyCode.End;
				case "page up": return KeyCode.PageUp;
				case "page down": return KeyCode.PageDown;
			}
			// Names Unity knows that this list lacks, such as "caps lock" or "numlock", end in
			// this ArgumentException, while Unity accepts them.
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// ---- driven by UnityStandIn.Engine ----

		internal static void QueuePress(KeyCode key)
		{
			s_Pending.Add(new KeyValuePair<KeyCode, bool>(key, true));
			s_ReleaseNext.Add(key);
		}

		internal static void QueueHold(KeyCode key)
		{
			s_Pending.Add(new KeyValuePair<KeyCode, bool>(key, true));
			s_ReleaseNext.Remove(key);
		}

		internal static void QueueRelease(KeyCode key)
		{
			s_Pending.Add(new KeyValuePair<KeyCode, bool>(key, false));
		}

		internal static void SetMousePosition(Vector3 position) { s_MousePosition = position; }

		internal static void QueueScroll(float y) { s_PendingScroll.y += y; }

		// Start of a frame: apply what the host asked for.
		internal static void BeginFrame()
		{
			foreach (var kv in s_Pending)
			{
				if (kv.Value)
				{
					if (s_Held.Add(kv.Key))
						s_Down.Add(kv.Key);
				}
				else if (s_Held.Remove(kv.Key))
					s_Up.Add(kv.Key);
			}
			s_Pending.Clear();
			s_ScrollDelta = s_PendingScroll;
			s_PendingScroll = Vector2.zero;
		}

		// End of a frame: edges reset; a pressed key is let go on the next frame.
		internal static void EndFrame()
		{
			s_Down.Clear();
			s_Up.Clear();
			foreach (var k in s_ReleaseNext)
				s_Pending.Add(new KeyValuePair<KeyCode, bool>(k, false));
			s_ReleaseNext.Clear();
			s_LastMousePosition = s_MousePosition;
			s_ScrollDelta = Vector2.zero;
		}

		internal static void Reset()
		{
			s_Held.Clear(); s_Down.Clear(); s_Up.Clear();
			s_Pending.Clear(); s_ReleaseNext.Clear();
			s_MousePosition = s_LastMousePosition = Vector3.zero;
			s_ScrollDelta = s_PendingScroll = Vector2.zero;
		}
	}
}

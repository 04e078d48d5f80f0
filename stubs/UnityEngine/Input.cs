// Stand-in for UnityEngine.Input (keys, buttons, axes, mouse and touches), written from the game's calls.
// The host feeds it (SetKey, SetAxis, SetButton, SetMouseButton, mousePosition, acceleration, SetTouches); the engine's frame
// loop calls EndFrame() after each frame, so a key's down/up edge is seen for exactly one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> buttons = new HashSet<string>();
		static Touch[] mTouches = new Touch[0];
		static string[] joystickNames = new string[0];

		/// <summary>Mouse position in pixels, origin at the bottom left of the screen.</summary>
		public static Vector3 mousePosition { get; set; }
		/// <summary>The device's tilt in g (x to the right, y up, z out of the screen); set by the host.</summary>
		public static Vector3 acceleration { get; set; }

		// ---- fed by the host ----
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key)) pressed.Add(key);
			else if (!down && held.Remove(key)) released.Add(key);
		}
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = Mathf.Clamp(value, -1f, 1f); }
		public static void SetButton(string buttonName, bool down)
		{
			if (down) buttons.Add(buttonName); else buttons.Remove(buttonName);
		}
		public static void SetTouches(params Touch[] current) { mTouches = current ?? new Touch[0]; }
		public static void SetJoystickNames(params string[] names) { joystickNames = names ?? new string[0]; }

		/// <summary>Ends the frame: this frame's down/up edges are over.</summary>
		public static void EndFrame()
		{
			pressed.Clear(); released.Clear();
		}
		/// <summary>Releases everything (a fresh start for a test or a new run).</summary>
		public static void ResetAll()
		{
			EndFrame(); held.Clear(); axes.Clear(); buttons.Clear();
			mTouches = new Touch[0]; mousePosition = Vector3.zero; acceleration = Vector3.zero;
		}

		// ---- read by the game ----
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

		/// <summary>The axis the host set; "Horizontal"/"Vertical" otherwise follow the arrow keys and WASD.</summary>
		public static float GetAxis(string axisName)
		{
			float v;
			if (axes.TryGetValue(axisName, out v)) return v;
			if (axisName == "Horizontal") return KeyAxis(KeyCode.RightArrow, KeyCode.D) - KeyAxis(KeyCode.LeftArrow, KeyCode.A);
			if (axisName == "Vertical") return KeyAxis(KeyCode.UpArrow, KeyCode.W) - KeyAxis(KeyCode.DownArrow, KeyCode.S);
			return 0f;
		}
		static float KeyAxis(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }

		public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }
		public static Touch[] touches { get { return (Touch[])mTouches.Clone(); } }
		public static int touchCount { get { return mTouches.Length; } }

		/// <summary>Key names as the engine writes them: "a", "1", "[1]", "left shift", "up", "mouse 0", "joystick button 0".</summary>
		static KeyCode KeyFromName(string name)
		{
			string n = (name ?? "").Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "enter": return KeyCode.KeypadEnter;
			}
			KeyCode k;
			if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}
}

// Stand-in for Unity's Input, KeyCode, Touch, TouchPhase, DeviceOrientation and AndroidInput: input state fed by the host and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly bool[] mouse = new bool[7], mouseDown = new bool[7], mouseUp = new bool[7];
		static Vector3 mousePos;
		static Touch[] touchList = new Touch[0];
		static string[] joysticks = new string[0];
		static DeviceOrientation orientation = DeviceOrientation.Unknown;

		// ---------- feeder (host and tests) ----------

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && keys.Add(key))
				keysDown.Add(key);
			else if (!down)
				keys.Remove(key);
		}

		public static void SetButton(string name, bool down)
		{
			if (down && buttons.Add(name))
				buttonsDown.Add(name);
			else if (!down && buttons.Remove(name))
				buttonsUp.Add(name);
		}

		public static void SetAxis(string name, float value)
		{
			axes[name] = value;
		}

		public static void SetMouse(Vector3 position, int button, bool down)
		{
			mousePos = position;
			if (button < 0 || button >= mouse.Length || mouse[button] == down)
				return;
			mouse[button] = down;
			SetKey(KeyCode.Mouse0 + button, down);
			if (down)
				mouseDown[button] = true;
			else
				mouseUp[button] = true;
		}

		// One finger on the screen in a phase, or none; the mouse position follows it, as Unity's does on a touch screen.
		public static void SetTouch(Vector3 position, TouchPhase? phase)
		{
			mousePos = position;
			touchList = phase == null ? new Touch[0] : new[] { new Touch { position = position, phase = phase.Value } };
		}

		public static void SetJoystickNames(string[] names)
		{
			joysticks = names ?? new string[0];
		}

		public static void SetDeviceOrientation(DeviceOrientation value)
		{
			orientation = value;
		}

		// "down"/"up" edges last for the frame after the change
		internal static void EndFrame()
		{
			keysDown.Clear();
			buttonsDown.Clear();
			buttonsUp.Clear();
			Array.Clear(mouseDown, 0, mouseDown.Length);
			Array.Clear(mouseUp, 0, mouseUp.Length);
		}

		internal static void ResetAll()
		{
			EndFrame();
			keys.Clear();
			buttons.Clear();
			axes.Clear();
			Array.Clear(mouse, 0, mouse.Length);
			mousePos = Vector3.zero;
			touchList = new Touch[0];
			joysticks = new string[0];
			orientation = DeviceOrientation.Unknown;
		}

		// ---------- Unity's API ----------

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(string name) { return keysDown.Contains(KeyFromName(name)); }
		/// <summary>
		/// This and the other button reads return false for a name that was never fed, unlike
		/// Unity, which throws an ArgumentException for a button not set up in the input settings.
		/// </summary>
		public static bool GetButton(string name) { return buttons.Contains(name); }
		// Unity's default input settings also give "Fire1" to a pad's button 0
		public static bool GetButtonDown(string name) { return buttonsDown.Contains(name) || name == "Fire1" && keysDown.Contains(KeyCode.JoystickButton0); }
		public static bool GetButtonUp(string name) { return buttonsUp.Contains(name); }
		public static bool GetMouseButton(int button) { return button >= 0 && button < mouse.Length && mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < mouse.Length && mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < mouse.Length && mouseUp[button]; }

		/// <summary>
		/// An axis that was never set reads as 0 here, unlike Unity, which throws an
		/// ArgumentException for an axis not set up in the input settings.
		/// </summary>
		public static float GetAxis(string name)
		{
			float v;
			return axes.TryGetValue(name, out v) ? v : 0f;
		}

		/// <summary>
		/// Returns the same fed value as GetAxis; Unity's GetAxis is smoothed toward the raw value,
		/// so in this stub the two never differ.
		/// </summary>
		public static float GetAxisRaw(string name)
		{
			return GetAxis(name);
		}

		public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
		public static Vector3 mousePosition { get { return mousePos; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static DeviceOrientation deviceOrientation { get { return orientation; } }

		// Unity's key names: "a", "1", "escape", "space", "return", "up", "f1", "left shift", "joystick button 0", "joystick 1 button 0", "mouse 0"
		internal static KeyCode KeyFromName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
				return (KeyCode)n[0];
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
				return KeyCode.Alpha0 + (n[0] - '0');
			if (n.StartsWith("[") && n.EndsWith("]") && n.Length == 3 && char.IsDigit(n[1]))
				return KeyCode.Keypad0 + (n[1] - '0');
			// Names not handled by this switch or the patterns below throw here even where Unity
			// accepts them, such as "insert", "home" or "page up".
			switch (n)
			{
				case "escape": return KeyCode.Escape;
				case "space": return KeyCode.Space;
				case "return": return KeyCode.Return;
				case "enter": return KeyCode.KeypadEnter;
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
			}
			var words = n.Split(' ');
			int num;
			if (n.StartsWith("f") && int.TryParse(n.Substring(1), out num) && num >= 1 && num <= 15)
				return KeyCode.F1 + (num - 1);
			if (words.Length == 2 && words[0] == "mouse" && int.TryParse(words[1], out num))
				return KeyCode.Mouse0 + num;
			if (words.Length == 3 && words[0] == "joystick" && words[1] == "button" && int.TryParse(words[2], out num))
				return KeyCode.JoystickButton0 + num;
			int stick;
			if (words.Length == 4 && words[0] == "joystick" && int.TryParse(words[1], out stick) && words[2] == "button" && int.TryParse(words[3], out num))
				return KeyCode.Joystick1Button0 + (stick - 1) * 20 + num;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		FaceUp = 5,
		FaceDown = 6
	}

	public sealed class AndroidInput
	{
		/// <summary>
		/// Always 0 in this stub, whereas Unity reports the touches on an Android device's
		/// secondary touchpad.
		/// </summary>
		public static int touchCountSecondary { get { return 0; } }

		public static Touch GetSecondaryTouch(int index)
		{
			throw new IndexOutOfRangeException("no secondary touch " + index);
		}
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
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
		JoystickButton16 = 346,
		JoystickButton17 = 347,
		JoystickButton18 = 348,
		JoystickButton19 = 349,
		Joystick1Button0 = 350,
		Joystick1Button1 = 351,
		Joystick1Button2 = 352,
		Joystick1Button3 = 353,
		Joystick1Button4 = 354,
		Joystick1Button5 = 355,
		Joystick1Button6 = 356,
		Joystick1Button7 = 357,
		Joystick1Button8 = 358,
		Joystick1Button9 = 359,
		Joystick1Button10 = 360,
		Joystick1Button11 = 361,
		Joystick1Button12 = 362,
		Joystick1Button13 = 363,
		Joystick1Button14 = 364,
		Joystick1Button15 = 365,
		Joystick1Button16 = 366,
		Joystick1Button17 = 367,
		Joystick1Button18 = 368,
		Joystick1Button19 = 369,
		Joystick2Button0 = 370,
		Joystick2Button1 = 371,
		Joystick2Button2 = 372,
		Joystick2Button3 = 373,
		Joystick2Button4 = 374,
		Joystick2Button5 = 375,
		Joystick2Button6 = 376,
		Joystick2Button7 = 377,
		Joystick2Button8 = 378,
		Joystick2Button9 = 379,
		Joystick2Button10 = 380,
		Joystick2Button11 = 381,
		Joystick2Button12 = 382,
		Joystick2Button13 = 383,
		Joystick2Button14 = 384,
		Joystick2Button15 = 385,
		Joystick2Button16 = 386,
		Joystick2Button17 = 387,
		Joystick2Button18 = 388,
		Joystick2Button19 = 389,
	}
}

// Stand-in for the Unity engine (UnityEngine): Input (fed by the host), KeyCode, Touch, TouchPhase. Plain, for running the game's scripts off-engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7,
		JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15
	}

	// The host sets the state; it applies from the next frame (BeginFrame), and Down/Up are the change since the previous frame.
	public class Input
	{
		static Vector3 s_FedMouse, s_Mouse;
		static readonly HashSet<KeyCode> s_Fed = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Now = new HashSet<KeyCode>(), s_Prev = new HashSet<KeyCode>();
		static Touch[] s_FedTouches = new Touch[0], s_Touches = new Touch[0];
		/// <summary>
		/// Stored only: the touch count and list are not cut to one touch when false, as they are
		/// in Unity.
		/// </summary>
		public static bool multiTouchEnabled = true;

		public static void SetMousePosition(Vector3 screenPos) { s_FedMouse = screenPos; }
		public static void SetMouseButton(int button, bool pressed) { SetKey(KeyCode.Mouse0 + button, pressed); }
		public static void SetKey(KeyCode key, bool pressed) { if (pressed) s_Fed.Add(key); else s_Fed.Remove(key); }
		public static void SetTouches(params Touch[] touches) { s_FedTouches = (Touch[])touches.Clone(); }

		internal static void BeginFrame()
		{
			s_Prev = s_Now;
			s_Now = new HashSet<KeyCode>(s_Fed);
			s_Mouse = s_FedMouse;
			s_Touches = s_FedTouches;
			// Only OnMouseDown is sent here; Unity's other mouse messages, such as OnMouseUp and
			// OnMouseEnter, never arrive.
			if (!GetMouseButtonDown(0)) return;
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(s_Mouse), out hit, cam.farClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers))
				Messages.SendToGameObject(hit.collider.gameObject, "OnMouseDown", null);
		}
		internal static void ResetState()
		{
			s_Fed.Clear(); s_Now.Clear(); s_Prev.Clear();
			s_FedMouse = s_Mouse = Vector3.zero;
			s_FedTouches = s_Touches = new Touch[0];
			multiTouchEnabled = true;
		}

		public static Vector3 mousePosition { get { return s_Mouse; } }
		/// <summary>
		/// Always zero in this stub; Unity reports the device accelerometer.
		/// </summary>
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Prev.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Prev.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		// The named buttons the game reads; others are not pressed.
		static KeyCode[] Buttons(string name) { return name == "Jump" ? new[] { KeyCode.Space } : name == "ResetObject" ? new[] { KeyCode.R } : new KeyCode[0]; }
		public static bool GetButton(string buttonName) { foreach (var k in Buttons(buttonName)) if (GetKey(k)) return true; return false; }
		public static bool GetButtonDown(string buttonName) { foreach (var k in Buttons(buttonName)) if (GetKeyDown(k)) return true; return false; }
		public static bool GetButtonUp(string buttonName) { foreach (var k in Buttons(buttonName)) if (GetKeyUp(k)) return true; return false; }

		// Keyboard axes are read raw (no smoothing); the mouse axes are 0.
		public static float GetAxisRaw(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal": return Pair(KeyCode.RightArrow, KeyCode.D) - Pair(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Pair(KeyCode.UpArrow, KeyCode.W) - Pair(KeyCode.DownArrow, KeyCode.S);
				default: return 0f;
			}
		}
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		static float Pair(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }
	}
}

// Stand-in for UnityEngine.Input: keyboard, mouse and touch state that the host sets through the
// Set* methods; the Down/Up edges are computed once per frame by Host.Step.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Key codes, with Unity's numbering.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Space = 32,
		Minus = 45,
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
		Equals = 61,
		A = 97,
		C = 99,
		D = 100,
		E = 101,
		S = 115,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F12 = 293,
		RightShift = 303,
		LeftShift = 304
	}

	/// <summary>
	/// The phase of a touch in the current frame.
	/// </summary>
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>
	/// One finger on the screen.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }

		public int tapCount { get; set; }
	}

	/// <summary>
	/// Input state. Keys, mouse buttons and the mouse position hold until the host changes them;
	/// axes and touches set by the host apply to the next frame only.
	/// </summary>
	public static class Input
	{
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		private static readonly bool[] buttons = new bool[3];
		private static readonly bool[] buttonsLastFrame = new bool[3];
		private static readonly bool[] buttonsDown = new bool[3];
		private static readonly bool[] buttonsUp = new bool[3];
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static readonly Dictionary<string, float> nextAxes = new Dictionary<string, float>();
		private static Touch[] currentTouches = new Touch[0];
		private static Touch[] nextTouches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }

		public static bool multiTouchEnabled { get; set; } = true;

		public static Touch[] touches
		{
			get { return (Touch[])currentTouches.Clone(); }
		}

		public static int touchCount
		{
			get { return currentTouches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return currentTouches[index];
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return up.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return buttons[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return buttonsDown[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return buttonsUp[button];
		}

		/// <summary>
		/// The value of a named axis ("Mouse X", "Mouse Y", "Mouse ScrollWheel", ...) in this frame.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		/// <summary>
		/// Presses (true) or releases (false) a key from the next frame on.
		/// </summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed)
			{
				held.Add(key);
			}
			else
			{
				held.Remove(key);
			}
		}

		/// <summary>
		/// Presses or releases a mouse button (0 left, 1 right, 2 middle) from the next frame on.
		/// </summary>
		public static void SetMouseButton(int button, bool pressed)
		{
			buttons[button] = pressed;
		}

		public static void SetMousePosition(Vector3 position)
		{
			mousePosition = position;
		}

		/// <summary>
		/// Sets an axis value for the next frame.
		/// </summary>
		public static void SetAxis(string axisName, float value)
		{
			nextAxes[axisName] = value;
		}

		/// <summary>
		/// Sets the touches of the next frame.
		/// </summary>
		public static void SetTouches(params Touch[] touches)
		{
			nextTouches = touches ?? new Touch[0];
		}

		internal static void BeginFrame()
		{
			up.Clear();
			foreach (KeyCode key in heldLastFrame)
			{
				if (!held.Contains(key))
				{
					up.Add(key);
				}
			}
			heldLastFrame.Clear();
			heldLastFrame.UnionWith(held);
			for (int i = 0; i < buttons.Length; i++)
			{
				buttonsDown[i] = buttons[i] && !buttonsLastFrame[i];
				buttonsUp[i] = !buttons[i] && buttonsLastFrame[i];
				buttonsLastFrame[i] = buttons[i];
			}
			axes.Clear();
			foreach (KeyValuePair<string, float> axis in nextAxes)
			{
				axes[axis.Key] = axis.Value;
			}
			nextAxes.Clear();
			currentTouches = nextTouches;
			nextTouches = new Touch[0];
		}

		internal static void Reset()
		{
			held.Clear();
			heldLastFrame.Clear();
			up.Clear();
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i] = buttonsLastFrame[i] = buttonsDown[i] = buttonsUp[i] = false;
			}
			axes.Clear();
			nextAxes.Clear();
			currentTouches = nextTouches = new Touch[0];
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}
}

// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent, Event): nothing is
// drawn; controls return what they were given, a button reports a click only when the host set one,
// and a text field returns other text only when the host typed into it.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Where text sits in its rectangle.
	/// </summary>
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	/// <summary>
	/// Whether a control can take keyboard focus.
	/// </summary>
	public enum FocusType
	{
		Keyboard,
		Passive
	}

	/// <summary>
	/// The kind of a GUI event.
	/// </summary>
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		Repaint = 7,
		Layout = 8
	}

	/// <summary>
	/// The GUI event being handled: a repaint, or a mouse-up while a click set by the host is handled.
	/// </summary>
	public class Event
	{
		public static Event current { get; } = new Event();

		public EventType type
		{
			get { return GUI.HasClicks ? EventType.MouseUp : EventType.Repaint; }
		}

		public EventType GetTypeForControl(int controlID)
		{
			return this.type;
		}
	}

	/// <summary>
	/// Control ids of the immediate-mode GUI.
	/// </summary>
	public static class GUIUtility
	{
		private static int nextControlId;

		public static int GetControlID(FocusType focus)
		{
			return ++nextControlId;
		}
	}

	/// <summary>
	/// The text of a control.
	/// </summary>
	public class GUIContent
	{
		public string text;

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	/// <summary>
	/// Spacing around a control.
	/// </summary>
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;
	}

	/// <summary>
	/// The look of a control in one state.
	/// </summary>
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	/// <summary>
	/// The look of a control.
	/// </summary>
	public class GUIStyle
	{
		public TextAnchor alignment;
		public bool wordWrap;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState onHover = new GUIStyleState();
		public RectOffset padding = new RectOffset();

		/// <summary>
		/// The height of one line of text plus the padding (text is not wrapped here).
		/// </summary>
		public float CalcHeight(GUIContent content, float width)
		{
			return (this.fontSize > 0 ? this.fontSize : 13) + 3 + this.padding.top + this.padding.bottom;
		}
	}

	/// <summary>
	/// The styles of the GUI's controls.
	/// </summary>
	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle textArea = new GUIStyle();
	}

	/// <summary>
	/// The immediate-mode GUI. GUI.Button(rect, "Save") returns true in the frame after the host called
	/// GUI.SetClick("Save"); GUI.TextField(rect, "DialogID") returns "Cake" in the frame after the host
	/// called GUI.SetTyping("DialogID", "Cake").
	/// </summary>
	public static class GUI
	{
		private static readonly List<string> clicks = new List<string>();
		private static readonly List<string> nextClicks = new List<string>();
		private static readonly List<KeyValuePair<string, string>> typings = new List<KeyValuePair<string, string>>();
		private static readonly List<KeyValuePair<string, string>> nextTypings = new List<KeyValuePair<string, string>>();

		public static GUISkin skin { get; set; } = new GUISkin();

		public static bool enabled { get; set; } = true;

		public static Color color { get; set; } = Color.white;

		internal static bool HasClicks
		{
			get { return clicks.Count > 0; }
		}

		/// <summary>
		/// Clicks the control with this label (a button, or an entry of a selection grid) during the next frame's OnGUI.
		/// </summary>
		public static void SetClick(string label)
		{
			nextClicks.Add(label);
		}

		/// <summary>
		/// Types into a text field or area during the next frame's OnGUI: the first enabled one drawn
		/// that shows this text ("" for an empty one) returns the typed text instead, as if the player
		/// had replaced its text. Nothing is typed if no such field is drawn in that frame.
		/// </summary>
		public static void SetTyping(string shown, string typed)
		{
			nextTypings.Add(new KeyValuePair<string, string>(shown ?? string.Empty, typed ?? string.Empty));
		}

		public static bool Button(Rect position, string text)
		{
			return enabled && clicks.Remove(text);
		}

		public static bool Button(Rect position, GUIContent content)
		{
			return Button(position, content.text);
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
		{
			for (int i = 0; i < texts.Length; i++)
			{
				if (Button(position, texts[i]))
				{
					return i;
				}
			}
			return selected;
		}

		public static string TextField(Rect position, string text)
		{
			return Typed(text);
		}

		public static string TextArea(Rect position, string text)
		{
			return Typed(text);
		}

		/// <summary>
		/// The text a field showing this text returns: the typing set for it, which is then used up,
		/// or else the text itself.
		/// </summary>
		private static string Typed(string text)
		{
			if (enabled)
			{
				int index = typings.FindIndex(typing => typing.Key == (text ?? string.Empty));
				if (index >= 0)
				{
					string typed = typings[index].Value;
					typings.RemoveAt(index);
					return typed;
				}
			}
			return text;
		}

		public static void Box(Rect position, string text)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		/// <summary>
		/// Moves the clicks and typings set since the last frame into this frame (called at the start
		/// of OnGUI's turn).
		/// </summary>
		internal static void BeginFrame()
		{
			clicks.Clear();
			clicks.AddRange(nextClicks);
			nextClicks.Clear();
			typings.Clear();
			typings.AddRange(nextTypings);
			nextTypings.Clear();
		}

		internal static void EndFrame()
		{
			clicks.Clear();
			typings.Clear();
		}

		internal static void Reset()
		{
			clicks.Clear();
			nextClicks.Clear();
			typings.Clear();
			nextTypings.Clear();
			skin = new GUISkin();
			enabled = true;
			color = Color.white;
		}
	}
}

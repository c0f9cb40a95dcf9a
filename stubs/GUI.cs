// Stand-in for the Unity engine: immediate-mode GUI that draws nothing but records every call
// as a GuiItem (see Host.Drawn), with buttons, fields and keys fed by Host.PressButton, Host.Type
// and Host.PressKey.
using System.Globalization;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5,
		ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	/// <summary>During OnGUI, current is the key queued by Host.PressKey (a KeyUp) or a Repaint.</summary>
	public class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public char character;

		public Event() { }
		internal Event(EventType type) { this.type = type; }

		public static Event current;

		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

		internal static Event KeyUp(KeyCode key)
		{
			Event e = new Event(EventType.KeyUp);
			e.keyCode = key;
			return e;
		}

		public override string ToString() { return string.Format("Event:{0} {1}", type, keyCode); }
	}

	public class GUISkin : Object { }

	public class GUIContent
	{
		public string text;

		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin;
		public static int depth;
		public static Color color = Color.white;
		public static bool enabled = true;

		static void Add(string kind, string text, string value)
		{
			GuiItem item = new GuiItem();
			item.Kind = kind;
			item.Text = text;
			item.Value = value;
			Host.drawing.Add(item);
		}

		static string Text(GUIContent c) { return c == null ? null : c.text; }

		/// <summary>Records the window, then draws its contents at once.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Add("window", text, null);
			if (func != null) func(id);
			return clientRect;
		}

		public static void Label(Rect position, string text) { Add("label", text, null); }
		public static void Label(Rect position, GUIContent content) { Add("label", Text(content), null); }
		public static void Box(Rect position, string text) { Add("box", text, null); }

		/// <summary>True once for the caption that Host.PressButton queued.</summary>
		public static bool Button(Rect position, string text)
		{
			Add("button", text, null);
			if (Host.pendingButton == null || Host.pendingButton != text || !enabled) return false;
			Host.pendingButton = null;
			Host.lastPressFound = true;
			return true;
		}

		public static bool Button(Rect position, GUIContent content) { return Button(position, Text(content)); }

		public static string TextField(Rect position, string text) { return TextField(position, text, -1); }

		/// <summary>Gives the text that Host.Type queued, else text unchanged.</summary>
		public static string TextField(Rect position, string text, int maxLength)
		{
			if (Host.typed != null && enabled)
			{
				text = Host.typed;
				Host.typed = null;
				if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			}
			Add("field", null, text);
			return text;
		}

		/// <summary>
		/// Ignores leftValue, rightValue and all input and returns value unchanged, so nothing can
		/// move the slider here, unlike Unity, where dragging it returns a new value.
		/// </summary>
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Add("slider", null, value.ToString("0.00", CultureInfo.InvariantCulture));
			return value;
		}

		/// <summary>
		/// Returns value unchanged, so a click never flips it here, unlike Unity's toggle, which
		/// returns the flipped value when clicked.
		/// </summary>
		public static bool Toggle(Rect position, bool value, string text)
		{
			Add("toggle", text, value ? "on" : "off");
			return value;
		}
	}
}

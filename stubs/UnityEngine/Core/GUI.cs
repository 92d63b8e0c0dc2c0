// Stands in for the Unity engine: the immediate-mode GUI (OnGUI). The stand-in sends no OnGUI, draws
// nothing and has no keyboard focus: styles and settings hold their values, text controls return their text.
namespace UnityEngine
{
	public class RectOffset
	{
		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	[System.Serializable]
	public sealed class GUIStyle
	{
		public GUIStyle()
		{
		}

		/// <summary>
		/// Only these fields are copied, while Unity's copy constructor takes over every setting of
		/// the other style.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
			font = other.font;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			normal.textColor = other.normal.textColor;
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
		}

		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public Font font { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public RectOffset padding { get; set; } = new RectOffset();
	}

	public sealed class GUISettings
	{
		public Color cursorColor { get; set; } = Color.white;
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUISettings settings { get; } = new GUISettings();
	}

	public static class GUI
	{
		static GUISkin s_skin;
		static string s_nextControlName = "";

		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }

		public static GUISkin skin
		{
			get
			{
				if (s_skin == null)
				{
					s_skin = ScriptableObject.CreateInstance<GUISkin>();
				}
				return s_skin;
			}
			set { s_skin = value; }
		}

		public static void SetNextControlName(string name)
		{
			s_nextControlName = name;
		}

		// No control ever has keyboard focus.
		public static string GetNameOfFocusedControl()
		{
			return "";
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return text;
		}

		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
		{
			return text;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}
}

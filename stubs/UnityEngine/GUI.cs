// Engine stand-in (not Unity): the immediate-mode GUI (GUI, GUIStyle, GUIStyleState, GUIContent, GUISkin, TextAnchor).
// There is no IMGUI event loop here: controls draw nothing and report no clicks; styles keep their settings and
// measure text roughly (a line is fontSize * 1.2 high, a character fontSize * 0.5 wide; fontSize 0 means 13).
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum TextClipping
	{
		Overflow = 0,
		Clip = 1
	}

	[Serializable]
	public class GUIContent
	{
		public static GUIContent none = new GUIContent(string.Empty);

		private string m_text = string.Empty;
		private Texture m_image;
		private string m_tooltip = string.Empty;

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			m_text = text;
		}

		public GUIContent(Texture image)
		{
			m_image = image;
		}

		public GUIContent(string text, Texture image)
		{
			m_text = text;
			m_image = image;
		}

		public GUIContent(string text, string tooltip)
		{
			m_text = text;
			m_tooltip = tooltip;
		}

		public GUIContent(string text, Texture image, string tooltip)
		{
			m_text = text;
			m_image = image;
			m_tooltip = tooltip;
		}

		public GUIContent(GUIContent src)
		{
			m_text = src.m_text;
			m_image = src.m_image;
			m_tooltip = src.m_tooltip;
		}

		public string text { get { return m_text; } set { m_text = value; } }
		public Texture image { get { return m_image; } set { m_image = value; } }
		public string tooltip { get { return m_tooltip; } set { m_tooltip = value; } }
	}

	[Serializable]
	public sealed class GUIStyleState
	{
		private Texture2D m_background;
		private Color m_text_color = Color.black;

		public Texture2D background { get { return m_background; } set { m_background = value; } }
		public Color textColor { get { return m_text_color; } set { m_text_color = value; } }
	}

	[Serializable]
	public sealed class RectOffset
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
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	[Serializable]
	public sealed class GUIStyle
	{
		private GUIStyleState m_normal = new GUIStyleState();
		private GUIStyleState m_hover = new GUIStyleState();
		private GUIStyleState m_active = new GUIStyleState();
		private GUIStyleState m_focused = new GUIStyleState();
		private RectOffset m_padding = new RectOffset();
		private RectOffset m_margin = new RectOffset();
		private RectOffset m_border = new RectOffset();

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			alignment = other.alignment;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			wordWrap = other.wordWrap;
			richText = other.richText;
			clipping = other.clipping;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
			font = other.font;
			m_normal.background = other.m_normal.background;
			m_normal.textColor = other.m_normal.textColor;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }

		public string name { get; set; } = string.Empty;
		public GUIStyleState normal { get { return m_normal; } set { m_normal = value; } }
		public GUIStyleState hover { get { return m_hover; } set { m_hover = value; } }
		public GUIStyleState active { get { return m_active; } set { m_active = value; } }
		public GUIStyleState focused { get { return m_focused; } set { m_focused = value; } }
		public RectOffset padding { get { return m_padding; } set { m_padding = value; } }
		public RectOffset margin { get { return m_margin; } set { m_margin = value; } }
		public RectOffset border { get { return m_border; } set { m_border = value; } }
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public Font font { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; } = true;
		public TextClipping clipping { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public bool stretchWidth { get; set; } = true;
		public bool stretchHeight { get; set; }
		public float lineHeight { get { return effective_font_size() * 1.2f; } }

		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f)
			{
				return fixedHeight;
			}
			string text = content != null && content.text != null ? content.text : string.Empty;
			float inner_width = Math.Max(1f, width - m_padding.horizontal);
			float char_width = effective_font_size() * 0.5f;
			int lines = 0;
			foreach (string line in text.Split('\n'))
			{
				if (wordWrap)
				{
					lines += Math.Max(1, (int)Math.Ceiling(line.Length * char_width / inner_width));
				}
				else
				{
					lines++;
				}
			}
			return lines * lineHeight + m_padding.vertical;
		}

		public Vector2 CalcSize(GUIContent content)
		{
			string text = content != null && content.text != null ? content.text : string.Empty;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			float width = fixedWidth > 0f ? fixedWidth : longest * effective_font_size() * 0.5f + m_padding.horizontal;
			float height = fixedHeight > 0f ? fixedHeight : lines.Length * lineHeight + m_padding.vertical;
			return new Vector2(width, height);
		}

		private float effective_font_size()
		{
			return fontSize > 0 ? fontSize : 13f;
		}
	}

	public sealed class GUISkin : Object
	{
		public Font font { get; set; }
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle textArea { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle window { get; set; } = new GUIStyle();
	}

	public class GUI
	{
		private static GUISkin s_skin;

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static bool changed { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static GUISkin skin
		{
			get
			{
				if (s_skin == null)
				{
					s_skin = new GUISkin();
				}
				return s_skin;
			}
			set
			{
				s_skin = value;
			}
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return false;
		}

		public static bool Button(Rect position, GUIContent content)
		{
			return false;
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return false;
		}

		public static bool Button(Rect position, Texture image)
		{
			return false;
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return false;
		}

		public static bool RepeatButton(Rect position, string text)
		{
			return false;
		}

		public static void Label(Rect position, string text)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static void Label(Rect position, GUIContent content)
		{
		}

		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
		}

		public static void Label(Rect position, Texture image)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
		}

		public static void Box(Rect position, GUIContent content)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return value;
		}

		public static string TextField(Rect position, string text)
		{
			return text;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}

		public static void BeginGroup(Rect position)
		{
		}

		public static void EndGroup()
		{
		}

		public static void FocusControl(string name)
		{
		}

		public static void SetNextControlName(string name)
		{
		}
	}

	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleAndCrop = 1,
		ScaleToFit = 2
	}
}

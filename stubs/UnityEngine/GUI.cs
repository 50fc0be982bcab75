// Engine stand-in (not Unity): the immediate-mode GUI (GUI, GUIStyle, GUIStyleState, GUIContent, TextAnchor).
// There is no IMGUI event loop here: controls draw nothing and report no clicks; styles keep their settings and
// measure text roughly (a line is fontSize * 1.2 high, a character fontSize * 0.5 wide; fontSize 0 means 13).
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		LowerLeft = 6,
	}

	[Serializable]
	public class GUIContent
	{
		private string m_text = string.Empty;

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			m_text = text;
		}

		public string text { get { return m_text; } set { m_text = value; } }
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
	public sealed class GUIStyle
	{
		private GUIStyleState m_normal = new GUIStyleState();

		public GUIStyle()
		{
		}

		public GUIStyleState normal { get { return m_normal; } set { m_normal = value; } }
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public float fixedHeight { get; set; }
		public float lineHeight { get { return effective_font_size() * 1.2f; } }

		public float CalcHeight(GUIContent content, float width)
		{
			if (fixedHeight > 0f)
			{
				return fixedHeight;
			}
			string text = content != null && content.text != null ? content.text : string.Empty;
			float inner_width = Math.Max(1f, width);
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
			return lines * lineHeight;
		}

		private float effective_font_size()
		{
			return fontSize > 0 ? fontSize : 13f;
		}
	}

	public class GUI
	{
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return false;
		}
	}
}

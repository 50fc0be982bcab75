// Engine stand-in (not Unity): TextMesh (3D text; its text and look are kept, nothing is drawn), TextAlignment, Font.
namespace UnityEngine
{
	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public sealed class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		public Material material { get; set; }
		public int fontSize { get; set; }
		public bool dynamic { get { return true; } }
		public int lineHeight { get; set; }
	}

	public sealed class TextMesh : Component
	{
		private string m_text = string.Empty;
		private Font m_font;
		private int m_font_size;
		private FontStyle m_font_style = FontStyle.Normal;
		private float m_offset_z;
		private TextAlignment m_alignment = TextAlignment.Left;
		private TextAnchor m_anchor = TextAnchor.UpperLeft;
		private float m_character_size = 1f;
		private float m_line_spacing = 1f;
		private float m_tab_size = 4f;
		private bool m_rich_text = true;
		private Color m_color = Color.white;

		public string text { get { return m_text; } set { m_text = value; } }
		public Font font { get { return m_font; } set { m_font = value; } }
		public int fontSize { get { return m_font_size; } set { m_font_size = value; } }
		public FontStyle fontStyle { get { return m_font_style; } set { m_font_style = value; } }
		public float offsetZ { get { return m_offset_z; } set { m_offset_z = value; } }
		public TextAlignment alignment { get { return m_alignment; } set { m_alignment = value; } }
		public TextAnchor anchor { get { return m_anchor; } set { m_anchor = value; } }
		public float characterSize { get { return m_character_size; } set { m_character_size = value; } }
		public float lineSpacing { get { return m_line_spacing; } set { m_line_spacing = value; } }
		public float tabSize { get { return m_tab_size; } set { m_tab_size = value; } }
		public bool richText { get { return m_rich_text; } set { m_rich_text = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }
	}
}

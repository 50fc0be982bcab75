// Engine stand-in (not Unity): TextAsset, text kept as given. A start builder makes one with new TextAsset("contents")
// and registers it with Resources.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string m_text;

		public TextAsset(string text)
		{
			m_text = text ?? string.Empty;
			name = string.Empty;
		}

		public string text { get { return m_text; } }

		public override string ToString()
		{
			return text;
		}
	}
}

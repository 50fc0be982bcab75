// Engine stand-in (not Unity): TextAsset, text (or bytes) kept as given. A start builder makes one with
// new TextAsset("contents") (or TextAsset.from_bytes(name, bytes)) and registers it with Resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private string m_text;
		private byte[] m_bytes;

		public TextAsset() : this(string.Empty)
		{
		}

		public TextAsset(string text)
		{
			m_text = text ?? string.Empty;
			m_bytes = null;
			name = string.Empty;
		}

		// host/builder-facing: a text asset holding raw bytes (text is their UTF-8 reading)
		public static TextAsset from_bytes(string name, byte[] bytes)
		{
			TextAsset asset = new TextAsset();
			asset.name = name;
			asset.m_bytes = bytes != null ? (byte[])bytes.Clone() : new byte[0];
			asset.m_text = Encoding.UTF8.GetString(asset.m_bytes);
			return asset;
		}

		public string text { get { return m_text; } }

		public byte[] bytes
		{
			get
			{
				if (m_bytes != null)
				{
					return (byte[])m_bytes.Clone();
				}
				return Encoding.UTF8.GetBytes(m_text);
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}

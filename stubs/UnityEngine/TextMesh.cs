// Engine stand-in (not Unity): TextMesh (3D text; its text is kept, nothing is drawn).
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		private string m_text = string.Empty;

		public string text { get { return m_text; } set { m_text = value; } }
	}
}

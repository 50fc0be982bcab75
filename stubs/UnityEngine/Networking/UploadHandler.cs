// Engine stand-in (not Unity): UnityEngine.Networking upload handlers; the body a UnityWebRequest sends.
using System;

namespace UnityEngine.Networking
{
	public class UploadHandler : IDisposable
	{
		internal byte[] m_data;
		private string m_content_type;

		public byte[] data { get { return m_data; } }

		// sent as the Content-Type header; null means application/octet-stream
		public string contentType { get { return m_content_type; } set { m_content_type = value; } }

		public virtual void Dispose()
		{
		}
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			m_data = data != null ? (byte[])data.Clone() : null;
		}
	}
}

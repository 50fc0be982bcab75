// Engine stand-in (not Unity): UnityEngine.Networking download handlers; they receive a UnityWebRequest's response body.
// DownloadHandlerBuffer keeps the bytes (data).
using System;
using System.IO;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		private volatile bool m_is_done;

		public bool isDone { get { return m_is_done; } }
		public byte[] data { get { return GetData(); } }

		protected virtual byte[] GetData()
		{
			return null;
		}

		protected virtual bool ReceiveData(byte[] data, int dataLength)
		{
			return true;
		}

		protected virtual void ReceiveContentLength(int contentLength)
		{
		}

		protected virtual void CompleteContent()
		{
		}

		public virtual void Dispose()
		{
		}

		// the whole body arrived (called off the main thread before the request reports done)
		internal void receive_all(byte[] body)
		{
			ReceiveContentLength(body.Length);
			if (body.Length > 0)
			{
				ReceiveData(body, body.Length);
			}
			CompleteContent();
			m_is_done = true;
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		private readonly MemoryStream m_buffer = new MemoryStream();
		private readonly object m_lock = new object();

		public DownloadHandlerBuffer()
		{
		}

		protected override byte[] GetData()
		{
			lock (m_lock)
			{
				return isDone ? m_buffer.ToArray() : null;
			}
		}

		protected override bool ReceiveData(byte[] data, int dataLength)
		{
			lock (m_lock)
			{
				m_buffer.Write(data, 0, dataLength);
			}
			return true;
		}
	}
}

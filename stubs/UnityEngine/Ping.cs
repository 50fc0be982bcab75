// Engine stand-in (not Unity): Ping. There is no network here, so nothing is contacted: the ping never completes
// (isDone stays false, time stays -1), as a ping with no answer; callers give up on their own timeout.
using System;

namespace UnityEngine
{
	public sealed class Ping : IDisposable
	{
		private readonly string m_ip;

		public Ping(string address)
		{
			m_ip = address;
		}

		public bool isDone { get { return false; } }
		public int time { get { return -1; } }
		public string ip { get { return m_ip; } }

		public void DestroyPing()
		{
		}

		public void Dispose()
		{
		}
	}
}

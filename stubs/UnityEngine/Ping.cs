// Engine stand-in (not Unity): Ping. There is no network here, so nothing is contacted: the ping never completes
// (isDone stays false), as a ping with no answer; callers give up on their own timeout.
using System;

namespace UnityEngine
{
	public sealed class Ping : IDisposable
	{
		public Ping(string address)
		{
		}

		public bool isDone { get { return false; } }

		public void Dispose()
		{
		}
	}
}

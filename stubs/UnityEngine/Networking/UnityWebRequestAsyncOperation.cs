// Engine stand-in (not Unity): UnityWebRequestAsyncOperation, what UnityWebRequest.Send()/SendWebRequest() return; a
// coroutine that yields it resumes once the request is done (the background task marks it done when the response or
// a failure has been recorded on the request).
using System.Threading;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation()
		{
		}

		// called off the main thread once the request's results are in place
		internal void mark_done()
		{
			Volatile.Write(ref m_progress, 1f);
			Volatile.Write(ref m_done, true);
		}
	}
}

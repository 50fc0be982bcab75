/*
 * Wraps an enumerator so an exception thrown while advancing it ends iteration and is stored in
 * CoroutineException instead of propagating.
 */
using System;
using System.Collections;

public class CoroutineThrowable
{
	private IEnumerator m_enumerator;

	public CoroutineThrowable(IEnumerator source_enumerator)
	{
		m_enumerator = source_enumerator;
	}

	public Exception CoroutineException { get; private set; }

	public IEnumerator coroutine()
	{
		if(m_enumerator == null)
		  yield break;

		while(true)
		{
			try
			{
		      if(m_enumerator.MoveNext() == false)
				break;
			}
			catch(Exception e)
			{
				CoroutineException = e;
			}

			// The check and yield sit outside the try because C# forbids yield return inside a try
			// with a catch.
			if(CoroutineException != null)
				yield break;

			yield return m_enumerator.Current;
		}
	}
}

using System;
using System.Collections;


//wraps a coroutine and keeps the exception it throws instead of letting it escape
public class CoroutineThrowable
{
	private IEnumerator m_enumerator;

	public Exception CoroutineException
	{
		get;
		private set;
	}

	public CoroutineThrowable(IEnumerator source_enumerator)
	{
		m_enumerator = source_enumerator;
	}

	public IEnumerator coroutine()
	{
		if(m_enumerator == null)
			yield break;

		while(true)
		{
			try
			{
				if(!m_enumerator.MoveNext())
					break;
			}
			catch(Exception e)
			{
				CoroutineException = e;
			}

			if(CoroutineException != null)
				yield break;

			yield return m_enumerator.Current;
		}
	}
}

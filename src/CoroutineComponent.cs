/*
 * Runs one coroutine at a time for CoroutineManager and remembers its owner and name. The manager
 * uses those to find this component's entry and to put the component back in its free queue when
 * the coroutine ends or is stopped.
 */
using System.Collections;
using UnityEngine;


public class CoroutineComponent : MonoBehaviour
{
	private bool m_is_coroutine_running;
	private object m_calling_object;
	private string m_coroutine_name = string.Empty;

	public object CallingObject
	{
		get { return m_calling_object; }
	}

	public bool IsCoroutineRunning
	{
		get { return m_is_coroutine_running; }
	}

	public string CoroutineName
	{
		get { return m_coroutine_name; }
	}

	//runs the coroutine and releases this component once it is done
	private IEnumerator coroutine_wrapper(IEnumerator coroutine_result)
	{
		m_is_coroutine_running = true;
		yield return StartCoroutine(coroutine_result);
		stop_coroutine_internal();
	}

	public bool start_coroutine(object calling_object, string coroutine_name, IEnumerator coroutine_return_value)
	{
		m_calling_object = calling_object;
		m_coroutine_name = coroutine_name;

		if(m_is_coroutine_running)
			return false;

		StartCoroutine(coroutine_wrapper(coroutine_return_value));
		return true;
	}

	public void stop_coroutine()
	{
		if(!m_is_coroutine_running)
			return;

		// StopAllCoroutines also halts the wrapper, so the wrapper's own release step never runs
		// and has to be done here.
		StopAllCoroutines();
		stop_coroutine_internal();
	}

	private void stop_coroutine_internal()
	{
		// The manager rebuilds its key from CallingObject and CoroutineName, so it must be told
		// before those fields are cleared.
		CoroutineManager.Instance.on_coroutine_complete(this);
		m_coroutine_name = string.Empty;
		m_calling_object = null;
		m_is_coroutine_running = false;
	}
}

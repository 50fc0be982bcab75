using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
Component used by the CoroutineManager to manage individual coroutines.
*/
public class CoroutineComponent : MonoBehaviour
{
	// Object that called start_coroutine on this CoroutineComponent
	private System.Object m_calling_object;

	// Variable aliasing override for the name property.
	private string m_coroutine_name = String.Empty;

	// The name for this coroutine.  Can be the function name that
	// contains the coroutine or something more user-friendly.
	public string CoroutineName
	{
		get { return m_coroutine_name; }
	}

	// Backing field for IsCoroutineRunning.
	private bool m_is_coroutine_running = false;

	// Returns true if the coroutine is running.
	public bool IsCoroutineRunning
	{
		get { return m_is_coroutine_running; }
	}

	public object CallingObject
	{
		get { return m_calling_object; }
	}

	//This is used to capture the fact that the coroutine being executed has finished
	//as well as command this component to clean up before being re-used
	private IEnumerator coroutine_wrapper(IEnumerator coroutine_result)
	{
		// The flag is set inside the wrapper. StartCoroutine runs the wrapper up to its first
		// yield before returning, so the flag is already true when start_coroutine returns.
		m_is_coroutine_running = true;
		// Yielding the nested coroutine pauses the wrapper until coroutine_result ends, so the
		// cleanup below runs only after a natural finish.
		yield return StartCoroutine(coroutine_result);

		stop_coroutine_internal();
	}

	// Kicks off a new coroutine.  Returns false if a coroutine is already running on this component.
	public bool start_coroutine(System.Object calling_object, string coroutine_name, IEnumerator coroutine_return_value)
	{
		// Keep track of where to send on_coroutine_complete
		m_calling_object = calling_object;

		// Keep track of what the coroutine_name should be whether or not a coroutine is already running
		m_coroutine_name = coroutine_name;

		if (m_is_coroutine_running)
		{
			return false;
		}
		
		StartCoroutine(coroutine_wrapper(coroutine_return_value));

		return true;
	}

	// Stops the running coroutine.  Must be called before the object is destroyed!
	public void stop_coroutine()
	{
		// Early-out if we're not running a coroutine.
		if(!m_is_coroutine_running)
			return;

		// Note that the coroutines will still need to be stopped before StopAllCoroutines effects take effect
		// But code after this block will be executed
		StopAllCoroutines();
		
		// StopAllCoroutines also halts the wrapper, so its own cleanup never runs. This call does
		// that cleanup instead.
		stop_coroutine_internal();
	}
	
	private void stop_coroutine_internal()
	{
		// Tell CoroutineManager to notify the original spawner object about it
		CoroutineManager.Instance.on_coroutine_complete(this);

		// Clear out state.
		m_coroutine_name = String.Empty;
		// These are cleared only after the manager callback, because the manager rebuilds its
		// dictionary key from CallingObject and CoroutineName.
		m_calling_object = null;
		m_is_coroutine_running = false;
	}
}

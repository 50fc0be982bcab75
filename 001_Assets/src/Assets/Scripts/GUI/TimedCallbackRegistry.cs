/*
 * After m_seconds_until_call seconds from each enable, invokes a named callback with a fixed
 * parameter and object. It uses the default registry when m_use_default_registry is set; otherwise
 * it finds a registry from this object, caches it, and asks each registry that
 * CallbackRegistry.find_registry yields in turn until one call returns true.
 */
using UnityEngine;
using System.Collections;

public class TimedCallbackRegistry : MonoBehaviour
{
	[SerializeField] string m_callback_name;
	[SerializeField] int m_callback_parameter;
	[SerializeField] GameObject m_callback_object;
	[SerializeField] bool m_use_default_registry = false;
	[SerializeField] float m_seconds_until_call = 4.0f;

	ICallbackRegistry m_callback_registry = null;

	public void OnEnable()
	{
		// Each enable starts a new wait, so enabling again before the call fires can queue more
		// than one callback.
		StartCoroutine(wait_around());
	}

	IEnumerator wait_around()
	{
		yield return new WaitForSeconds(m_seconds_until_call);
		do_callback();
	}

	void do_callback()
	{
		// With no callback name the wait ends without any call.
		if (string.IsNullOrEmpty(m_callback_name))
		{
			return;
		}

		if (m_use_default_registry)
		{
			DefaultCallbackRegistry.Instance.call(m_callback_name, m_callback_parameter, m_callback_object);
			return;
		}

		if (m_callback_registry == null)
		{
			m_callback_registry = CallbackRegistry.find_registry(gameObject);
			if (m_callback_registry == null)
			{
				return;
			}
		}

		// search up through the tree to find the callback
		for (ICallbackRegistry callback_registry = m_callback_registry; callback_registry != null; callback_registry = CallbackRegistry.find_registry(gameObject, (ICallbackRegistry)callback_registry))
		{
			// call the callback method
			if (callback_registry.call(m_callback_name, m_callback_parameter, m_callback_object))
			{
				break;
			}
		}
	}
}

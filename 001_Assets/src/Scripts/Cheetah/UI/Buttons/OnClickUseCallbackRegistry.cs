using UnityEngine;
using System;

/// <summary>
/// Calls the callback named m_callback_name with m_callback_parameter when this object is clicked.
/// For documentation on callback registries see ICallbackRegistry.
/// To use the default callback registry instead of the closest registry, set m_use_default_registry in Unity's Editor.
/// </summary>
public class OnClickUseCallbackRegistry : MonoBehaviour
{
	[SerializeField] private string m_callback_name = null;
	[SerializeField] private int m_callback_parameter = 0;
	[SerializeField] private GameObject m_callback_object = null;
	[SerializeField] private bool m_use_default_registry = false;

	private ICallbackRegistry m_callback_registry = null;

	private void OnClick()
	{
		// OnClick can still arrive through SendMessage while this component is disabled, so clicks
		// are ignored here.
		if (!enabled)
		{
			return;
		}

        if (String.IsNullOrEmpty(m_callback_name))
        {
            return;
        }
		
		if (m_use_default_registry)
		{
			// Falls back to this gameObject when no callback object is set.
			if (!DefaultCallbackRegistry.Instance.call(m_callback_name, m_callback_parameter, m_callback_object ?? gameObject))
            {
            }
			return;
		}
		
		// cache the result (works in edit/run mode)
		if (m_callback_registry == null)
		{
			// Only the nearest registry is cached. The loop below walks outward from it on every
			// click until one handles the callback or none remain.
			m_callback_registry = CallbackRegistry.find_registry(gameObject);
			if (m_callback_registry == null)
			{
				return;
			}
		}
		
		// invokes the registered function by string name
		for (ICallbackRegistry registry = m_callback_registry; 
			registry != null && !registry.call(m_callback_name, m_callback_parameter, m_callback_object ?? gameObject);
			registry = CallbackRegistry.find_registry(gameObject, registry))
		{
            // try the next closest registry until it find the callback
		}
	}
	
	private void OnEnable()
	{
	}
}

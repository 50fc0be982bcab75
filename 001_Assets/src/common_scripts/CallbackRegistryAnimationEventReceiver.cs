using UnityEngine;

// Primarily for listening to events raised on animation and forwarding them on to the CallbackRegistry
public class CallbackRegistryAnimationEventReceiver : MonoBehaviour
{
	[SerializeField] private int m_callback_parameter;
	[SerializeField] private GameObject m_callback_object;
	[SerializeField] private bool m_use_default_registry;
	private ICallbackRegistry m_callback_registry = null;

	public void on_animation_event_receiver(string call_back_name) // Maps directly to the function signature as defined in the Unity Animation Editor!!!
	{
		if (string.IsNullOrEmpty(call_back_name))
		{
			return;
		}

		// The default registry bypasses the lookup chain entirely.
		if (m_use_default_registry)
		{
			DefaultCallbackRegistry.Instance.call(call_back_name, m_callback_parameter, m_callback_object);
			return;
		}

		if (m_callback_registry == null)
		{
			// Passing null starts the search from the nearest registry. The result is cached for
			// later events.
			m_callback_registry = CallbackRegistry.find_registry(this.gameObject, null);
			if (m_callback_registry == null)
			{
				return;				
			}
		}

		ICallbackRegistry reg = m_callback_registry;
		// Ask each further registry returned for the last one tried, until a call returns true or
		// none is left. An unhandled name is dropped silently.
		while (reg != null && !reg.call(call_back_name, m_callback_parameter, m_callback_object))
		{
			reg = CallbackRegistry.find_registry(this.gameObject, reg);
		}
	}
}

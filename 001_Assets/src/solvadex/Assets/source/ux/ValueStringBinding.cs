/*
 * Hands a string value from NamedValueRegistry.Root to the subclass's trigger_binding. Update,
 * also called from Awake, keeps looking up the value named m_named_value until it finds a
 * NamedValueString, then subscribes to its change and disconnect events and pushes its current
 * value; OnEnable pushes it again. A disconnect or OnDestroy unsubscribes and clears the
 * reference, so Update starts looking again.
 */
using UnityEngine;

/// <summary> Binds a string NamedValue of NamedValueRegistry.Root to the subclass's trigger_binding. </summary>
public class ValueStringBinding : MonoBehaviour
{
	[SerializeField] private string m_named_value;

	NamedValueRegistry m_value_registry;
	NamedValueString m_trigger_value_string;

	public virtual void Awake()
	{
		Update();
	}

	void OnEnable()
	{
		if (m_trigger_value_string != null)
		{
			set_value(m_trigger_value_string.Value);
		}
	}

	void OnDestroy()
	{
		disconnect_trigger();
	}

	void on_value_changed_listener(NamedValueBase value_in)
	{
		if (value_in != null && m_trigger_value_string != null)
		{
			set_value(m_trigger_value_string.Value);
		}
	}

	void on_value_disconnect_listener(NamedValueBase value_in)
	{
		disconnect_trigger();
	}

	void disconnect_trigger()
	{
		if (m_trigger_value_string != null)
		{
			m_trigger_value_string.on_changed_event -= on_value_changed_listener;
			m_trigger_value_string.on_disconnect_event -= on_value_disconnect_listener;
			m_trigger_value_string = null;
		}
	}

	void set_value(string string_value)
	{
		trigger_binding(gameObject, string_value);
	}

	protected virtual void trigger_binding(GameObject game_object, string new_value)
	{
	}

	void Update()
	{
		if (m_trigger_value_string != null)
		{
			return;
		}

		// Root is cached once found; while it is null nothing binds.
		if (m_value_registry == null)
		{
			m_value_registry = NamedValueRegistry.Root;
			if (m_value_registry == null)
			{
				return;
			}
		}

		// A missing name or a value of another type gives null here, and the lookup is retried
		// next frame.
		NamedValueString named_value_string = m_value_registry.get_named_value(m_named_value) as NamedValueString;
		if (named_value_string != null)
		{
			m_trigger_value_string = named_value_string;
			m_trigger_value_string.on_changed_event += on_value_changed_listener;
			m_trigger_value_string.on_disconnect_event += on_value_disconnect_listener;
			set_value(m_trigger_value_string.Value);
		}
	}
}

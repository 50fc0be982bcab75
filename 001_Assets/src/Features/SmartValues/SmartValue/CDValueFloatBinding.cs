/*
 * Resolves a numeric value from a dialog parameter or a named bool, int or float SmartValue, and
 * passes it as a float to trigger_binding for subclasses to apply. Update polls the registry each
 * frame until the named value appears, binds once, and then relies on the change and disconnect
 * events. When a dialog parameter is configured, polling stops and on_parameters supplies the
 * number instead. The value is pushed on enable, on each parameter delivery, on the first bind and
 * on every change.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

// This is a float binding to a non-trivial value. It triggers only when the value changes and only if initial value is not specified in the inspector.
public class CDValueFloatBinding : MonoBehaviour, IDialogCallbacks
{
	[SerializeField] private DialogParamType m_parameter;
	/// <summary>
	/// Registry key. It is ignored whenever m_parameter is not NONE.
	/// </summary>
	[SerializeField] private string m_named_value;

	private ICDNamedValueRegistry m_value_registry;
	private SmartValue<bool> m_trigger_value_bool;
	private SmartValue<int> m_trigger_value_int;
	private SmartValue<float> m_trigger_value_float;
	/// <summary>
	/// Most recent float or int dialog parameter. It is 0 until one arrives.
	/// </summary>
	private float m_float_param;
	/// <summary>
	/// Set once when a parameter is configured, after which Update does no further work.
	/// </summary>
	private bool m_param_has_been_set;

	void IDialogCallbacks.on_parameters(Dictionary<DialogParamType, System.Object> param_list)
	{
		if (m_parameter == DialogParamType.NONE)
		{
			return;
		}

		System.Object value;

		// An absent key keeps the previous value; nothing is pushed.
		if (!param_list.TryGetValue(m_parameter, out value))
		{
			return;
		}

		// Ints are widened to float. Other types leave m_float_param as it was, yet the stored
		// value is pushed again.
		if (value is float)
		{
			m_float_param = (float)value;
		}
		else if (value is int)
		{
			m_float_param = (int)value;
		}
		else
		{
		}

		set_value(calc_parameter_state());
	}

	void IDialogCallbacks.on_create() { }
	void IDialogCallbacks.on_destroy() { }
	void IDialogCallbacks.on_enable() { }
	void IDialogCallbacks.on_disable() { }
	void IDialogCallbacks.on_showing() { }
	void IDialogCallbacks.on_shown() { }
	void IDialogCallbacks.on_covering() { }
	void IDialogCallbacks.on_covered() { }
	void IDialogCallbacks.on_uncovering() { }
	void IDialogCallbacks.on_uncovered() { }
	void IDialogCallbacks.on_hiding() { }
	void IDialogCallbacks.on_hidden() { }

	/// <summary>
	/// Compiled in only for UNITY_EDITOR. It warns, rather than errors, when neither a name nor a
	/// parameter is configured.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (string.IsNullOrEmpty(m_named_value) && m_parameter == DialogParamType.NONE)
		{
			Debug.LogWarning("Invalid m_named_value and m_parameter!", this);
		}
	}

	public virtual void Awake()
	{
	}

	private void OnDisable()
	{
	}

	private void OnEnable()
	{
		// With no source bound yet and no parameter, this pushes 0.
		set_value(calc_parameter_state());
	}

	private void OnDestroy()
	{
		disconnect_trigger();
	}

	/// <summary>
	/// Caches the first registry found; a null result makes the next call search again.
	/// </summary>
	private bool cache_value_registry()
	{
		if (m_value_registry == null)
		{
			m_value_registry = CDNamedValueRegistry.find_registry(this.gameObject, m_named_value);

			if (m_value_registry == null)
			{
				return false;
			}
		}

		return true;
	}

	private void on_value_changed_listener_bool(SmartValue<bool> value_in)
	{
		if (value_in != null)
		{
			set_value(calc_parameter_state());
		}
	}

	private void on_value_disconnect_listener_bool(SmartValue<bool> value_in)
	{
		disconnect_trigger();
	}

	private void on_value_changed_listener_int(SmartValue<int> value_in)
	{
		if (value_in != null)
		{
			set_value(calc_parameter_state());
		}
	}

	private void on_value_disconnect_listener_int(SmartValue<int> value_in)
	{
		disconnect_trigger();
	}

	private void on_value_changed_listener_float(SmartValue<float> value_in)
	{
		if (value_in != null)
		{
			set_value(calc_parameter_state());
		}
	}

	private void on_value_disconnect_listener_float(SmartValue<float> value_in)
	{
		disconnect_trigger();
	}

	/// <summary>
	/// Nulls every reference after unsubscribing, which lets Update rebind from the cached registry
	/// on a later frame.
	/// </summary>
	private void disconnect_trigger()
	{
		if (m_trigger_value_bool != null)
		{
			m_trigger_value_bool.on_changed_event -= on_value_changed_listener_bool;
			m_trigger_value_bool.on_disconnect_event -= on_value_disconnect_listener_bool;
			m_trigger_value_bool = null;
		}

		if (m_trigger_value_int != null)
		{
			m_trigger_value_int.on_changed_event -= on_value_changed_listener_int;
			m_trigger_value_int.on_disconnect_event -= on_value_disconnect_listener_int;
			m_trigger_value_int = null;
		}

		if (m_trigger_value_float != null)
		{
			m_trigger_value_float.on_changed_event -= on_value_changed_listener_float;
			m_trigger_value_float.on_disconnect_event -= on_value_disconnect_listener_float;
			m_trigger_value_float = null;
		}
	}

	private void set_value(float float_value)
	{
		set_value(gameObject, float_value);
	}

	private void set_value(GameObject game_object, float float_value)
	{
		trigger_binding(game_object, float_value);
	}

	/// <summary>
	/// Empty hook that subclasses override; it always receives this component's gameObject.
	/// </summary>
	protected virtual void trigger_binding(GameObject game_object, float float_value)
	{
	}

	/// <summary>
	/// Sources are checked in order: the bool value, then the dialog parameter, then the float
	/// value, then the int value; with no source the result is 0. A bool maps to 1.0 or 0.0, so a
	/// true flag gives a fill-style consumer its full value. An int of 7 becomes 7.0.
	/// </summary>
	public float calc_parameter_state()
	{
		float result_value = 0;

		// Get the named value state.
		if (m_trigger_value_bool != null) // if value is bool type
		{
			result_value = (bool)m_trigger_value_bool.Value ? 1.0f : 0.0f;
		}
		else if (m_parameter != DialogParamType.NONE)
		{
			result_value = m_float_param;
		}
		else if (m_trigger_value_float != null)
		{
			result_value = m_trigger_value_float.Value;
		}
		else if (m_trigger_value_int != null)
		{
			result_value = m_trigger_value_int.Value;
		}

		return result_value;
	}

	// This is polling the named value and storing a pointer to it so that Update/LateUpdate can send a set_value() event.
	private void Update()
	{
		if (m_param_has_been_set)
		{
			return;
		}

		if (m_parameter != DialogParamType.NONE)
		{
			m_param_has_been_set = true;
			return;
		}

		// Once bound, updates come only from the listeners.
		if ((m_trigger_value_bool != null) || (m_trigger_value_int != null) || (m_trigger_value_float != null))
		{
			return;
		}

		if (!cache_value_registry())
		{
			return;
		}

		// A named value of none of the three types stays unbound, and the lookup repeats next
		// frame.
		if ((m_trigger_value_bool == null) && (m_trigger_value_int == null) && (m_trigger_value_float == null))
		{
			CDNamedValue named_value = m_value_registry.get_named_value(m_named_value);
			
			SmartValue<bool> sb = named_value as SmartValue<bool>;
			SmartValue<int> si = named_value as SmartValue<int>;
			SmartValue<float> sf = named_value as SmartValue<float>;

			if (named_value != null)
			{
				if (sb != null)
				{
					m_trigger_value_bool = sb;
					m_trigger_value_bool.on_changed_event += on_value_changed_listener_bool;
					m_trigger_value_bool.on_disconnect_event += on_value_disconnect_listener_bool;
				}
				if (si != null)
				{
					m_trigger_value_int = si;
					m_trigger_value_int.on_changed_event += on_value_changed_listener_int;
					m_trigger_value_int.on_disconnect_event += on_value_disconnect_listener_int;
				}
				if (sf != null)
				{
					m_trigger_value_float = sf;
					m_trigger_value_float.on_changed_event += on_value_changed_listener_float;
					m_trigger_value_float.on_disconnect_event += on_value_disconnect_listener_float;
				}

				// Initial push right after subscribing, so the current value shows before any
				// change event.
				set_value(calc_parameter_state());
			}
		}
	}
}

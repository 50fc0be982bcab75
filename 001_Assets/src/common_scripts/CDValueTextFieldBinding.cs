/*
 * Shows a named value from the nearest value registry as label text, framed by an optional prefix
 * and postfix. Update polls each frame until it finds the registry and a value of type string, int
 * or float, tried in that order. It then subscribes to that value's change and disconnect events
 * and writes the text once. After that, each change rebuilds the whole string, and a disconnect
 * unsubscribes and clears the field so the next Update binds again; OnDestroy removes whatever
 * subscriptions are still held.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class CDValueTextFieldBinding : MonoBehaviour
{
	[SerializeField] private string m_named_value;
	[SerializeField] private string m_number_formatting_options = string.Empty;
	[SerializeField] private string m_prefix;
	[SerializeField] private string m_postfix;
	private ICDNamedValueRegistry m_value_registry;
	private UILabel m_cached_ui_label;
	/// <summary>
	/// At most one of these three fields is non-null at a time, since Update stops polling once any
	/// is set and fills only one.
	/// </summary>
	private SmartValue<int> m_int_value;
	private SmartValue<float> m_float_value;
	private SmartValue<string> m_string_value;

	/// <summary>
	/// The attribute strips calls to this method from builds where UNITY_EDITOR is not defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (string.IsNullOrEmpty(m_named_value))
		{
			Debug.LogError("Invalid m_named_value!", this);
		}
	}

	void Awake()
	{
		m_cached_ui_label = GetComponent<UILabel>();
	}

	void OnDestroy()
	{
		if (m_int_value != null)
		{
			m_int_value.on_changed_event -= on_value_changed_listener<int>;
			m_int_value.on_disconnect_event -= on_int_value_disconnect_listener;
		}
		if (m_float_value != null)
		{
			m_float_value.on_changed_event -= on_value_changed_listener<float>;
			m_float_value.on_disconnect_event -= on_float_value_disconnect_listener;
		}
		if (m_string_value != null)
		{
			m_string_value.on_changed_event -= on_value_changed_listener<string>;
			m_string_value.on_disconnect_event -= on_string_value_disconnect_listener;
		}
	}

	/// <summary>
	/// Looks the registry up once and keeps it; returns false while none is found, so Update just
	/// retries on the next frame.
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

    /// <summary>
    /// The passed value is ignored; set_text reads the current value from whichever field is bound.
    /// </summary>
    private void on_value_changed_listener<T>(SmartValue<T> value_in) where T : System.IComparable
	{
		set_text();
	}


	/// <summary>
	/// Unsubscribes from the departing value and nulls the field, which lets the guard at the top
	/// of Update pass again so the label rebinds.
	/// </summary>
	private void on_int_value_disconnect_listener(SmartValue<int> value_in)
	{
		value_in.on_changed_event -= on_value_changed_listener<int>;
		value_in.on_disconnect_event -= on_int_value_disconnect_listener;
		m_int_value = null;
	}

	private void on_float_value_disconnect_listener(SmartValue<float> value_in)
	{
		value_in.on_changed_event -= on_value_changed_listener<float>;
		value_in.on_disconnect_event -= on_float_value_disconnect_listener;
		m_float_value = null;
	}

	private void on_string_value_disconnect_listener(SmartValue<string> value_in)
	{
		value_in.on_changed_event -= on_value_changed_listener<string>;
		value_in.on_disconnect_event -= on_string_value_disconnect_listener;
		m_string_value = null;
	}

	/// <summary>
	/// Builds prefix + value + postfix; with format "D3", prefix "Lv " and int value 7 the label
	/// reads "Lv 007". An empty format string gives the default number format.
	/// </summary>
	private void set_text()
	{
		string new_text = string.Empty;

		if (!string.IsNullOrEmpty(m_prefix))
		{
			new_text += m_prefix;
		}

		if (m_int_value != null)
		{
			new_text += m_int_value.Value.ToString(m_number_formatting_options);
		}
		
		if (m_float_value != null)
		{
			new_text += m_float_value.Value.ToString(m_number_formatting_options);
		}

		if (m_string_value != null)
		{
			new_text += m_string_value.Value;
		}

		if (!string.IsNullOrEmpty(m_postfix))
		{
			new_text += m_postfix;
		}

		m_cached_ui_label.text = new_text;
	}

	void Update()
	{
		if (m_int_value != null || m_string_value != null || m_float_value != null)
		{
			return;
		}

		if (!cache_value_registry())
		{
			return;				
		}
		
		CDNamedValue cd_val = m_value_registry.get_named_value(m_named_value);
		m_string_value = cd_val as SmartValue<string>;

		if (m_string_value != null)
		{
			m_string_value.on_changed_event += on_value_changed_listener<string>;
			m_string_value.on_disconnect_event += on_string_value_disconnect_listener;
		}
		else
		{
			m_int_value = cd_val as SmartValue<int>;
			if (m_int_value != null)
			{
				m_int_value.on_changed_event += on_value_changed_listener<int>;
				m_int_value.on_disconnect_event += on_int_value_disconnect_listener;
			}
			else
			{
				m_float_value = cd_val as SmartValue<float>;

				if (m_float_value != null)
				{
					m_float_value.on_changed_event += on_value_changed_listener<float>;
					m_float_value.on_disconnect_event += on_float_value_disconnect_listener;
				}
			}
		}

		// Writes the text right away so the label shows the current value without waiting for a
		// change event.
		if (m_int_value != null || m_string_value != null || m_float_value != null)
		{
			set_text();
		}
	}
}

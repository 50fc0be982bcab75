using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

// This is a binding to a non-trivial value. It triggers only when the value changes and only if initial value is not specified in the inspector.
[RequireComponent(typeof(UIWidget))]
public class CDValueColorBinding : MonoBehaviour
{
	[SerializeField] private string m_named_value;

	private ICDNamedValueRegistry m_value_registry;
	private UIWidget m_cached_ui_widget;
	private SmartValue<CDComparableColor> m_color_value;

	[Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (string.IsNullOrEmpty(m_named_value))
		{
			Debug.LogError("Invalid m_named_value!", this);
		}
	}

	private void Awake()
	{
		// RequireComponent keeps this non-null on the same GameObject.
		m_cached_ui_widget = GetComponent<UIWidget>();
	}

	// Cleanup.
	private void OnDestroy()
	{
		// Might still be bound to the value (but the listeners are all set to null).
		// Unregister anyway even if it isn't necessary (otherwise things would crash rather than complaining about it).
		if (m_color_value != null)
		{
			m_color_value.on_changed_event -= on_color_value_changed_listener;
			m_color_value.on_disconnect_event -= on_color_value_disconnect_listener;
		}
	}

	private bool cache_value_registry()
	{
		if (m_value_registry == null)
		{
			m_value_registry = CDNamedValueRegistry.find_registry(this.gameObject, m_named_value);

			if (m_value_registry == null)
				return false;
		}

		return true;
	}

	private void on_color_value_changed_listener(SmartValue<CDComparableColor> value_in)
	{
		set_color();
	}

	private void on_color_value_disconnect_listener(SmartValue<CDComparableColor> value_in)
	{
		// Unsubscribes from the sender and clears the field, so Update binds again on a later
		// frame.
		value_in.on_changed_event -= on_color_value_changed_listener;
		value_in.on_disconnect_event -= on_color_value_disconnect_listener;
		m_color_value = null;
	}

	private void set_color()
	{
		// Falls back to white when nothing is bound or the value holds null.
		Color color = Color.white;

		if (m_color_value != null && m_color_value.Value != null)
			color = m_color_value.Value.Color;

		m_cached_ui_widget.color = color;
	}

	// This is polling the named value and storing a pointer to it so that Update/LateUpdate can send a set() event.
	private void Update()
	{
		// Polling stops once bound.
		if (m_color_value != null)
		{
			return;
		}

		if (!cache_value_registry())
		{
			return;
		}

		CDNamedValue named_value = m_value_registry.get_named_value(m_named_value);
		// A named value of another type leaves this null, so the lookup repeats next frame.
		m_color_value = named_value as SmartValue<CDComparableColor>;

		if (m_color_value != null)
		{
			m_color_value.on_changed_event += on_color_value_changed_listener;
			m_color_value.on_disconnect_event += on_color_value_disconnect_listener;
		}

		// Applies the current color at once, since only later changes raise events.
		if (m_color_value != null)
			set_color();
	}
}

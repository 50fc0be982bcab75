/*
 * Keeps the required UIWidget's color equal to a named color value from the root registry. Update
 * polls each frame until the name resolves to a NamedValue<ComparableColor>. It then subscribes to
 * the value's change and disconnect events and applies the color at once, and later changes arrive
 * through the change event. On disconnect the handlers are removed and the field is cleared, so
 * polling resumes.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(UIWidget))]
public class ValueColorBinding : MonoBehaviour
{
	[SerializeField] private string m_named_value;

    NamedValueRegistry m_value_registry;
    UIWidget m_cached_ui_widget;
    NamedValue< ComparableColor > m_color_value;

    [Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (string.IsNullOrEmpty(m_named_value))
            Debug.LogError("Invalid m_named_value!", this);
    }

    void Awake()
    {
        // RequireComponent guarantees the widget exists to cache here.
        m_cached_ui_widget = GetComponent< UIWidget >();
    }

    void OnDestroy()
	{
        if( m_color_value != null )
        {
            m_color_value.on_changed_event -= on_color_value_changed_listener;
            m_color_value.on_disconnect_event -= on_color_value_disconnect_listener;
        }
	}

    bool cache_value_registry()
    {
        if (m_value_registry == null)
        {
            m_value_registry = NamedValueRegistry.Root;
            if (m_value_registry == null)
                return false;
        }

        return true;
    }

    void on_color_value_changed_listener( NamedValueBase value_in )
    {
        set_color();
    }

    void on_color_value_disconnect_listener( NamedValueBase value_in )
    {
        // Casts the sender rather than using m_color_value, so the handlers come off the value
        // that raised the event.
        NamedValue< ComparableColor > color_value = (NamedValue< ComparableColor >)value_in;
        color_value.on_changed_event -= on_color_value_changed_listener;
        color_value.on_disconnect_event -= on_color_value_disconnect_listener;
        m_color_value = null;
    }

    void set_color()
    {
        // White is used when no value is bound or the value holds null.
        Color new_color = Color.white;
        if( m_color_value != null && m_color_value.Value != null )
            new_color = m_color_value.Value.Color;

        m_cached_ui_widget.color = new_color;
    }

    void Update()
    {
        if( m_color_value != null )
            return;

        if (!cache_value_registry())
        {
            return;
        }

        NamedValueBase named_value = m_value_registry.get_named_value(m_named_value);
        // A name holding another type casts to null, so the lookup repeats next frame.
        m_color_value = named_value as NamedValue< ComparableColor >;

        if (m_color_value != null)
        {
            m_color_value.on_changed_event += on_color_value_changed_listener;
            m_color_value.on_disconnect_event += on_color_value_disconnect_listener;
        }

        if (m_color_value != null)
        {
            set_color();
        }
        else
        {

        }
    }

} // end of class ValueColorBinding

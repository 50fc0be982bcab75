/*
 * Turns a named value from the root registry into a bool and hands it to trigger_binding, which
 * subclasses override to act on it. Update polls each frame until the name resolves. It then
 * stores the value in one of three typed fields, subscribes to its change and disconnect events,
 * and stops polling while any field is set. A bool is used as is, while an int or float is
 * compared with m_reference_value, and the result is optionally inverted. A disconnect clears
 * every field and subscription, so polling resumes and can reattach to a new value under the same
 * name.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class ValueBoolBinding : MonoBehaviour
{
    [SerializeField] private string m_named_value;
    [SerializeField] private bool m_invert;
    [SerializeField] ReferenceCheckType m_reference_check_type;

    /// <summary>
    /// Comparison applied to int or float values; bool values ignore it.
    /// </summary>
    enum ReferenceCheckType
    {
        EqualToReference,
        LessThanReference,
        GreaterThanReference
    }
    /// <summary>
    /// Right-hand side of the comparison; int values are converted to float before comparing.
    /// </summary>
    [SerializeField] protected float m_reference_value;

    NamedValueRegistry m_value_registry;
    /// <summary>
    /// Any non-null field here marks the binding as resolved.
    /// </summary>
    NamedValueBool m_trigger_value_bool;
    NamedValueInt m_trigger_value_int;
    NamedValueFloat m_trigger_value_float;

    [Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (string.IsNullOrEmpty(m_named_value))
            Debug.LogError("Invalid m_named_value!", this);
    }

    /// <summary>
    /// Tries to bind at once, so if the registry already holds the name, subclasses receive the
    /// initial state during Awake; subclasses that need components must gather them before calling
    /// this.
    /// </summary>
    public virtual void Awake()
    {
        Update();
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Re-pushes the current state on each enable; before a value is bound, set_value ignores it.
    /// </summary>
    void OnEnable()
    {
        set_value(calc_parameter_state());
    }


    /// <summary>
    /// Unsubscribes so the named value's events stop invoking a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        disconnect_trigger();
    }

    /// <summary>
    /// Caches the registry root lazily; returns false while the root is still null, which makes
    /// Update retry next frame.
    /// </summary>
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

    /// <summary>
    /// The state is recomputed from the stored fields; value_in is only checked for null.
    /// </summary>
    void on_value_changed_listener_bool(NamedValueBase value_in)
    {
        if (value_in != null)
        {
            set_value(calc_parameter_state());
        }
    }

    /// <summary>
    /// Dropping every binding returns Update to polling for m_named_value.
    /// </summary>
    void on_value_disconnect_listener_bool(NamedValueBase value_in)
    {
        disconnect_trigger();
    }

    void on_value_changed_listener_int(NamedValueBase value_in)
    {
        if (value_in != null)
        {
            set_value(calc_parameter_state());
        }
    }

    void on_value_disconnect_listener_int(NamedValueBase value_in)
    {
        disconnect_trigger();
    }

    void on_value_changed_listener_float(NamedValueBase value_in)
    {
        if (value_in != null)
        {
            set_value(calc_parameter_state());
        }
    }

    void on_value_disconnect_listener_float(NamedValueBase value_in)
    {
        disconnect_trigger();
    }

    /// <summary>
    /// Nulling the fields after unsubscribing is what lets Update bind again.
    /// </summary>
    void disconnect_trigger()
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

    void set_value(bool bool_value)
    {
        set_value(gameObject, bool_value);
    }

    void set_value(GameObject game_object, bool bool_value)
    {
        // With nothing bound, nothing is pushed, so subclasses never act on the default false.
        if (m_trigger_value_bool == null &&
            m_trigger_value_int == null &&
            m_trigger_value_float == null)
            return;

        trigger_binding(game_object, bool_value);
    }

    protected virtual void trigger_binding(GameObject game_object, bool bool_value)
    {
    }

    /// <summary>
    /// Priority is bool, then float, then int. Example: an int of 3 with reference 3 and
    /// EqualToReference gives true, which m_invert turns into false; with LessThanReference it
    /// gives false. Float equality is exact.
    /// </summary>
    public bool calc_parameter_state()
    {
        bool new_value = false;

        NamedValueBool bool_value = m_trigger_value_bool;
        if (bool_value != null)
        {
            new_value = bool_value.Value;
        }
        else
        {
            bool is_num_type = false;
            float float_value = 0;
            NamedValueFloat float_value_class = m_trigger_value_float;
            if (float_value_class != null)
            {
                float_value = float_value_class.Value;
                is_num_type = true;
            }
            else
            {
                NamedValueInt num_int_value = m_trigger_value_int;
                if (num_int_value != null)
                {
                    float_value = num_int_value.Value;
                    is_num_type = true;
                }
            }

            if (is_num_type)
            {
                switch (m_reference_check_type)
                {
                    case ReferenceCheckType.EqualToReference:
                        new_value = (float_value == m_reference_value);
                        break;
                    case ReferenceCheckType.LessThanReference:
                        new_value = (float_value < m_reference_value);
                        break;
                    case ReferenceCheckType.GreaterThanReference:
                        new_value = (float_value > m_reference_value);
                        break;
                }
            }
            else
            {
                // Nothing bound: returns false without applying m_invert.
                return false;
            }
        }

        if (m_invert)
        {
            new_value = !new_value;
        }

        return new_value;
    }

    void Update()
    {
        // Already bound; events drive updates from here on.
        if (m_trigger_value_bool != null ||
            m_trigger_value_int != null ||
            m_trigger_value_float != null)
            return;

        if (!cache_value_registry())
        {
            return;
        }

        if (m_trigger_value_bool == null &&
            m_trigger_value_int == null &&
            m_trigger_value_float == null)
        {
            // The lookup result is cast to each supported type; any other type leaves all three
            // null.
            NamedValueBase named_value = m_value_registry.get_named_value(m_named_value);

            NamedValueBool named_value_bool = named_value as NamedValueBool;
            NamedValueInt named_value_int = named_value as NamedValueInt;
            NamedValueFloat named_value_float = named_value as NamedValueFloat;

            // If the name is not registered yet, nothing is stored and the lookup repeats next
            // frame.
            if (named_value != null)
            {
                if (named_value_bool != null)
                {
                    m_trigger_value_bool = named_value_bool;
                    m_trigger_value_bool.on_changed_event += on_value_changed_listener_bool;
                    m_trigger_value_bool.on_disconnect_event += on_value_disconnect_listener_bool;
                }
                if (named_value_int != null)
                {
                    m_trigger_value_int = named_value_int;
                    m_trigger_value_int.on_changed_event += on_value_changed_listener_int;
                    m_trigger_value_int.on_disconnect_event += on_value_disconnect_listener_int;
                }
                if (named_value_float != null)
                {
                    m_trigger_value_float = named_value_float;
                    m_trigger_value_float.on_changed_event += on_value_changed_listener_float;
                    m_trigger_value_float.on_disconnect_event += on_value_disconnect_listener_float;
                }

                if (named_value != null)
                {
                    // Pushes the initial state right after subscribing.
                    set_value(calc_parameter_state());
                }
            }
            else
            {
            }
        }
    }

}  // end of class ValueBoolBinding

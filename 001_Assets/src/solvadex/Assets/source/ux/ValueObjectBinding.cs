/*
 * Keeps one instance of a prefab, taken from a named object value in the root registry, as a child
 * of this GameObject. Update polls until the name resolves, subscribes to the value's change and
 * disconnect events, and builds the instance. Each change replaces the child, and a null prefab
 * removes it. After a disconnect, polling resumes.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class ValueObjectBinding : MonoBehaviour
{
    [SerializeField] private string m_named_value;
    [SerializeField] private float m_scale_multiplier = 1.0f;

    NamedValueRegistry m_value_registry;
    NamedValueObject m_prefab_value;
    GameObject m_current_game_object;

    [Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (string.IsNullOrEmpty(m_named_value))
            Debug.LogError("Invalid m_named_value!", this);
    }

    void Awake()
    {
    }

    /// <summary>
    /// disconnect_trigger dereferences m_prefab_value without a guard, so it is called only when a
    /// value is bound.
    /// </summary>
    void OnDestroy()
    {
        if (m_prefab_value != null)
        {
            disconnect_trigger();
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

    void on_value_changed_listener(NamedValueBase value_in)
    {
        set_object();
    }

    void on_value_disconnect_listener(NamedValueBase value_in)
    {
        disconnect_trigger();
    }

    /// <summary>
    /// Removes the handlers and clears the field but leaves the current child in place.
    /// </summary>
    void disconnect_trigger()
    {
        m_prefab_value.on_changed_event -= on_value_changed_listener;
        m_prefab_value.on_disconnect_event -= on_value_disconnect_listener;
        m_prefab_value = null;
    }

    void set_object()
    {
        if (m_prefab_value != null)
        {
            GameObject prefab_obj = m_prefab_value.Value;

            // The child is kept when its name equals the new prefab's name; otherwise it is
            // destroyed before any replacement, so a null prefab leaves no child.
            if (m_current_game_object != null)
            {
                if (prefab_obj != null && prefab_obj.name == m_current_game_object.name)
                {
                    return;
                }

                Destroy(m_current_game_object);
            }

            if (prefab_obj == null)
                return;

            GameObject instantiated_object = (GameObject)Instantiate(prefab_obj);
            if (instantiated_object != null)
            {
                instantiated_object.layer = gameObject.layer;
                // While unparented, localPosition is the prefab's stored position. Parenting keeps
                // the world position, so reapplying this value makes it an offset from this
                // object.
                Vector3 local_position = instantiated_object.transform.localPosition;
                instantiated_object.transform.parent = gameObject.transform;
                instantiated_object.transform.localPosition = local_position;
                // Zero is skipped so the instance never collapses; for example, 2 doubles the
                // local scale.
                if( m_scale_multiplier != 0.0f )
                {
                    instantiated_object.transform.localScale *= m_scale_multiplier;
                }
                m_current_game_object = instantiated_object;
            }
        }
    }

    void Update()
    {
        if (m_prefab_value != null)
            return;

        if (!cache_value_registry())
        {
            return;
        }

        NamedValueBase named_value = m_value_registry.get_named_value(m_named_value);
        m_prefab_value = named_value as NamedValueObject;

        if (m_prefab_value != null)
        {
            m_prefab_value.on_changed_event += on_value_changed_listener;
            m_prefab_value.on_disconnect_event += on_value_disconnect_listener;
        }
        else
        {
        }

        // Runs even when the lookup failed; set_object does nothing without a bound value.
        set_object();
    }

} // end of class ValueObjectBinding

/*
 * Shows the prefab held by a named object value as a child of this object, and swaps it whenever
 * that value changes. Update keeps looking up the name in the root registry until it finds a
 * NamedValueObject, then subscribes to its change and disconnect events and stops searching. Each
 * change runs set_object, which destroys the old instance and builds a new one. A disconnect
 * unsubscribes and clears the reference, so Update starts searching again.
 */
using UnityEngine;

/// <summary>
/// Displays an instance of the prefab held by a named value as a child of this object.
/// </summary>
public class ValueDisplayObjectBinding : MonoBehaviour
{
    /// <summary>
    /// The name of the NamedValueObject to bind to.
    /// </summary>
    [SerializeField]
    private string m_named_value;

    /// <summary>
    /// Multiplier applied to the scale of the displayed object.
    /// </summary>
    [SerializeField]
    private float m_scale_multiplier = 1f;

    /// <summary>
    /// Name given to the displayed object, if not empty.
    /// </summary>
    [SerializeField]
    private string m_game_object_name = string.Empty;

    private NamedValueRegistry m_value_registry;
    private NamedValueObject m_prefab_value;
    private GameObject m_current_game_object;

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if (string.IsNullOrEmpty(m_named_value))
        {
            Debug.LogError("Invalid m_named_value!", this);
        }
    }

    private void Awake()
    {
    }

    private void OnDestroy()
    {
        // disconnect_trigger dereferences m_prefab_value without a check, so it must only run
        // while bound.
        if (m_prefab_value != null)
        {
            disconnect_trigger();
        }
    }

    private bool cache_value_registry()
    {
        if (m_value_registry == null)
        {
            m_value_registry = NamedValueRegistry.Root;
            // Returns false until the root registry exists, and Update retries on the next frame.
            if (m_value_registry == null)
            {
                return false;
            }
        }

        return true;
    }

    private void on_value_changed_listener(NamedValueBase value_in)
    {
        set_object();
    }

    private void on_value_disconnect_listener(NamedValueBase value_in)
    {
        disconnect_trigger();
    }

    private void disconnect_trigger()
    {
        m_prefab_value.on_changed_event -= on_value_changed_listener;
        m_prefab_value.on_disconnect_event -= on_value_disconnect_listener;
        // Clearing the reference is what lets Update search for and bind the value again.
        m_prefab_value = null;
    }

    /// <summary>
    /// Replaces the displayed object with an instance of the current prefab.
    /// </summary>
    private void set_object()
    {
        if (m_prefab_value == null)
        {
            return;
        }

        GameObject prefab = m_prefab_value.Value;
        if (m_current_game_object != null)
        {
            // Compares against the instance's current name, which is m_game_object_name when that
            // is set.
            if (prefab != null && prefab.name == m_current_game_object.name)
            {
                return;
            }

            Destroy(m_current_game_object);
        }

        // A null prefab leaves nothing displayed, since any old instance was already destroyed
        // above.
        if (prefab == null)
        {
            return;
        }

        GameObject instance = Instantiate<GameObject>(prefab);
        if (instance != null)
        {
            Rigidbody[] bodies = instance.GetComponentsInChildren<Rigidbody>();
            if (bodies != null)
            {
                foreach (Rigidbody body in bodies)
                {
                    // Makes the bodies kinematic so physics does not move the displayed copy.
                    body.isKinematic = true;
                }
            }

            DisplayTransformModifiers modifiers = instance.GetComponent<DisplayTransformModifiers>();
            if (modifiers != null)
            {
                modifiers.apply_transform_modifiers();
            }

            Activator.activate_all_activators(instance, Activator.TriggerType.OnDisplay);

            if (!string.IsNullOrEmpty(m_game_object_name))
            {
                instance.name = m_game_object_name;
            }

            instance.layer = gameObject.layer;

            // Setting transform.parent keeps the world position, so the prefab's local values are
            // saved first and put back after reparenting.
            Vector3 local_position = instance.transform.localPosition;
            Vector3 local_scale = instance.transform.localScale;
            instance.transform.parent = gameObject.transform;
            instance.transform.localPosition = local_position;
            // A zero multiplier keeps the prefab's own scale instead of collapsing it. For
            // example, a scale of 2 with a multiplier of 1.5 gives 3.
            if (m_scale_multiplier != 0f)
            {
                instance.transform.localScale = local_scale * m_scale_multiplier;
            }

            m_current_game_object = instance;
        }
    }

    private void Update()
    {
        // Once we bind to the value do nothing else.
        if (m_prefab_value != null)
        {
            return;
        }

        if (!cache_value_registry())
        {
            return;
        }

        var value = m_value_registry.get_named_value(m_named_value);
        // A value of any other type gives null here, so Update looks it up again on the next
        // frame.
        m_prefab_value = value as NamedValueObject;

        if (m_prefab_value != null)
        {
            m_prefab_value.on_changed_event += on_value_changed_listener;
            m_prefab_value.on_disconnect_event += on_value_disconnect_listener;
        }

        // When nothing was bound, set_object returns at once.
        set_object();
    }
}

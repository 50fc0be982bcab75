using UnityEngine;

/// <summary>
/// Attach this to a plane to make its image data pulse in its alpha.
/// </summary>
public class VisibilityPulse : MonoBehaviour
{
	/// <summary>
	/// The start time for updating.
	/// </summary>
	private float m_start_time;

    /// <summary>
    /// Reference to the value registry we are listening to.
    /// </summary>
    private ICDNamedValueRegistry m_value_registry;

	/// <summary>
	/// The NamedValueBase Named value trigger we are listening to.
	/// </summary>
	[SerializeField]
	public string m_named_value_trigger;

    /// <summary>
    /// Cached reference to the smart value.
    /// </summary>
    private SmartValue<bool> m_trigger_value;

    /// <summary>
    /// The time between pulses, in seconds.
    /// </summary>
    [SerializeField]
    private float m_interval = .3f;

    /// <summary>
    /// The total length of the pulsing, in seconds.
    /// </summary>
    [SerializeField]
    private float m_duration = 3f;

    /// <summary>
    /// Whether we should only alternate children's renderer flags.
    /// </summary>
    [SerializeField]
    private bool m_toggle_children_only = false;

    /// <summary>
    /// Whether we are pulsing.
    /// </summary>
    private bool m_is_pulsing = false;

    /// <summary>
    /// The last interval that we set the value for.
    /// </summary>
    private bool m_last_interval = false;

    /// <summary>
    /// Current state of visibility.
    /// </summary>
    private bool m_current_visible_state;

    /// <summary>
    /// Called when the component is initialized.
    /// </summary>
    private void Awake()
    {
    }

    /// <summary>
    /// Called when the object is disabled.
    /// </summary>
    private void OnDisable()
    {
        // Disabling ends any pulse on the final state, so the object is never left mid-flash.
        set_final_state();
    }

    private void OnDestroy()
    {
        disconnect_trigger();
    }

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (string.IsNullOrEmpty (m_named_value_trigger))
		{
            // Do not warn as this class can be fired without a value registry 
		}

		if (m_interval < 0)
		{
		}

		if (m_duration < 0)
		{
		}
	}

    /// <summary>
    /// Cache the value registry.
    /// </summary>
    /// <returns><c>true</c>, if value registry was cached, <c>false</c> otherwise.</returns>
    private bool cache_value_registry()
    {
        if (m_value_registry == null)
        {
            // The registry is found from this object and the value name. null means it is not
            // available yet, and Update retries next frame.
            m_value_registry = CDNamedValueRegistry.find_registry(gameObject, m_named_value_trigger);
            if (m_value_registry == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Set the visibility to the final target result at the end of the pulsing.
    /// </summary>
    private void set_final_state()
    {
        if (m_trigger_value != null)
        {
            // Visibility is the inverse of the value: true hides, false shows.
            set_visible(!m_trigger_value.Value);
        }
    }

    /// <summary>
    /// Triggered by the value registry change.
    /// </summary>
    /// <param name="value_in">The value that triggered this.</param>
    private void on_value_changed_listener(SmartValue<bool> value_in)
    {
        // reset the pulsing.
        if (m_trigger_value != null)
        {
            // A change restarts the pulse from now, starting on the new final state.
            m_start_time = Time.time;
            m_is_pulsing = true;
            set_visible(!value_in.Value);
        }
    }

    private void on_value_disconnect_listener(SmartValue<bool> value_in)
    {
        disconnect_trigger();
    }

    private void disconnect_trigger()
    {
        if (m_trigger_value != null)
        {
            m_trigger_value.on_changed_event -= on_value_changed_listener;
            m_trigger_value.on_disconnect_event -= on_value_disconnect_listener;
            m_trigger_value = null;
        }
    }

    /// <summary>
    /// Update the visibility of all renderers or renderer children.
    /// </summary>
    /// <param name="is_visible">Whether it is visible.</param>
    private void set_visible(bool is_visible)
    {
        m_current_visible_state = is_visible;
        if (m_toggle_children_only)
        {
            set_visible_in_children(gameObject, is_visible);
        }
        else
        {
            set_visible(gameObject, is_visible);
        }
    }

    /// <summary>
    /// Applies to the object and, recursively, to all its descendants. Children-only mode skips the
    /// root's own components.
    /// </summary>
    private void set_visible(GameObject game_object, bool is_visible)
    {
        VisibilityPulse.set_renderer_visible(game_object, is_visible);
        set_visible_in_children(game_object, is_visible);
    }

    private void set_visible_in_children(GameObject game_object, bool is_visible)
    {
        for (int i = 0; i < game_object.transform.childCount; i++)
        {
            set_visible(game_object.transform.GetChild(i).gameObject, is_visible);
        }
    }

    private static void set_renderer_visible(GameObject game_object, bool is_visible)
    {
        // Both NGUI widgets and Renderers are switched, so either kind of drawing is hidden.
        UIWidget[] widgets = game_object.GetComponents<UIWidget>();
        foreach (UIWidget widget_item in widgets)
        {
            widget_item.enabled = is_visible;
        }

        Renderer[] renderers = game_object.GetComponents<Renderer>();
        foreach (Renderer renderer_item in renderers)
        {
            renderer_item.enabled = is_visible;
        }
    }

	/// <summary>
	/// Update. Runs the pulse if it should.
	/// </summary>
	private void Update()
	{
        // Pulse takes precedence over initial state.
        if (m_is_pulsing)
        {
            float total_time = Time.time - m_start_time;
            // If its been long enough or its disabled, stop.
            if (total_time >= m_duration || m_interval <= 0.0f)
            {
                set_final_state();
                m_is_pulsing = false;
                return; // do not update further after pulsing has ended.
            }

            // Otherwise, set the visibility based on the interval we are in.
            bool visible_state = (total_time % (m_interval * 2.0f)) > m_interval;
            if (m_last_interval != visible_state)
            {
                // This flips the current state rather than reading the value, so the pattern
                // depends on the state set when the pulse began.
                set_visible(!m_current_visible_state);
                m_last_interval = visible_state;
            }

            return; // do not update further after we've applied the pulse state
        }

        // If we have not yet applied the initial state, try.
        // This allows for persistent windows (like a Hit window) to be reusable after the first time.
        if (m_trigger_value == null)
        {
            if (!cache_value_registry())
            {
                return;
            }

            // Try to cache the value.
            var value = this.m_value_registry.get_named_value(this.m_named_value_trigger) as SmartValue<bool>;
            if (value != null)
            {
                m_trigger_value = value;
                // A change within the last second counts as fresh and is pulsed. Older values are
                // applied without pulsing.
                if (m_trigger_value.SecondsSinceLastChange < 1.0f)
                {
                    // If its less than a second old, we pulse the value.
                    m_start_time = Time.time;
                    m_is_pulsing = true;
                    set_visible(value.Value);
                }
                else
                {
                    // otherwise, set the value immediately.
                    set_visible(!value.Value);
                }

                // This subscribes only once. A bound m_trigger_value skips this block until a
                // disconnect clears it.
                m_trigger_value.on_changed_event += on_value_changed_listener;
                m_trigger_value.on_disconnect_event += on_value_disconnect_listener;
            }
        }
	}
}

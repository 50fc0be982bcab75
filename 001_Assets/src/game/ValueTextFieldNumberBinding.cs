using UnityEngine;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// Shows a NamedValueInt from the root registry as text, counting and blinking toward each new
/// value.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class ValueTextFieldNumberBinding : MonoBehaviour
{
	/// <summary>
	/// The name of the NamedValueInt to bind to.
	/// </summary>
	[SerializeField]
	private string m_named_value;

    /// <summary>
    /// The string prefix for all values.
    /// </summary>
    [SerializeField]
    private string m_prefix;

    /// <summary>
    /// The string postfix for all values.
    /// </summary>
    [SerializeField]
    private string m_postfix;

    /// <summary>
    /// A string restricting the display of a minimum number of characters or bytes for the display.
    /// </summary>
    [SerializeField]
    private string m_number_formatting_options = string.Empty;

    /// <summary>
    /// The curve that specifies how interpolation is applied during the counting process.
    /// </summary>
	[SerializeField]
	private AnimationCurve m_counting_curve;

    /// <summary>
    /// Whether the text field should count when the target value is larger than the current starting point.
    /// </summary>
    [SerializeField]
    private bool m_enable_count_up = true;

    /// <summary>
    /// Whether the text field should count when the target value is lower than the current starting point.
    /// </summary>
    [SerializeField]
    private bool m_enable_count_down = true;

    /// <summary>
    /// Whether or not the text field should blink to the blink up color when the target value is larger than the current starting point.
    /// </summary>
	[SerializeField]
	private bool m_enable_blinks_up = false;

    /// <summary>
    /// Whether or not the text field should blink to the blink down color when the target value lower than the current starting point.
    /// </summary>
	[SerializeField]
	private bool m_enable_blinks_down = false;

    /// <summary>
    /// Whether the amount text scales when counting.
    /// </summary>
    [SerializeField]
    private bool m_enable_tween_scale = false;

    /// <summary>
    /// How long count updates take
    /// </summary>
    [SerializeField]
    private float m_counting_timespan_in_seconds = 3f;

    /// <summary>
    /// How fast the text field will blink.
    /// </summary>
	[SerializeField]
	private float m_blinks_per_second = 2f;

    /// <summary>
    /// How long the blink effect takes total.
    /// </summary>
    [SerializeField]
    private float m_blinks_timespan_in_seconds = 3f;

    /// <summary>
    /// The color to blink to when we are gaining value.
    /// </summary>
	[SerializeField]
	private Color m_blink_color_up = Color.green;

    /// <summary>
    /// The color to blink to when we are losing value.
    /// </summary>
	[SerializeField]
	private Color m_blink_color_down = Color.red;

    private int m_starting_value = 0;
    private int m_target_value = 0;
	private int m_current_value = 0;
	private Color m_current_blink_color = Color.white;
	private Color m_original_color = Color.white;
	private float m_counting_time_counter = 0;
	private float m_blink_time_counter = 0;
	private bool m_is_counting = false;
	private bool m_is_blinking = false;
    private UILabel m_numeric_label;
    private NamedValueRegistry m_value_registry;
    private NamedValueInt m_int_value;
    private TweenScale m_tween_scale;

    public int TargetValue
    {
        get { return m_target_value; }
        set
        {
            // Inactive objects cannot run coroutines, so the value is shown at once without
            // effects.
            if(!gameObject.activeInHierarchy)
            {
                m_target_value = value;
                m_current_value = value;
                set_text();
                return;
            }

            // Both effects compare the target with this starting value, taken from the number
            // currently shown.
            m_starting_value = m_current_value;
            m_target_value = value;

            // If the new value is different from the current value go do our blink and count updates
            apply_blinking();
            apply_counting();
        }
    }

    [Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        if(!m_enable_count_up && m_enable_count_down)
        {
        }

        if(!m_enable_blinks_up && m_enable_blinks_down)
        {
        }

		if (string.IsNullOrEmpty (m_named_value))
		{
			UnityEngine.Debug.LogError ("ValueTextFieldNumberBinding: Invalid m_named_value!", this);
		}
    }

    private void Awake()
    {
        m_numeric_label = GetComponent<UILabel>();
        // The label colour is captured once, and every blink returns to it.
        m_original_color = m_numeric_label.color;
        m_current_blink_color = m_original_color;

        if (m_enable_tween_scale)
        {
            m_tween_scale = GetComponent<TweenScale>();
        }
    }

	private void OnDestroy()
	{
		if(m_int_value != null)
		{
            m_int_value.on_changed_event -= on_value_changed_listener;
			m_int_value.on_disconnect_event -= on_int_value_disconnect_listener;
		}
	}

    private bool cache_value_registry()
    {
        if (m_value_registry == null)
        {
            m_value_registry = NamedValueRegistry.Root;
            if (m_value_registry == null)
            {
                return false;
            }
        }

        return true;
    }

    private void on_value_changed_listener(NamedValueBase value_in)
    {
        // This listener is only subscribed on a NamedValueInt, so the cast holds.
        TargetValue = (value_in as NamedValueInt).Value;
    }

	/// <summary>
	/// Clearing m_int_value makes Update look the value up and rebind on the next frame.
	/// </summary>
	private void on_int_value_disconnect_listener(NamedValueBase value_in)
	{
		value_in.on_changed_event -= on_value_changed_listener;
		value_in.on_disconnect_event -= on_int_value_disconnect_listener;
		m_int_value = null;
	}

    /// <summary>
    /// Modify our blinking based on values.
    /// </summary>
	private void apply_blinking()
	{
		// Resetting the counter gives a running blink its full timespan again.
		m_blink_time_counter = 0;
		if(m_blinks_per_second > 0 && m_blinks_timespan_in_seconds > 0)
		{
			// The colour only changes for an enabled direction. Otherwise the last colour set
			// stays, starting with the original.
			if(m_target_value > m_starting_value)
			{
                if(m_enable_blinks_up)
				    m_current_blink_color = m_blink_color_up;
			}
            else if(m_target_value < m_starting_value)
            {
                if(m_enable_blinks_down)
				    m_current_blink_color = m_blink_color_down;
            }

			if(!m_is_blinking)
			{
				StartCoroutine(update_color_coroutine());
			}
		}
	}

    /// <summary>
    /// The coroutine to update our coloration.
    /// </summary>
    /// <returns></returns>
	private IEnumerator update_color_coroutine()
	{
		m_is_blinking = true;
		bool color_on = true;
		// With 2 blinks per second over 3 seconds, each wait is 0.5 seconds, giving 6 colour
		// toggles.
		float percentage_of_max_time = m_blink_time_counter / m_blinks_timespan_in_seconds;

		while(percentage_of_max_time < 1.0f)
		{
			m_numeric_label.color = color_on ? m_current_blink_color : m_original_color;
			color_on = !color_on;

			float wait = 1.0f / m_blinks_per_second;
			yield return new WaitForSeconds(wait);
			m_blink_time_counter += wait;
			percentage_of_max_time = m_blink_time_counter / m_blinks_timespan_in_seconds;
		}

		// Always end on the original colour, whichever phase the last toggle left.
		m_numeric_label.color = m_original_color;
		m_blink_time_counter = 0;
		m_is_blinking = false;

		yield return null;
	}

    /// <summary>
    /// Modify our calling if its deemed necessary.
    /// </summary>
    private void apply_counting()
    {
		m_counting_time_counter = 0f;

        // if we aren't saying count up and I'm trying to count up, or if we aren't counting down and I'm trying to do so we just set
        // the value immediately
        if ((!m_enable_count_up && m_current_value < m_target_value) || (!m_enable_count_down && m_current_value > m_target_value))
        {
            m_current_value = m_target_value;
            set_text();
            return;
        }



        // && binds tighter than ||, so this reads up || (down && timespan > 0). With counting up
        // enabled and a zero timespan, the ratio becomes infinite after the first step and snaps
        // to the target.
        if (m_enable_count_up || m_enable_count_down && m_counting_timespan_in_seconds > 0)
        {
            if (!m_is_counting)
            {
                StartCoroutine(update_number_coroutine());
            }
        }
        else
        {
            m_current_value = m_target_value;
            set_text();
        }
    }

    /// <summary>
    /// The coroutine to update our counting.
    /// </summary>
    /// <returns></returns>
    private IEnumerator update_number_coroutine()
    {
        m_is_counting = true;

        if(m_tween_scale != null)
        {
            m_tween_scale.enabled = true;
        }

        float percentage_of_max_time = 0f;
        while(m_current_value != m_target_value)
        {
            if(percentage_of_max_time < 1.0f)
            {
                float percentage_toward_target;
                if(m_counting_curve != null && m_counting_curve.keys.Length > 0)
                {
                    percentage_toward_target = m_counting_curve.Evaluate(percentage_of_max_time);
                }
                else
                {
                    percentage_toward_target = percentage_of_max_time;
                }

                // Rounding keeps the displayed number whole while it is interpolated.
                int new_current_value = Mathf.RoundToInt(Mathf.Lerp(m_starting_value, m_target_value, percentage_toward_target));
                if(new_current_value != m_current_value)
                {
                    m_current_value = new_current_value;
                    set_text();
                }
            }
            else
            {
                // Snapping makes the values match, so the loop ends after this step.
                m_current_value = m_target_value;
                set_text();
            }

            // The step is a fixed 0.04 seconds, so a 3-second count takes about 75 updates.
            yield return new WaitForSeconds(0.04f);
            m_counting_time_counter += 0.04f;
            percentage_of_max_time = m_counting_time_counter / m_counting_timespan_in_seconds;
        }

        m_starting_value = m_current_value;
        m_counting_time_counter = 0;
        m_is_counting = false;

        if(m_tween_scale != null)
        {
            m_tween_scale.enabled = false;
            // The scale tween is reset to its start so the text is not left mid-scale.
            m_tween_scale.value = m_tween_scale.from;
        }

        yield return null;
    }

    /// <summary>
    /// Sets the text based on the current value and formatting options.
    /// </summary>
    private void set_text()
    {
        string number_string = string.Empty;
        // Until bound, only the prefix and postfix are shown.
        if (m_int_value != null)
        {
            if (string.IsNullOrEmpty(m_number_formatting_options))
            {
                number_string = m_current_value.ToString();
            }
            else
            {
                // The format string takes the number as {0}. For example, "{0:N0}" turns 1234 into
                // 1,234 in an English culture.
                number_string = string.Format(m_number_formatting_options, m_current_value);
            }
        }

        m_numeric_label.text = string.Format("{0}{1}{2}", m_prefix, number_string, m_postfix);
    }

    private void Update()
    {
        // Once we bind to the value do nothing else.
        if(m_int_value != null)
        {
            return;
        }

        if(!cache_value_registry())
        {
            return;
        }

        var value = m_value_registry.get_named_value(m_named_value);
        m_int_value = value as NamedValueInt;

        if (m_int_value != null)
        {
            m_int_value.on_changed_event += on_value_changed_listener;
            m_int_value.on_disconnect_event += on_int_value_disconnect_listener;

			// The first value is shown directly, without counting or blinking.
			m_current_value = m_int_value.Value;
			set_text();
        }
    }

    /// <summary>
    /// Deactivating the GameObject stops both coroutines, so each effect is finished here and its
    /// flag cleared so it can start again.
    /// </summary>
    private void OnDisable()
    {
        if(m_is_counting)
        {
            m_is_counting = false;
            m_current_value = m_target_value;
            set_text();
        }

        if(m_is_blinking)
        {
            m_is_blinking = false;
            m_blink_time_counter = 0;
            m_numeric_label.color = m_original_color;
        }
    }
}

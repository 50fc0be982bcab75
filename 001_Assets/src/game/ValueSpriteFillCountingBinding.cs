using UnityEngine;
using System.Collections;

/// <summary>
/// Animate a sprite fill from one value to another.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class ValueSpriteFillCountingBinding : ValueFloatBinding
{
    /// <summary>
    /// Fill is (v - min) / (max - min). With min 0 and max 200, a value of 50 gives 0.25. The
    /// defaults span the whole int range, so small values show about half full.
    /// </summary>
    [SerializeField]
    private float m_min_value = int.MinValue;
    [SerializeField]
    private float m_max_value = int.MaxValue;
    [SerializeField]
    private float m_counting_timespan_in_seconds = 3f;
    [SerializeField]
    private float m_time_between_updates = .04f;
    [SerializeField]
    private AnimationCurve m_counting_curve;
    [SerializeField]
    private bool m_enable_count_up = true;
    [SerializeField]
    private bool m_enable_count_down = true;
    [SerializeField]
    private bool m_prefill_initial_value;
    [SerializeField]
    private UI2DSprite m_filled_sprite_glow;

    private float m_starting_value = 0;
    private float m_target_value = 0;
    private float m_current_value = 0;
    private float m_counting_time_counter = 0;
    private bool m_is_counting = false;
    private bool m_prefill_applied;
    private bool m_awake_complete;
    private UISprite m_filled_sprite = null;

    public float TargetValue
    {
        get { return m_target_value; }
        set
        {
            // Inactive objects cannot start coroutines, so the value is applied at once.
            if(!gameObject.activeInHierarchy)
            {
                instant_fill(value);
                return;
            }

            // Sets that arrive before Awake are dropped, because the sprite is not cached yet.
            if(!m_awake_complete)
            {
                return;
            }

            // With prefill on, the first value is shown instantly as the starting point. Later
            // values animate.
            if (m_prefill_initial_value && !m_prefill_applied)
            {
                // if there is no initial value, prefill the starting value
                // in this case we just throw this set away, applying it as the starting value
                m_prefill_applied = true;
                instant_fill(value);
                return;
            }

            // Starting from the shown value lets a new target given mid-count continue from where
            // the bar is.
            m_starting_value = m_current_value;
            m_target_value = value;

            // If the new value is different from the current value go do our counting update
            apply_counting();
        }
    }

    public override void Awake()
    {
        base.Awake();
        m_filled_sprite = gameObject.GetComponent<UISprite>();
        m_awake_complete = true;
    }

    private void instant_fill(float amount)
    {
        m_target_value = amount;
        m_current_value = amount;
        set_fill();
    }

    /// <summary>
    /// Modify our calling if its deemed necessary.
    /// </summary>
    private void apply_counting()
    {
        // Resetting the timer makes a new target take the full timespan again.
        m_counting_time_counter = 0f;

        // if we aren't saying count up and I'm trying to count up, or if we aren't counting down and I'm trying to do so we just set
        // the value immediately
        if ((!m_enable_count_up && m_current_value < m_target_value) || (!m_enable_count_down && m_current_value > m_target_value))
        {
            m_current_value = m_target_value;
            set_fill();
            return;
        }

        if (m_counting_timespan_in_seconds > 0)
        {
            // A running coroutine reads the new start and target fields, so a second one is never
            // started.
            if (!m_is_counting)
            {
                StartCoroutine(update_number_coroutine());
            }
        }
        else
        {
            m_current_value = m_target_value;
            set_fill();
        }
    }

    /// <summary>
    /// The coroutine to update our counting.
    /// </summary>
    /// <returns></returns>
    private IEnumerator update_number_coroutine()
    {
        m_is_counting = true;

        if (m_filled_sprite_glow != null)
        {
            m_filled_sprite_glow.gameObject.SetActive(true);
        }

        float percentage_of_max_time = 0f;
        while (m_current_value != m_target_value)
        {
            if (percentage_of_max_time < 1.0f)
            {
                float percentage_toward_target;
                if (m_counting_curve != null && m_counting_curve.keys.Length > 0)
                {
                    percentage_toward_target = m_counting_curve.Evaluate(percentage_of_max_time);
                }
                else
                {
                    percentage_toward_target = percentage_of_max_time;
                }

                // Rounding to whole numbers means the fill moves in whole-unit steps. A range of 0
                // to 1 only ever shows empty or full.
                int new_current_value = Mathf.RoundToInt(Mathf.Lerp(m_starting_value, m_target_value, percentage_toward_target));
                if (new_current_value != m_current_value)
                {
                    m_current_value = new_current_value;
                    set_fill();
                }
            }
            else
            {
                // Once the time is up, snap to the target and stop. This also covers a curve that
                // never reaches 1.
                m_current_value = m_target_value;
                set_fill();
                break;
            }

            // With a 3-second timespan and 0.04-second updates, the count takes about 75 steps.
            yield return new WaitForSeconds(m_time_between_updates);
            m_counting_time_counter += m_time_between_updates;
            percentage_of_max_time = m_counting_time_counter / m_counting_timespan_in_seconds;
        }

        if (m_filled_sprite_glow != null)
        {
            m_filled_sprite_glow.gameObject.SetActive(false);
        }

        m_starting_value = m_current_value;
        m_counting_time_counter = 0;
        m_is_counting = false;

        yield return null;
    }

    /// <summary>
    /// Sets the fill on the sprite based on our current value and min and max values.
    /// </summary>
    private void set_fill()
    {
        // Clamping writes back to m_current_value, so a target outside the range keeps the loop
        // running until the timespan ends.
        if (m_current_value < m_min_value)
        {
            m_current_value = m_min_value;
        }

        if (m_current_value > m_max_value)
        {
            m_current_value = m_max_value;
        }

        float filled_percentage = get_percentage_conversion(m_current_value);
        if (m_filled_sprite != null)
        {
            m_filled_sprite.fillAmount = filled_percentage;            
        }
        
        if (m_filled_sprite_glow != null)
        {
            m_filled_sprite_glow.fillAmount = filled_percentage;
        }
    }

    /// <summary>
    /// Gets the percentage remaining based on the current values for max and min.
    /// </summary>
    /// <param name="data">value</param>
    /// <returns>a percentage out of 1</returns>
    private float get_percentage_conversion(float data)
    {
        // Sanity check that the values are reasonable.
        if (Mathf.Abs(m_max_value - m_min_value) < float.Epsilon)
        {
            // Equal bounds give 0 instead of dividing by zero.
            return 0f;
        }

        float percentage = (data - m_min_value) / (m_max_value - m_min_value);
        return percentage;
    }

    /// <summary>
    /// Handles binding trigger events.
    /// </summary>
    /// <param name='game_object'>
    /// Game object that triggered the event.
    /// </param>
    /// <param name='value'>
    /// Fill value.
    /// </param>
    protected override void trigger_binding(GameObject game_object, float value)
    {
        TargetValue = value;
    }

    /// <summary>
    /// Deactivating the GameObject stops its coroutines. The target is applied here, and the flag
    /// is cleared so the next change can start counting again.
    /// </summary>
    private void OnDisable()
    {
        if(m_is_counting)
        {
            m_is_counting = false;
            m_current_value = m_target_value;
            set_fill();
            if (m_filled_sprite_glow != null)
            {
                m_filled_sprite_glow.gameObject.SetActive(false);
            }
        }
    }
}

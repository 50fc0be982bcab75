/*
 * Animates a displayed coin count toward the player's real coin total. The count and a pulse flag
 * are kept in the named value registry, where UI can read them. init subscribes to CoinManager's
 * coins-added event and sets the display to the current total. Each event sets a new target and
 * starts the coroutine if none is running, and a running coroutine reads the target every frame.
 * Small gaps move one coin per time step, larger gaps switch to a fixed-length lerp, and a pulse
 * is triggered at a set interval. Awake must run before init or the static properties are used.
 */
using System;
using System.Collections;
using UnityEngine;

public class DisplayValueManager : MonoBehaviour
{
  [SerializeField]
  private float m_time_step_coin_display = 0.25f;

  [SerializeField]
  private float m_total_time_coin_display = 3f;
  
  [SerializeField]
  private float m_time_between_pulses_coin_display = 0.75f;

  [SerializeField]
  private int m_coins_before_time_based_mode = 10;

  /// <summary>
  /// Holds one animated value's timing settings, its target and get/set delegates, so the coroutine
  /// can drive any int display.
  /// </summary>
  private class IncrementCoroutineInfo
  {
    public float m_time_steps = 0.25f;
    public float m_total_time = 3f;
    /// <summary>
    /// set_constants recomputes this as 1 / total time. For example, 3 s gives about 0.333.
    /// </summary>
    public float m_inverse_total_time = 0.33f;

    public float m_time_between_periodic_action = 0.75f;
    public int m_difference_before_time_based_mode = 10;

    public bool m_coroutine_running = false;
    public bool m_duration_fixed = false;

    public int m_target_value = 0;
    public Action<int> m_set_display_value;
    public Func<int> m_get_display_value;
    public Action m_periodic_function_call;

    public IncrementCoroutineInfo(int base_value, Action<int> value_setter, Func<int> value_getter, Action periodic_function_call = null)
    {
      m_target_value = base_value;
      m_set_display_value = value_setter;
      m_get_display_value = value_getter;
      m_periodic_function_call = periodic_function_call;
    }

    public void set_constants(float time_step, float total_time, float time_between_action, int difference_before_switch)
    {
      m_time_steps = time_step;
      m_total_time = total_time;
      m_time_between_periodic_action = time_between_action;
      m_difference_before_time_based_mode = difference_before_switch;
      m_inverse_total_time = 1 / m_total_time;
    }
  }
  
  private static NamedValueInt s_display_coins = null;
  public static int DisplayCoins
  {
    get { return s_display_coins.Value; }
    set { s_display_coins.Value = value; }
  }

  private static NamedValueBool s_player_coins_scaling_active;
  public static bool PlayerCoinsScalingActive
  {
    get { return s_player_coins_scaling_active.Value; }
    set { s_player_coins_scaling_active.Value = value; }
  }

  private IncrementCoroutineInfo m_display_coin_coroutine_info;

  private void Awake()
  {
    // Registered under fixed names with starting values of 0 and true.
    s_display_coins = NamedValueRegistry.Root.set_int("DisplayValueManager.DisplayCoins", 0);
    s_player_coins_scaling_active = NamedValueRegistry.Root.set_bool("DisplayValueManager.PlayerCoinsScalingActive", true);
  }

  public void init(CoinManager coin_manager)
  {
    CoinManager.on_coins_added_event += on_coins_added_listener;
    // The display starts at the real total, so init causes no count-up.
    DisplayCoins = coin_manager.PlayerCoins;
    m_display_coin_coroutine_info = new IncrementCoroutineInfo(DisplayCoins, set_coin_display_value, get_coin_display_value, pulse_coin_counter);
    m_display_coin_coroutine_info.set_constants(m_time_step_coin_display, m_total_time_coin_display, m_time_between_pulses_coin_display, m_coins_before_time_based_mode);
  }

  private void set_coin_display_value(int display_value)
  {
    DisplayCoins = display_value;
  }

  private int get_coin_display_value()
  {
    return DisplayCoins;
  }

  private void on_coins_added_listener(int amount, int delta, PlayerResourceChangeSource source)
  {
    // A gap of 0 or 1 is set directly. For example, display 100 and amount 101 set 101.
    if (Mathf.Abs(DisplayCoins - amount) <= 1)
    {
      DisplayCoins = amount;
      return;
    }

    // Updated even while the coroutine runs, because the coroutine checks the target each frame.
    m_display_coin_coroutine_info.m_target_value = amount;
    if (!m_display_coin_coroutine_info.m_coroutine_running)
    {
      StartCoroutine(property_increment_coroutine(m_display_coin_coroutine_info));
    }
  }

  private IEnumerator property_increment_coroutine(IncrementCoroutineInfo increment_info)
  {
    increment_info.m_coroutine_running = true;
    check_set_duration_fixed(increment_info);
    float t = 0;
    // Starts at the full interval, so the first frame already triggers a pulse.
    float periodic_t = increment_info.m_time_between_periodic_action;

    // Captured once. The fixed-length lerp always starts from this value, even if the target later
    // changes.
    float start_value = increment_info.m_get_display_value();
    
    while (increment_info.m_get_display_value() != increment_info.m_target_value)
    {
      // The mode only ever switches from stepping to fixed length, never back.
      if (!increment_info.m_duration_fixed && check_set_duration_fixed(increment_info))
      {
        t = 0;    // Reset the count down if switching to fixed duration mode.
      }

      if (increment_info.m_duration_fixed)
      {
        // At 60 fps with a 3 s total, t grows by about 0.0056 each frame and reaches 1 after 3 s.
        // The rounded lerp then equals the target and the loop ends.
        t += Time.deltaTime * increment_info.m_inverse_total_time;
        float value = Mathf.Lerp(start_value, (float)increment_info.m_target_value, t);
        increment_info.m_set_display_value(Mathf.RoundToInt(value));
      }
      else
      {
        t += Time.deltaTime;
        if (t >= increment_info.m_time_steps)
        {
          t -= increment_info.m_time_steps;
          // Moves one coin toward the target per time step. With a 0.25 s step, a gap of 5 takes
          // about 1.25 s.
          increment_info.m_set_display_value(increment_info.m_get_display_value() + (int)Mathf.Sign(increment_info.m_target_value - increment_info.m_get_display_value()));
        }
      }

      // Handle periodic action case.
      if( increment_info.m_periodic_function_call != null )
      {
        periodic_t += Time.deltaTime;
        if( periodic_t >= increment_info.m_time_between_periodic_action )
        {
          periodic_t -= increment_info.m_time_between_periodic_action;
          increment_info.m_periodic_function_call();
        }
      }

      yield return new WaitForEndOfFrame();
    }

    // Cleared only when the display reaches the target, which lets the next event start a new
    // coroutine.
    increment_info.m_coroutine_running = false;
  }

  private bool check_set_duration_fixed(IncrementCoroutineInfo increment_info)
  {
    increment_info.m_duration_fixed = Mathf.Abs(increment_info.m_get_display_value() - increment_info.m_target_value) > increment_info.m_difference_before_time_based_mode;
    return increment_info.m_duration_fixed;
  }

  /// <summary>
  /// Only sets the flag to true, and nothing here clears it.
  /// </summary>
  public static void pulse_coin_counter()
  {
    PlayerCoinsScalingActive = true;
  }
}

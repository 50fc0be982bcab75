/*
 * Publishes the FPS counter's value, colour and visibility through the named value registry, fed
 * by events from the FpsTracker singleton. Awake registers this object as the singleton and builds
 * the three colours. Start turns the object off outside debug builds, creates the named values
 * with visibility forced off, and subscribes to the tracker's FPS and level events.
 */
using UnityEngine;

/**
 * A UI element that displays the current FPS.
 */
public class FpsTrackerUI : MonoBehaviourSingleton<FpsTrackerUI>
{
  // Color change interface
  private NamedValue<ComparableColor> m_counter_color;

  // Visibility interface
  private NamedValueBool m_visible;

  // FPS count interface
  private NamedValueInt m_count;

  // Colors
  private ComparableColor m_comparable_color_green;
  /// <summary>
  /// The colours are built once in Awake, so each level change reuses the same objects.
  /// </summary>
  private ComparableColor m_comparable_color_yellow;
  private ComparableColor m_comparable_color_red;

  /// <summary>
  /// Returns false and ignores writes until Start has created m_visible.
  /// </summary>
  public bool IsFPSCounterVisible
  {
    get
    {
      if( m_visible == null )
      {
        return false;
      }

      return m_visible.Value;
    }

    set
    {
      if (m_visible != null)
      {
        m_visible.Value = value;
      }
    }
  }

  private void Awake()
  {
    MonoBehaviourSingleton<FpsTrackerUI>.Instance = this;

    m_comparable_color_green = new ComparableColor(Utility.COLOR_GREEN);
    m_comparable_color_yellow = new ComparableColor(Utility.COLOR_YELLOW);
    m_comparable_color_red = new ComparableColor(Utility.COLOR_RED);
  }

	private void Start ()
	{
    // Only keep the counter object active in debug builds.
    gameObject.SetActive(UnityEngine.Debug.isDebugBuild);

    // Setup named value interfaces.
    m_counter_color = NamedValueRegistry.Root.set_named_value<ComparableColor>("FPSCounterColor");
    m_visible = NamedValueRegistry.Root.set_bool("FPSCounterVisible", false);
    m_count = NamedValueRegistry.Root.set_int("FPSCount");

    // Prevent the counter from showing up by default.
    m_visible.Value = false;

    // These lines still run after the object is turned off above, so the named values and
    // subscriptions exist in release builds too.
    MonoBehaviourSingleton<FpsTracker>.Instance.on_fps_update_event += on_fps_update_listener;
    MonoBehaviourSingleton<FpsTracker>.Instance.on_fps_level_update_event += on_fps_state_update_listener;
	}

  private void on_fps_update_listener(int fps)
  {
    m_count.Value = fps;
  }

  private void on_fps_state_update_listener(FpsTracker.FpsLevel fps_state)
  {
    // Any level other than High, Medium or Low leaves the colour unchanged.
    switch (fps_state)
    {
      case FpsTracker.FpsLevel.High:
        m_counter_color.Value = m_comparable_color_green;
        break;
      case FpsTracker.FpsLevel.Medium:
        m_counter_color.Value = m_comparable_color_yellow;
        break;
      case FpsTracker.FpsLevel.Low:
        m_counter_color.Value = m_comparable_color_red;
        break;
    }
  }
}

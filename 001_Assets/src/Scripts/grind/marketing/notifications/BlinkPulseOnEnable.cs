using UnityEngine;

/// Cause a NGUI UIWidget's Renderable to blink on and off meant to attract attention to the
/// enabled state of the widget.  The GameObject ancestry determines widget availability.
public class BlinkPulseOnEnable : MonoBehaviour
{
  [SerializeField]
  float m_interval = 1.0f;

  [SerializeField]
  float m_duration = float.MaxValue;

  private float m_start_time = 0.0f;
  bool m_is_pulsing = true;
  bool m_is_hidden = false;
  bool m_current_visible_state = true;
  bool m_last_interval = false;

  [System.Diagnostics.Conditional("UNITY_EDITOR")]
  void validity_checks()
  {
    if (m_interval < 0.0f)
    {
      Debug.LogError("m_interval is negative!", this);
    }

    if (m_duration < 0.0f)
    {
      Debug.LogError("m_duration is negative!", this);
    }
  }

  void Awake()
  {
  }

  // When the widget is enabled, we pulse it
  void OnEnable()
  {
    // Only the timing is reset. After the pulse ends or disable() is called, re-enabling doesn't
    // resume pulsing; restart() is needed.
    m_start_time = Time.time;
  }

  /// Disable the pulsing animation and hide the widget.
  public void disable()
  {
    m_is_pulsing = false;
    set_visible(false);
  }

  /// Enable the pulsing animation from the beginning.
  public void restart()
  {
    m_is_pulsing = true;
    m_last_interval = false;
    m_start_time = Time.time;
    set_visible(true);
  }

  /// Render this sprite completely off, despite the pulse
  public void hide(bool should_hide)
  {
    // While hidden, Update() does nothing. Unhiding shows the widget and the pulse continues on
    // its original timing.
    m_is_hidden = should_hide;
    set_visible(!should_hide);
  }

  void set_visible(bool is_visible)
  {
    // The cached state avoids walking the hierarchy when nothing changes; it assumes nothing else
    // toggles these components.
    if (is_visible == m_current_visible_state)
    {
      return;
    }

    m_current_visible_state = is_visible;
    set_visible(this.gameObject, is_visible);
  }

  /// <summary>
  /// Recurses through every descendant, toggling each UIWidget and Renderer.
  /// </summary>
  void set_visible(GameObject game_object, bool is_visible)
  {
    set_renderer_visible(game_object, is_visible);

    for (int i = 0; i < game_object.transform.childCount; ++i)
    {
      set_visible(game_object.transform.GetChild(i).gameObject, is_visible);
    }
  }

  static void set_renderer_visible(GameObject game_object, bool is_visible)
  {
    // PERFORMANCE STOP!
    UIWidget[] widgets = game_object.GetComponents<UIWidget>();
    foreach (var w in widgets)
    {
      w.enabled = is_visible;
    }

    // PERFORMANCE STOP!
    foreach (var r in game_object.GetComponents<Renderer>())
    {
      r.enabled = is_visible;
    }
  }

  void Update()
  {
    if (m_is_hidden)
    {
      // ignore updates while hidden
      return;
    }

    if (m_is_pulsing)
    {
      var now = Time.time;
      var offset = now - m_start_time;
      // The pulse always ends visible. A non-positive interval ends it at once.
      if (offset >= m_duration || m_interval <= 0f)
      {
        // we're done
        m_is_pulsing = false;
        set_visible(true);
        return;
      }

      // The period is 2 × interval. With an interval of 1, offset 0.5 gives false and 1.5 gives
      // true. The widget is visible for the first interval and hidden for the second.
      var current_interval = (offset % (m_interval * 2)) > m_interval;
      if (m_last_interval != current_interval)
      {
        // Each interval start with the appearance switching
        set_visible(!m_current_visible_state);
        m_last_interval = current_interval;
      }
    }
  }
}

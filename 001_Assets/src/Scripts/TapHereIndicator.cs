/*
 * Flashes a renderer as a "tap here" hint while active, and switches it off when a coin drops or
 * the screen leaves Main. set_tap_here_button_active starts a coroutine that flips the renderer
 * every half second. Three flags gate each flip: the hidden flag, the active flag, and the
 * main-screen flag that the screen-change listener sets.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Renderer))]
public class TapHereIndicator : MonoBehaviourSingleton<TapHereIndicator>
{
    #region Constants
    private const float TAP_HERE_BUTTON_FLICKER_INTERVAL_SECONDS = 0.5f;
    #endregion

    #region Variables
    /// <summary>
    /// While this is true, every flicker tick leaves the renderer off; clearing it takes effect
    /// only at the next tick.
    /// </summary>
    private bool m_is_tap_here_button_hidden;
    private bool m_is_tap_here_button_active;
    /// <summary>
    /// Starts false, so nothing shows until a screen change to Main has been received.
    /// </summary>
    private bool m_is_on_main_screen;
    private Renderer m_cached_renderer;
    #endregion

    #region static initialization
    static TapHereIndicator() { }
    #endregion

    #region public events
    /// <summary>
    /// Raised when the tap here indicator is switched off.
    /// </summary>
    public static event System.Action on_tap_here_deactivated_event;
    #endregion

    #region public properties
    /// <summary>
    /// Hides the indicator while set, regardless of whether it is active.
    /// </summary>
    public bool TapHereHidden
    {
        get { return m_is_tap_here_button_hidden; }
        set
        {
            m_is_tap_here_button_hidden = value;
            if (value)
            {
                // Only hiding acts at once; unhiding waits for the flashing coroutine to turn the
                // renderer back on.
                m_cached_renderer.enabled = false;
            }
        }
    }
    #endregion

    #region initialization
    private void Awake()
    {
        MonoBehaviourSingleton<TapHereIndicator>.Instance = this;
        m_cached_renderer = GetComponent<Renderer>();

        Menus.on_after_screen_change_event += on_screen_change_listener;
        CoinDropSystem.coin_drop_event += coin_drop_listener;
    }
    #endregion

    #region public methods
    /// <summary>
    /// Starts or stops the flashing of the indicator.
    /// </summary>
    public void set_tap_here_button_active(bool is_activate)
    {
        // Repeating the current state returns here, so calling with true twice in a row never
        // starts a second flashing coroutine.
        if (m_is_tap_here_button_active == is_activate)
            return;

        m_is_tap_here_button_active = is_activate;

        if (m_is_tap_here_button_active)
        {
            StartCoroutine(tap_here_flashing_coroutine());
        }
        else
        {
            // The coroutine only sees the cleared flag when it next wakes, so the renderer is
            // switched off here immediately.
            m_cached_renderer.enabled = false;

            ActivatorMetrics activator_metrics = gameObject.GetComponent<ActivatorMetrics>();
            if (activator_metrics != null)
            {
                activator_metrics.request();
            }

            if (on_tap_here_deactivated_event != null) on_tap_here_deactivated_event();
        }
    }
    #endregion

    #region private methods
    private IEnumerator tap_here_flashing_coroutine()
    {
        while (m_is_tap_here_button_active)
        {
            // The renderer turns on only if it was off, so on Main and unhidden it alternates on,
            // off, on at half-second steps; any failed condition forces it off.
            m_cached_renderer.enabled = !TapHereHidden && !m_cached_renderer.enabled && m_is_on_main_screen;
            yield return new WaitForSeconds(TAP_HERE_BUTTON_FLICKER_INTERVAL_SECONDS);
        }
    }

    private void coin_drop_listener(Coin coin)
    {
        set_tap_here_button_active(false);
    }

    private void on_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
    {
        if (new_screen == ScreenType.Main)
        {
            m_is_on_main_screen = true;
        }
        else
        {
            m_is_on_main_screen = false;
            m_cached_renderer.enabled = false;
        }
    }
    #endregion
}

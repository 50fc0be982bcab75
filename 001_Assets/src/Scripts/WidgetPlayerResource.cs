using UnityEngine;
using System.Collections;

using System;

/// <summary>
/// A label widget for displaying a certain resource amount the player currently has.
/// </summary>
public class WidgetPlayerResource : MonoBehaviour {

    /// <summary>
    /// Minimum step magnitude, so small gaps still close at a visible speed.
    /// </summary>
    private const double REQUIRED_DELTA = 0.2;

    [SerializeField] private PlayerResourceType m_resource_type = 0;
    [SerializeField] private bool m_immediate_update_on_premium_decrease = false;

    [SerializeField] private Transform m_flyoff_destination = null;
    [SerializeField] private Transform m_flyoff_text_origin = null;

    [SerializeField] private UITweener m_impact_tween = null;
    [SerializeField] private ParticleSystem[] m_impact_particles = null;
    [SerializeField] private TweenColor m_tween_text_color = null;

    [SerializeField] private float m_frame_delta = 1.0f;
    [SerializeField] private float m_min_particle_time = 0.1f;
    [SerializeField] private float m_min_impact_time = 1.0f;

    [SerializeField] private UILabel m_label = null;

    private double m_display_value = 0;

    private float m_remaining_particle_time = 0.0f;
    private float m_remaining_impact_time = 0.0f;

    private int m_pause_requests = 0;
    private bool m_display_updating = false;

    /// <summary>
    /// If updates on this widgets are currently paused via pause() or unpause().
    /// </summary>
    public bool IsPaused {
        get { return m_pause_requests > 0; }
    }

    /// <summary>
    /// Type of resource this widget is displaying.
    /// </summary>
    public PlayerResourceType PlayerResourceType {
        get { return m_resource_type; }
    }

    /// <summary>
    /// Position to use when spawning resource flyoffs to go to this widget.
    /// </summary>
    public Transform FlyoffDestination {
        get { return m_flyoff_destination; }
    }

    /// <summary>
    /// Position to use when spawning text resource flyoffs that show the player how much the resources are their being rewarded.
    /// </summary>
    public Transform FlyoffTextOrigin {
        get { return m_flyoff_text_origin; }
    }

    /// <summary>
    /// If the widget is currently in the process of interpolating between a smaller value and the real target value. 
    /// (e.g. the player just got some coins and we are increasing the value sequentially, rather than showing it immediately)
    /// </summary>
    public bool IsDisplayUpdating {
        get { return m_display_updating; }
    }

    /// <summary>
    /// Pause updates for this widget. Every pause() call must have a matching unpause()
    /// </summary>
    /// <param name="pull_delay">Pull delay.</param>
    public void pause(float pull_delay = -1.0f) {
        // pull_delay is ignored. Requests nest, and each pause() needs one unpause().
        m_pause_requests = Mathf.Max(0, m_pause_requests + 1);
    }

    /// <summary>
    /// Unpause updates for this widget if there are no other pause requests. This widget is free to update immediately.
    /// </summary>
    public void unpause() {
        // Clamped at 0, so an extra unpause() cannot leave a debt that swallows a later pause.
        m_pause_requests = Mathf.Max(0, m_pause_requests - 1);
    }

    /// <summary>
    /// Immediately updates to have the widget show the ground truth value.
    /// </summary>
    public void refresh() {
        update_display(true);
    }

    /// <summary>
    /// Tween the text to the alternate color defined in the inspector.
    /// </summary>
    public void tween_text_color() {
        if (m_tween_text_color != null) {
            m_tween_text_color.Stop();
            m_tween_text_color.enabled = true;
        }
    }

    // Call to start a "impact" on the widget (flash and scale change via PlayTween)
    public void impact() {
        if (m_impact_tween != null) {
            m_impact_tween.Stop();
            m_impact_tween.enabled = true;
        }
    }

    // Override this in any derived classes that use other data to goven their widgets
    protected virtual void set_widgets() {
        if (m_label == null) {
            return;
        }

        int display_value = 0;

        if (m_display_updating) {
            // Convert.ToInt32 rounds to the nearest integer (ties to even) rather than truncating.
            display_value = Convert.ToInt32(m_display_value);

            // Particle time equals its start value only on the first frame after the coroutine
            // starts. Particles only start on that frame, and only while the value is rising.
            if (m_impact_particles.Length > 0 && m_remaining_particle_time == m_min_particle_time &&
                MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type) > m_display_value &&
                !m_impact_particles[0].gameObject.activeSelf) {
                NGUITools.SetActive(m_impact_particles, true);
            }

            m_remaining_particle_time -= Time.deltaTime;
            m_remaining_impact_time -= Time.deltaTime;
        }
        else {
            display_value = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type);
        }
        m_label.text = display_value.ToString();
    }

    // Actually update the widget's display
    private void update_display(bool immediate) {
        if (immediate) {
            m_display_value = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type);
            set_widgets();
        }
        else {
            // A coroutine started while one is already running exits immediately. The running one
            // reads the latest amount each frame.
            StartCoroutine(change_display_coroutine());
        }
    }

    // If there was a large change to a certain resource amount, update the value of this widget sequentially (like in a card flip display)
    private IEnumerator change_display_coroutine() {
        if (m_display_updating) {
            yield break;
        }

        // Also marks the widget as busy so set_widgets shows the interpolated value.
        m_display_updating = true;

        m_remaining_impact_time = m_min_impact_time;
        m_remaining_particle_time = m_min_particle_time;

        double display_value_target = 0;

        while (m_display_updating) {
            yield return null;

            if (IsPaused) {
                // While paused, the coroutine stays alive and the display holds its value.
                continue;
            }

            display_value_target = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(m_resource_type);
            double delta = display_value_target - m_display_value;

            // Adjust the delta according to the overall difference and the current frame speed so the final animation always seems 
            // snappy, similar to pinball that never seems to last too long, 
            delta = System.Math.Max(REQUIRED_DELTA, System.Math.Abs(delta)) * System.Math.Sign(delta);

            m_display_value += delta * m_frame_delta * Time.deltaTime;

            // Because of the 0.2 floor, this only fires when the gap is exactly zero (Sign gives
            // 0).
            if (System.Math.Abs(delta) <= 0.01) {
                m_display_updating = false;
            }
            else if (delta < 0 && m_display_value < display_value_target) {
                m_display_updating = false;
            }
            else if (delta > 0 && m_display_value > display_value_target) {
                m_display_updating = false;
            }

            if (!m_display_updating) {
                m_display_value = display_value_target;
            }

            set_widgets();
        }

        // Keeps running after the count ends so particles and the impact tween play out their
        // minimum times.
        do {
            m_remaining_particle_time -= Time.deltaTime;
            if (m_remaining_particle_time <= 0) {
                NGUITools.SetActive(m_impact_particles, false);
            }

            m_remaining_impact_time -= Time.deltaTime;
            // We also want the impact effect to play through even when the display update finishes
            if (m_remaining_impact_time <= 0 && m_impact_tween != null && m_impact_tween.enabled) {
                m_impact_tween.Stop();
            }

            yield return null;
        } while (m_remaining_particle_time > 0 || m_remaining_impact_time > 0);
    }

    // Update dozer dollars
    private void on_dozer_dollar_earned_listener(int dollars, DozerDollarEarnType type, string metrics_id) {
        // Inactive widgets stay subscribed. StartCoroutine cannot run on an inactive object, and
        // OnEnable refreshes the value anyway.
        if (gameObject.activeInHierarchy && m_resource_type == PlayerResourceType.PremiumCurrency) {
            update_display(false);
        }
    }

    // Update dozer dollars
    private void on_dozer_dollar_spent_listener(int delta, DozerDollarSpendType spent_type, string metrics_id, string source) {
        if (gameObject.activeInHierarchy && m_resource_type == PlayerResourceType.PremiumCurrency) {
            // When the flag is set, premium decreases snap straight to the new value.
            update_display(m_immediate_update_on_premium_decrease);
        }
    }

    // Update coins
    private void on_coins_added_listener(int player_coins, int amount, PlayerResourceChangeSource source) {
        if (gameObject.activeInHierarchy && m_resource_type == PlayerResourceType.PrimaryCurrency) {
            update_display(false);
        }
    }

    // Update non-dozer/coin resources
    private void on_player_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta) {
        // We don't want to modify amount since this function is time-based.
        if (gameObject.activeInHierarchy && m_resource_type != PlayerResourceType.PrimaryCurrency &&
            m_resource_type != PlayerResourceType.PremiumCurrency) {
            // Currencies are handled by their own listeners, so this one skips them to avoid a
            // double update.
            update_display(false);
        }
    }

    //==========================================================================
    //==========================================================================
    private void OnEnable() {
        NGUITools.SetActive(m_impact_particles, false);
        // Deactivating the object stops its coroutines, so the flag is reset here or it would
        // block every later update.
        m_display_updating = false;

        if (m_impact_tween != null) {
            m_impact_tween.Stop();
        }

        update_display(true);
    }

    //=========================================================================
    //=========================================================================
    private void OnDestroy() {
        // The events are static and would otherwise keep calling into destroyed widgets.
        DozerDollarManager.on_dozer_dollar_earned_event -= on_dozer_dollar_earned_listener;
        DozerDollarManager.on_dozer_dollar_spent_event -= on_dozer_dollar_spent_listener;
        CoinManager.on_coins_added_event -= on_coins_added_listener;
        PlayerResource.on_player_resource_changed_event -= on_player_resource_changed_listener;
    }

    private void Awake() {
        // Subscribed in Awake rather than OnEnable, so inactive widgets keep listening and filter
        // in each listener.
        DozerDollarManager.on_dozer_dollar_earned_event += on_dozer_dollar_earned_listener;
        DozerDollarManager.on_dozer_dollar_spent_event += on_dozer_dollar_spent_listener;
        CoinManager.on_coins_added_event += on_coins_added_listener;
        PlayerResource.on_player_resource_changed_event += on_player_resource_changed_listener;
    }
}

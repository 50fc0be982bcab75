/*
 * Moves a barrier along m_direction between its starting local position and that position plus the
 * scaled direction, with m_normalized_time running from 0 to 1. Update drives a four-state
 * machine: Rising counts the position up, FullyRisen counts down the remaining time and calls
 * lower when it runs out, and Lowering counts back down to FullyLowered, where the object
 * deactivates itself. Each raise adds the barrier duration to the remaining time. The flush
 * surface mode moves a shorter distance and stops the countdown. init must run before the wall is
 * used because it derives every distance and timing value, and save_state/load_state store the
 * state, remaining time and normalized time under a caller-supplied prefix.
 */
using UnityEngine;
using System; // Action<>.

public class CoinWall : MonoBehaviour
{
    private const float WALL_MOVE_SPEED = 1.0f; // Transtion one world unit in one second.
    private const float ACTIVATION_SOUND_DELAY = 0.5f;
    private const float WARNING_TIME_SECONDS = 10.0f;

    enum WallState
    {
        Rising,
        Lowering,
        FullyRisen,
        FullyLowered
    }

    [SerializeField]
    private float m_active_position_y = 0.0f;
    [SerializeField]
    private float m_inactive_position_y = 0.0f;

    [SerializeField]
    private float m_flush_surface_active_position_y = -0.035f;

    [SerializeField]
    private Vector3 m_direction = MathHelper.VECTOR3_UP;
    private Vector3 m_starting_position = MathHelper.VECTOR3_ZERO;
    private float m_movement_distance = 1.0f; // how far the wall moves on rise or lower

    private Vector3 m_scaled_direction = MathHelper.VECTOR3_ZERO;
    private float m_last_frame_time;
    private bool m_paused_timer = false;
    private float m_remaining_time;
    private float m_normalized_time;
    private WallState m_state = WallState.FullyLowered;
    private float m_coin_wall_transition_time;
    private SmartValue<float> m_barrier_duration; // how long the coin wall is up
    private Transform m_cached_transform;
    [SerializeField]
    private GameObject m_flush_surface_collection_collider = null;

    private bool m_is_flush_surface_active = false;
    private bool m_is_flush_surface_lowering = false;
    private float m_flush_surface_transition_time = 0.0f;
    private Vector3 m_flush_surface_scaled_direction;
    private float m_flush_surface_movement_distance = 1.0f;

    public event Action coin_wall_lowering_event;
    public event Action coin_walls_time_boosted_event;  // Raised when the wall is raised again while already up.

    void Awake()
    {
        m_cached_transform = transform;
        m_starting_position = m_cached_transform.localPosition;
    }

    public void init(SmartValue<float> barrier_duration)
    {
        m_barrier_duration = barrier_duration;
        // Only the Y gap between the two serialized positions sets the distance; the actual path
        // is m_direction scaled by it, starting from the position read in Awake. For example,
        // active 1.0 and inactive 0.0 give a distance of 1 and, at speed 1, a transition time of 1
        // second.
        m_movement_distance = Mathf.Abs(m_active_position_y - m_inactive_position_y); // how far the wall moves on rise or lower
        m_coin_wall_transition_time = m_movement_distance / WALL_MOVE_SPEED;
        m_normalized_time = 0.0f;
        m_scaled_direction = m_direction * m_movement_distance;

        // Initialize members for the flush surface.
        m_flush_surface_movement_distance = Mathf.Abs(m_flush_surface_active_position_y - m_inactive_position_y);
        // With the default -0.035 and an inactive Y of 0, the flush surface travels 0.035 units
        // and takes 0.035 seconds.
        m_flush_surface_transition_time = m_flush_surface_movement_distance / WALL_MOVE_SPEED;
        m_flush_surface_scaled_direction = m_direction * m_flush_surface_movement_distance;

        // Starts hidden, so Update does not run until start_raise or load_state activates the
        // object.
        gameObject.SetActive(false);
    }

    public void shutdown()
    {
        m_barrier_duration = null;
    }

    /// <summary>
    /// Save the state to PlayerPrefs.
    /// </summary>
    public void save_state(string save_string_prefix)
    {
        PlayerPrefs.SetInt(save_string_prefix + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallState), (int)m_state);
        PlayerPrefs.SetFloat(save_string_prefix + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallRemainingTime), m_remaining_time);
        PlayerPrefs.SetFloat(save_string_prefix + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallNormalizedTime), m_normalized_time);
    }

    /// <summary>
    /// Load the saved state.
    /// </summary>
    public void load_state(string save_string_prefix)
    {
        // The stored int is cast straight back to WallState; if a key is missing, the current
        // in-memory value is kept as the default.
        m_state = (WallState)PlayerPrefs.GetInt(save_string_prefix + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallState), (int)m_state);
        m_remaining_time = PlayerPrefs.GetFloat(save_string_prefix + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallRemainingTime), m_remaining_time);
        m_normalized_time = PlayerPrefs.GetFloat(save_string_prefix + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallNormalizedTime), m_normalized_time);

        // Puts the wall back at its saved point along the full wall path, without waiting for
        // Update to move it.
        m_cached_transform.localPosition = m_starting_position + m_scaled_direction * m_normalized_time;

        gameObject.SetActive(!(m_state == WallState.FullyLowered));

        // Without this reset, the first Update after loading would subtract all the time since the
        // last counted frame from the remaining time.
        m_last_frame_time = Time.time;
    }

    public void raise()
    {
        WallState previous_state = m_state;
        start_raise();

        // The boost event fires only when the wall was already Rising or FullyRisen, meaning time
        // was added to a wall that was already up.
        if (previous_state != WallState.FullyLowered &&
            previous_state != WallState.Lowering)
        {
            if (coin_walls_time_boosted_event != null)
                coin_walls_time_boosted_event();
        }
    }

    void start_raise()
    {
        if (m_state == WallState.FullyLowered || m_state == WallState.Lowering)
        {
            m_state = WallState.Rising;

            //Hack: The 0.5 second delay is so that this lines up with the animation. We should consider improving this interface later on.
            MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.Barriers, ACTIVATION_SOUND_DELAY);
        }

        // Reactivating here lets Update run again after the wall deactivated itself on reaching
        // FullyLowered.
        gameObject.SetActive(true);
        m_last_frame_time = Time.time;
        
        if (!m_is_flush_surface_active)
        {
            // The time adds up, so raising twice with a 30-second duration leaves 60 seconds on
            // the countdown. While the flush surface is active, no time is added.
            m_remaining_time += m_barrier_duration.Value;
        }
    }

    public void lower()
    {
        if (m_state != WallState.FullyLowered)
        {
            m_state = WallState.Lowering;

            MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.BarriersDown);
        }

        // Clearing the time makes Update pick the flush path when the flush surface is lowering.
        // The event is raised even when the wall was already fully lowered.
        m_remaining_time = 0.0f;
        if (coin_wall_lowering_event != null)
        {
            coin_wall_lowering_event();
        }
    }

    public void activate_flush_surface(bool is_active)
    {
        m_is_flush_surface_active = is_active;
        m_is_flush_surface_lowering = !is_active;
        pause_timer(is_active); // Only the active flush surface pauses the CoinWall timer, when moving, timer is not paused.

        // Automatically trigger a variable raise.
        if (is_active)
            start_raise();

        if (m_flush_surface_collection_collider != null)
        {
            m_flush_surface_collection_collider.SetActive(m_is_flush_surface_active);

            // Wake items that may be resting above the flush surface.
            if (!m_is_flush_surface_active)
            {
                MonoBehaviourSingleton<ItemStorage>.Instance.wake_all_items();
            }
        }
    }

    public void pause_timer(bool on_off)
    {
        m_paused_timer = on_off;
        if (!m_paused_timer) // If resuming, reset for next time it pauses.
        {
            m_last_frame_time = Time.time;
        }
    }

    void Update()
    {
        if (m_state == WallState.FullyLowered)
        {
            return;
        }

        // A paused timer freezes the wall completely, unless the flush surface is active. In that
        // case movement continues and only the countdown is skipped in the Rising and FullyRisen
        // cases.
        if (m_paused_timer && !m_is_flush_surface_active)
            return;

        float transition_delta;
        Vector3 movement_vector;
        if (m_remaining_time > 0.0f)
        {
            // The step is a fraction of the full travel. For example, with a 2-second transition
            // and a 0.016-second frame, the wall moves 0.008 of the way.
            transition_delta = Time.deltaTime / m_coin_wall_transition_time;
            movement_vector = m_scaled_direction;
        }
        else if (m_is_flush_surface_active || m_is_flush_surface_lowering)
        {
            transition_delta = Time.deltaTime / m_flush_surface_transition_time;
            movement_vector = m_flush_surface_scaled_direction;
        }
        else
        {
            transition_delta = Time.deltaTime / m_coin_wall_transition_time;
            movement_vector = m_scaled_direction;
        }

        switch (m_state)
        {
            case WallState.Rising:
                // Counts down by the real time since the last counted frame, not by deltaTime, so
                // the gap after a pause or reset is handled correctly.
                if (!m_is_flush_surface_active)
                    m_remaining_time -= (Time.time - m_last_frame_time);
                m_normalized_time = Mathf.Clamp01(m_normalized_time + transition_delta);
                // Clamp01 makes the value land exactly on 1, so this check reliably ends the rise.
                if (Mathf.Approximately(m_normalized_time, 1.0f))
                {
                    m_state = WallState.FullyRisen;
                }
                m_cached_transform.localPosition = m_starting_position + movement_vector * m_normalized_time;
                m_is_flush_surface_lowering = false; // Flush surface is not in motion now.
                break;
            case WallState.Lowering:
                m_normalized_time = Mathf.Clamp01(m_normalized_time - transition_delta);
                if (Mathf.Approximately(m_normalized_time, 0.0f))
                {
                    m_state = WallState.FullyLowered;
                    // Snaps exactly to the start so no leftover offset remains once the object is
                    // disabled.
                    m_cached_transform.localPosition = m_starting_position;

                    if (m_flush_surface_collection_collider != null)
                    {
                        m_flush_surface_collection_collider.SetActive(false);   // Flush hit box.

                        // Wake items that may be resting above the flush surface.
                        MonoBehaviourSingleton<ItemStorage>.Instance.wake_all_items();
                    }

                    gameObject.SetActive(false);
                }
                else
                {
                    m_cached_transform.localPosition = m_starting_position + movement_vector * m_normalized_time;
                }
                break;
            case WallState.FullyRisen:
                if (!m_is_flush_surface_active)
                {
                    m_remaining_time -= (Time.time - m_last_frame_time);
                    // A null duration, as left by shutdown, makes a fully risen wall lower on its
                    // next update.
                    if (m_barrier_duration == null || m_remaining_time <= 0.0f)
                    {
                        lower();
                    }
                }
                break;
            case WallState.FullyLowered:
                m_is_flush_surface_lowering = false; // Flush surface is not in motion now.
                break;
        }

        // Stored every frame that gets past the early returns, so the next countdown measures only
        // one frame.
        m_last_frame_time = Time.time;
    }
}

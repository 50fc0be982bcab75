/*
 * Scrolls a child object along the enabled axes by touch drag, with fling momentum, limited
 * overscroll and eased seeking to named marker positions. InputManager touch results reach
 * on_game_object_touched_listener, which moves m_panel_position while dragging and leaves momentum
 * behind. Update then applies that momentum, springs the panel back inside its range or eases it
 * toward m_target, and update_position copies the result to the transform. The range comes from
 * FullStop markers inset by the view size, which is computed once on the first Update. The
 * position is saved to and restored from named float values on disable and first update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class ScrollingPanel : MonoBehaviour, IDialogCallbacks {

    public enum SeekMode {
        center,
        top,
        bottom
    }

    #region Public, serialized members

    /// <summary>
    /// For a disabled axis, update_boundaries gives zero bounds and the drag multiplier is zero, so
    /// drags on that axis add no movement.
    /// </summary>
    [SerializeField] private bool m_x_scrolling_enabled;
    [SerializeField] private bool m_y_scrolling_enabled = true;
    [SerializeField] private UnityEngine.GameObject m_object_to_scroll;
    [SerializeField] private List< ScrollingPanelMarker > m_markers;
    [SerializeField] private float m_seek_speed = 200f;
    /// <summary>
    /// In normalized screen coordinates: a touch must move farther than this from its start on
    /// either axis before it counts as a drag rather than a tap.
    /// </summary>
    [SerializeField] private float m_button_click_max_distance = 0.025f;
    /// <summary>
    /// The reference view height; m_base_aspect_ratio is height divided by width and must not be
    /// zero, since initialize_scrolling_ranges divides by it.
    /// </summary>
    [SerializeField] private int m_base_height = 1024;
    [SerializeField] private float m_base_aspect_ratio = 1.65f;

    /// <summary>
    /// Chooses whether the first Update places the panel at m_max_pos or m_min_pos, before any
    /// cached position overrides it.
    /// </summary>
    [SerializeField] private bool m_start_at_max = true;
    /// <summary>
    /// How far the panel may be pushed past each end of its range; clamping stops it there and
    /// Update then eases it back.
    /// </summary>
    [SerializeField] private float m_overscroll_limit_x;
    [SerializeField] private float m_overscroll_limit_y = 50f;
    /// <summary>
    /// update_boundaries lowers the bottom bound by m_banner_height and raises the top bound by
    /// m_menu_height; bottom seek mode also subtracts the banner height.
    /// </summary>
    [SerializeField] private float m_banner_height = 99f;
    [SerializeField] private float m_menu_height = 59f;
    /// <summary>
    /// Prefix of the named values that hold the saved position, suffixed with "_x" and "_y".
    /// </summary>
    [SerializeField] private string m_cached_position_registry_name;
    #endregion

    /// <summary>
    /// Scales a per-frame drag delta in normalized screen units into per-frame momentum; the result
    /// is clamped to plus or minus MAX_MOMENTUM_SPEED.
    /// </summary>
    private const float SCROLL_DELTA_TO_MOMENTUM_FACTOR = 20f;
    private const float MOMENTUM_BLEED_STRENGTH = 50f;
    private const float MAX_MOMENTUM_SPEED = 300f;
    /// <summary>
    /// Floor for seek speed in units per second; a remaining distance of at most SEEK_SPEED_MIN
    /// times Time.deltaTime ends the seek with a snap.
    /// </summary>
    private const float SEEK_SPEED_MIN = 15f;

    /// <summary>
    /// Becomes true only once a touch passes the click threshold; while it is true Update skips
    /// momentum, snapping and seeking.
    /// </summary>
    private bool m_is_dragging;
    private bool m_is_seeking_target;
    private Vector2 m_start_position = MathHelper.VECTOR2_ZERO;
    private Vector2 m_last_position = MathHelper.VECTOR2_ZERO;
    private Vector2 m_current_position = MathHelper.VECTOR2_ZERO;
    /// <summary>
    /// Converts normalized screen deltas to panel units; both axes use m_manual_height, and a
    /// disabled axis gets zero.
    /// </summary>
    private Vector2 m_nsc_to_world_space_multiplier = MathHelper.VECTOR2_ONE;
    /// <summary>
    /// The local x,y written to the scrolled transform, and the negation of marker-space positions,
    /// which is why bounds are applied as the range -m_max_pos to -m_min_pos.
    /// </summary>
    private Vector2 m_panel_position = MathHelper.VECTOR2_ZERO;
    /// <summary>
    /// Distance at the moment set_target was called; Update divides the remaining distance by it to
    /// slow the seek as it nears the target.
    /// </summary>
    private float m_original_distance_to_target = 1f;
    /// <summary>
    /// Marker-space scroll range after insetting by half the view size plus the banner and menu
    /// heights.
    /// </summary>
    private Vector2 m_min_pos = MathHelper.VECTOR2_ZERO;
    private Vector2 m_max_pos = MathHelper.VECTOR2_ONE;
    private Vector2 m_overscroll = MathHelper.VECTOR2_ZERO;
    private Vector2 m_momentum = MathHelper.VECTOR2_ZERO;
    private Vector2 m_target = MathHelper.VECTOR2_ZERO;
    private NamedValueFloat m_cached_position_value_x = null;
    private NamedValueFloat m_cached_position_value_y = null;

    /// <summary>
    /// Screen-scaled view size in panel units, rounded to whole numbers and fixed after the first
    /// Update.
    /// </summary>
    private float m_manual_height;
    private float m_manual_width;
    private Transform m_transform_to_scroll;
    private bool m_scrolling_ranges_initialized;

    #region IDialogCallbacks implementation

    void IDialogCallbacks.on_parameters( Dictionary< DialogParamType, object > param_list ) { }
    /// <summary>
    /// Subscribes to touch results only while the dialog is enabled, and on_disable unsubscribes.
    /// </summary>
    void IDialogCallbacks.on_enable() {
        InputManager.OnTouchResultEvent += on_game_object_touched_listener;
    }

    /// <summary>
    /// Writes the current position into the named values, so the next initialize_scrolling_ranges
    /// of a panel with the same registry name starts there.
    /// </summary>
    void IDialogCallbacks.on_disable() {
        InputManager.OnTouchResultEvent -= on_game_object_touched_listener;

        if (m_cached_position_value_x != null) {
            m_cached_position_value_x.Value = m_panel_position.x;
        }
        if (m_cached_position_value_y != null) {
            m_cached_position_value_y.Value = m_panel_position.y;
        }
    }

    void IDialogCallbacks.on_showing() { }
    void IDialogCallbacks.on_shown() { }
    void IDialogCallbacks.on_create() { }
    void IDialogCallbacks.on_destroy() { }
    void IDialogCallbacks.on_covering() { }
    void IDialogCallbacks.on_covered() { }
    void IDialogCallbacks.on_uncovering() { }
    void IDialogCallbacks.on_uncovered() { }
    void IDialogCallbacks.on_hiding() { }
    void IDialogCallbacks.on_hidden() { }

    #endregion

    #region Monobehaviour overrides

    /// <summary>
    /// Static, so it applies to every panel, and the Awake of any panel resets it to false.
    /// </summary>
    public static bool IsScrollingDisabled { private get; set;  }
    void Awake() {
        IsScrollingDisabled = false;
    }

    [Conditional("UNITY_EDITOR")]
    private void validity_checks() {
        if (m_object_to_scroll == null) {
            UnityEngine.Debug.LogError("m_object_to_scroll is null.", this);
        }

        if (Mathf.Approximately(m_base_aspect_ratio, 0f)) {
            UnityEngine.Debug.LogError("m_base_aspect_ratio cannot be 0.", this);
        }

        if (m_button_click_max_distance < 0f) {
            UnityEngine.Debug.LogError("m_button_click_max_distance cannot be below 0.", this);
        }

        if (m_base_height <= 1) {
            UnityEngine.Debug.LogError("m_base_height is invalid.", this);
        }
    }

    void Update() {
        // Deferred to the first Update, so markers in the scene have already registered themselves
        // in their Awake and Screen reports the real size.
        initialize_scrolling_ranges();

        if (m_is_dragging) {
            return;
        }

        // bleed out momentum
        if (m_momentum != MathHelper.VECTOR2_ZERO && !m_is_seeking_target) {
            bleed_momentum();

            // apply momentum
            m_panel_position += m_momentum;

            // clamp
            m_panel_position.x = Mathf.Clamp(m_panel_position.x, -m_max_pos.x - m_overscroll_limit_x, -m_min_pos.x + m_overscroll_limit_x);
            m_panel_position.y = Mathf.Clamp(m_panel_position.y, -m_max_pos.y - m_overscroll_limit_y, -m_min_pos.y + m_overscroll_limit_y);
        }

        // Get positional deltas for snapping
        float x_delta = Mathf.Min(m_max_pos.x + m_panel_position.x, 0f);
        float y_delta = Mathf.Min(m_max_pos.y + m_panel_position.y, 0f);

        x_delta += Mathf.Max(m_min_pos.x + m_panel_position.x, 0f);
        y_delta += Mathf.Max(m_min_pos.y + m_panel_position.y, 0f);

        Vector2 delta = MathHelper.VECTOR2_ZERO;
        Vector2 snap_target = MathHelper.VECTOR2_ZERO;

        // An active seek takes priority over boundary correction; correcting a boundary also
        // cancels any momentum.
        if (m_is_seeking_target) {
            delta = m_target - m_panel_position;
            snap_target = m_target;
        }
        else if ((x_delta != 0) || (y_delta != 0)) {
            delta.Set(-x_delta, -y_delta);
            snap_target.Set(m_panel_position.x + x_delta, m_panel_position.y + y_delta);
            m_momentum = MathHelper.VECTOR2_ZERO;
        }
        else {
            // no seek and no boundary correction, just positional sync.
            update_position();
            return;
        }

        float distance_remaining = delta.magnitude;
        // During a seek, speed falls linearly with the remaining fraction: seek speed 200,
        // original distance 400 and 100 remaining give 50 units per second.
        float linear_fake_interping = m_is_seeking_target ? distance_remaining / m_original_distance_to_target : 1f;
        float speed = m_seek_speed * linear_fake_interping;

        // A remaining distance within one frame's minimum step snaps exactly to the target and
        // clears the seek, so the panel cannot overshoot and oscillate.
        if (distance_remaining <= SEEK_SPEED_MIN * Time.deltaTime) {
            // We've made it; no ping-pong behavior allowed.
            m_panel_position = snap_target;
            m_is_seeking_target = false;
            m_momentum = MathHelper.VECTOR2_ZERO;
            update_position();
            return;
        }

        speed = Mathf.Max(speed, SEEK_SPEED_MIN);

        speed *= Time.deltaTime;
        // The step is capped at the remaining distance, so a long frame cannot carry the panel
        // past the target.
        speed = Mathf.Min(speed, distance_remaining);

        delta.Normalize();
        delta *= speed;

        m_panel_position += delta;

        update_position();
    }

    /// <summary>
    /// The transform is looked up lazily once and reused; m_object_to_scroll must be set.
    /// </summary>
    private void update_position() {
        if (m_transform_to_scroll == null) {
            m_transform_to_scroll = m_object_to_scroll.transform;
        }

        // A NaN component leaves the transform unchanged instead of writing NaN into it; z is
        // always kept.
        if ( ( float.IsNaN( m_panel_position.x ) ) || (float.IsNaN(m_panel_position.y) ) || ( float.IsNaN( m_transform_to_scroll.localPosition.z ) ) ) {
            return;
        }

        m_transform_to_scroll.localPosition = new Vector3(m_panel_position.x, m_panel_position.y, m_transform_to_scroll.localPosition.z);
    }

    /// <summary>
    /// Reads only the first touch result. A drag starts once the touch leaves the click threshold,
    /// moves the panel by the scaled delta, and records momentum that Update keeps applying after
    /// release.
    /// </summary>
    public void on_game_object_touched_listener(List< TouchResult > touch_results) {
        if (IsScrollingDisabled) {
            return;
        }

        bool should_set_start_position = false;
        bool should_drag_panel = false;
        // Any touch event cancels an in-progress seek, even one that the hierarchy check below
        // then ignores.
        m_is_seeking_target = false;


        // A touch that hit an object outside this panel's hierarchy is ignored; a touch that hit
        // nothing is still handled.
        if ((touch_results[0].TouchedObject != null) && (!GameHelper.is_in_hierarchy(gameObject.transform, touch_results[0].TouchedObject.transform))) {
            return;
        }

        // Began resets the tracking points and momentum and recomputes the range, so marker
        // changes since the last touch take effect here.
        if (touch_results[0].Phase == TouchPhase.Began) {
            m_current_position = NormalizedScreenCoordinates.from_pixel(touch_results[0].ScreenTouchPosition);
            should_set_start_position = true;
        }
        else if (touch_results[0].Phase == TouchPhase.Ended) {
            should_drag_panel = true;
            m_is_dragging = false;
        } else if (touch_results[0].Phase == TouchPhase.Stationary || touch_results[0].Phase == TouchPhase.Moved) {
            m_current_position = NormalizedScreenCoordinates.from_pixel(touch_results[0].ScreenTouchPosition);
        }

        if (should_set_start_position) {
            m_start_position = m_current_position;
            m_last_position = m_current_position;
            m_momentum = MathHelper.VECTOR2_ZERO;
            update_boundaries();
        }

        Vector2 delta = m_current_position - m_last_position;
        m_last_position = m_current_position;

        // A drag is only recognised before release; once it is recognised it stays true until
        // Ended.
        if ((!m_is_dragging) && (should_drag_panel == false)) {
            Vector2 distance_from_initial = m_current_position - m_start_position;

            // Make sure we've moved past the click threshold in either direction
            if ((Mathf.Abs(distance_from_initial.x) > m_button_click_max_distance) || (Mathf.Abs(distance_from_initial.y) > m_button_click_max_distance)) {
                m_is_dragging = true;
            }
        }

        if (m_is_dragging) {
            Vector2 world_delta = delta;

            world_delta.x *= m_nsc_to_world_space_multiplier.x;
            world_delta.y *= m_nsc_to_world_space_multiplier.y;

            m_panel_position += world_delta;

            // Momentum is updated only on frames that moved, so a stationary hold keeps the last
            // fling speed.
            if (Mathf.Abs(delta.x) + Mathf.Abs(delta.y) > 0f) {
                m_momentum = delta / Time.deltaTime * SCROLL_DELTA_TO_MOMENTUM_FACTOR;
                m_momentum.x = Mathf.Clamp(m_momentum.x, -MAX_MOMENTUM_SPEED, MAX_MOMENTUM_SPEED);
                m_momentum.y = Mathf.Clamp(m_momentum.y, -MAX_MOMENTUM_SPEED, MAX_MOMENTUM_SPEED);
            }
            m_panel_position.x = Mathf.Clamp(m_panel_position.x, -m_max_pos.x - m_overscroll_limit_x, -m_min_pos.x + m_overscroll_limit_x);
            m_panel_position.y = Mathf.Clamp(m_panel_position.y, -m_max_pos.y - m_overscroll_limit_y, -m_min_pos.y + m_overscroll_limit_y);

            update_position();
        }
    }

    /// <summary>
    /// Vector2.Lerp clamps its factor, so at a frame time of 0.02 seconds or longer momentum drops
    /// to 0.8 of itself per frame, and at 0.01 seconds to 0.9.
    /// </summary>
    private void bleed_momentum() {
        m_momentum = Vector2.Lerp(m_momentum, m_momentum * 0.8f, Time.deltaTime * MOMENTUM_BLEED_STRENGTH);
        // Components that MathHelper.within places inside the 0.001 to -0.001 bounds are set to
        // zero, which lets the Update momentum branch stop.
        m_momentum.x = MathHelper.within(m_momentum.x, 0.001f, -0.001f) ? 0f : m_momentum.x;
        m_momentum.y = MathHelper.within(m_momentum.y, 0.001f, -0.001f) ? 0f : m_momentum.y;
    }

    #endregion

    #region Public API

    /// <summary>
    /// Ignores null and already listed markers; m_markers must not be null here.
    /// </summary>
    public void add_marker(ScrollingPanelMarker marker) {
        if ((marker != null) && (!m_markers.Contains(marker))) {
            m_markers.Add(marker);
        }
    }

    /// <summary>
    /// Scans every enabled NamedPosition marker with a matching name and calls set_target for each,
    /// so the last match in the list decides the target, and Update then eases toward it.
    /// </summary>
    public void seek_to_target(string target_name, SeekMode mode = SeekMode.center) {

        for (int i = 0; i < m_markers.Count; ++i) {
            if (m_markers[i] == null) {
                continue;
            }

            if (!m_markers[i].enabled || m_markers[i].Type != ScrollingPanelMarker.MarkerType.NamedPosition) {
                continue;
            }

            if (!string.IsNullOrEmpty(m_markers[i].TargetName) && (m_markers[i].TargetName == target_name)) {
                Vector2 target = new Vector2( m_markers[i].Position.x, m_markers[i].Position.y );

                // Top mode shifts the target down by half the view height, for example marker y
                // 1200 with view height 1103 gives 648.5 before set_target negates and clamps it.
                if (mode == SeekMode.top) {
                    target.Set(target.x, target.y - m_manual_height * 0.5f);
                }
                else if (mode == SeekMode.bottom) {
                    target.Set(target.x, target.y + m_manual_height * 0.5f - m_banner_height);
                }
                set_target(target);
            }
        }
    }

    /// <summary>
    /// Same marker search and offsets as seek_to_target, but it places the panel at once, stops at
    /// the first match and does nothing while a drag is active.
    /// </summary>
    public void jump_to_target(string target_name, SeekMode mode = SeekMode.center) {
        if (m_is_dragging) {
            return;
        }

        for (int i = 0; i < m_markers.Count; ++i) {

            if (m_markers[i] == null) {
                continue;
            }

            if (!m_markers[i].enabled || m_markers[i].Type != ScrollingPanelMarker.MarkerType.NamedPosition) {
                continue;
            }

            if (!string.IsNullOrEmpty(m_markers[i].TargetName) && (m_markers[i].TargetName == target_name)) {
                Vector2 target = new Vector2( m_markers[i].Position.x, m_markers[i].Position.y );

                if (mode == SeekMode.top) {
                    target.Set(target.x, target.y - m_manual_height * 0.5f);
                }
                else if (mode == SeekMode.bottom) {
                    target.Set(target.x, target.y + m_manual_height * 0.5f - m_banner_height);
                }
                set_target(target);
                m_panel_position = m_target;
                m_is_seeking_target = false;
                update_position();
                return;
            }
        }
    }

    // sets the target without waiting for the next update cycle.
    public void move_to_target(string target_name) {
        seek_to_target(target_name, SeekMode.center);
        m_panel_position = m_target;
        update_position();
    }

    #endregion

    #region Private helper methods

    /// <summary>
    /// Recomputes m_min_pos and m_max_pos from the enabled FullStop markers: the innermost marker
    /// on each side wins, and the result is inset by half the view size.
    /// </summary>
    private void update_boundaries() {
        if (m_markers == null) {
            return;
        }

        // An enabled axis with no markers on a side keeps the float extreme; a disabled axis stays
        // at zero.
        Vector2 min = new Vector2(m_x_scrolling_enabled ? float.MinValue : 0, m_y_scrolling_enabled ? float.MinValue : 0);
        Vector2 max = new Vector2(m_x_scrolling_enabled ? float.MaxValue : 0, m_y_scrolling_enabled ? float.MaxValue : 0);

        // loop through all known markers and update min and max
        for (int i = 0; i < m_markers.Count; ++i) {
            if (m_markers[i] == null) {
                continue;
            }

            // if its not enabled, skip it
            if (!m_markers[i].enabled) {
                continue;
            }

            // if its not a final destination, skip it
            if ((m_markers[i].Type != ScrollingPanelMarker.MarkerType.FullStopTop) &&
                (m_markers[i].Type != ScrollingPanelMarker.MarkerType.FullStopBottom) &&
                (m_markers[i].Type != ScrollingPanelMarker.MarkerType.FullStopLeft) &&
                (m_markers[i].Type != ScrollingPanelMarker.MarkerType.FullStopRight)) {
                continue;
            }

            if (m_markers[i].Type == ScrollingPanelMarker.MarkerType.FullStopLeft) {
                min.x = Mathf.Max(min.x, m_markers[i].Position.x);
            }

            if (m_markers[i].Type == ScrollingPanelMarker.MarkerType.FullStopRight) {
                max.x = Mathf.Min(max.x, m_markers[i].Position.x);
            }

            if (m_markers[i].Type == ScrollingPanelMarker.MarkerType.FullStopTop) {
                max.y = Mathf.Min(max.y, m_markers[i].Position.y);
            }

            if (m_markers[i].Type == ScrollingPanelMarker.MarkerType.FullStopBottom) {
                min.y = Mathf.Max(min.y, m_markers[i].Position.y);
            }
        }

        float x_adjustment = m_x_scrolling_enabled ? 1f : 0f;
        float y_adjustment = m_y_scrolling_enabled ? 1f : 0f;
        
        // Example: top marker y 2000, bottom marker y 0, view height 1103, menu 59 and banner 99
        // give max.y 1507.5 and min.y 452.5, so the panel y range is -1507.5 to -452.5.
        m_max_pos.Set(max.x - x_adjustment * m_manual_width * 0.5f, max.y - y_adjustment * m_manual_height * 0.5f + m_menu_height);
        m_min_pos.Set(min.x + x_adjustment * m_manual_width * 0.5f, min.y + y_adjustment * m_manual_height * 0.5f - m_banner_height);
        m_overscroll.Set((max.x - min.x > 0) ? m_overscroll_limit_x : 0, (max.y - min.y > 0) ? m_overscroll_limit_y : 0);
    }

    /// <summary>
    /// Takes a marker-space position, negates it into panel space and clamps it to the range
    /// without overscroll, then records the start distance and starts a seek.
    /// </summary>
    private void set_target(Vector2 position_in_marker_space) {
        m_target = -position_in_marker_space;
        m_target.x = Mathf.Clamp(m_target.x, -m_max_pos.x, -m_min_pos.x);
        m_target.y = Mathf.Clamp(m_target.y, -m_max_pos.y, -m_min_pos.y);

        Vector2 travel_distance = m_panel_position - m_target;
        m_original_distance_to_target = Mathf.Abs(travel_distance.magnitude);

        m_is_seeking_target = true;
    }

    /// <summary>
    /// Runs once: it sizes the view from the screen, computes the range, picks the start position,
    /// then replaces it with any saved named-value position.
    /// </summary>
    private void initialize_scrolling_ranges() {
        if (m_scrolling_ranges_initialized) {
            return;
        }

        m_scrolling_ranges_initialized = true;

        // The aspect is calculated from the screen width and height.
        float client_aspect = (float)Screen.height / (float)Screen.width;
        // Example: a 1080 by 1920 screen gives an aspect of 1.778 and a ratio of 1.0774 against
        // 1.65, so height 1024 becomes 1103 and width 1024 / 1.65 becomes 621.
        float ratio = (client_aspect / m_base_aspect_ratio);

        m_manual_height = Mathf.RoundToInt(m_base_height * ratio);
        m_manual_width = Mathf.RoundToInt(m_base_height / m_base_aspect_ratio);

        m_nsc_to_world_space_multiplier.Set(m_x_scrolling_enabled ? m_manual_height : 0f, m_y_scrolling_enabled ? m_manual_height : 0f);
        update_boundaries();
        if (m_start_at_max) {
            // m_max_pos passed as a marker position becomes -m_max_pos in panel space, the end of
            // the range that matches the max bound.
            set_target(m_max_pos);
        }
        else {
            set_target(m_min_pos);
        }

        m_panel_position = m_target;

        // The position of the dialog has NOT been registered in a cd value, so go ahead and register
        // a new NamedValueFloat.
        if (m_cached_position_value_x == null) {
            // Register a new variable to store this dialog's position.
            string x_var_name = m_cached_position_registry_name + "_x";
            string y_var_name = m_cached_position_registry_name + "_y";

            var named_value_x = NamedValueRegistry.Root.get_named_value(x_var_name);

            // If the value is already set as a variable, use the reference stored in the variable.
            if (named_value_x != null) {
                // The as cast yields null if the stored value is not a NamedValueFloat, and the
                // restore below is then skipped for that axis.
                m_cached_position_value_x = named_value_x as NamedValueFloat;
            }
            // If the position is not already registered as a variable, create a new variable.
            else {
                m_cached_position_value_x = NamedValueRegistry.Root.set_float(x_var_name, m_panel_position.x);
            }

            var named_value_y = NamedValueRegistry.Root.get_named_value(y_var_name);

            // If the value is already set as a variable, use the reference stored in the variable.
            if (named_value_y != null) {
                m_cached_position_value_y = named_value_y as NamedValueFloat;
            }
            // If the position is not already registered as a variable, create a new variable.
            else {
                m_cached_position_value_y = NamedValueRegistry.Root.set_float(y_var_name, m_panel_position.y);
            }
        }

        // The position of the dialog has been registed as a named value.
        // Set the dialog position to the value specified by the named value.
        if (m_cached_position_value_x != null) {
            m_panel_position.x = m_cached_position_value_x.Value;
        }
        if (m_cached_position_value_y != null) {
            m_panel_position.y = m_cached_position_value_y.Value;
        }

        // Negating back to marker space makes set_target clamp the restored position and start a
        // seek, so a saved position outside the current range is eased back inside it.
        set_target(-m_panel_position);
        update_position();
    }

    #endregion
}

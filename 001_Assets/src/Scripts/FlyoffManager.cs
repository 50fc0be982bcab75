using UnityEngine;
using System.Collections.Generic;

// Handles all resource flyoffs (+dozer dollars, +coins, etc.)
public class FlyoffManager : MonoBehaviourSingleton<FlyoffManager> {

	/// <summary>
	/// Panel parents for each depth. Awake maps these into m_panel_transforms, and every flyoff is
	/// parented under the one matching its Depth.
	/// </summary>
	[SerializeField] private Transform m_panel_transform_popups = null;
	[SerializeField] private Transform m_panel_transform_screens = null;

    [SerializeField] private float m_spawn_delay = 0;

    /// <summary>
    /// Used with m_count_linear_cap and m_count_max by get_flyoff_count to turn a resource amount
    /// into a number of flyoffs.
    /// </summary>
    [SerializeField] private float m_count_exponent = 0;
    [SerializeField] private int m_count_max = 0;
    [SerializeField] private int m_count_linear_cap = 0;

    /// <summary>
    /// Limit on active flyoffs when sizing a batch in show_resource_flyoffs. A batch still gets at
    /// least one flyoff when the limit is already reached.
    /// </summary>
    [SerializeField] private int m_total_resource_max = 0;
    /// <summary>
    /// Once this many flyoffs are active, show_flyoff replays an already active flyoff of the same
    /// resource instead of adding another.
    /// </summary>
    [SerializeField] private int m_global_max = 0;

    [SerializeField] private ResourceID m_resource_text_flyoff_resource_id = null;

    /// <summary>
    /// Counts flyoffs added to m_active_flyoffs. It goes down in on_flyoff_dimsiss_listener.
    /// </summary>
    private int m_num_active_flyoffs = 0;

    private Dictionary<FlyoffDepth, Transform>           m_panel_transforms = new Dictionary<FlyoffDepth, Transform>();
    private Dictionary<ResourceID, List<FlyoffBase>> m_active_flyoffs   = new Dictionary<ResourceID, List<FlyoffBase>>();
    private Dictionary<ResourceID, List<FlyoffBase>> m_flyoff_pool      = new Dictionary<ResourceID, List<FlyoffBase>>();
    private Dictionary<ResourceID, float>            m_durations        = new Dictionary<ResourceID, float>();

    /// <summary>
    /// Scale for Transform of resource flyoff prefabs when not active (Cannot be 0).
    /// </summary>
    public static readonly Vector3 HIDDEN_SCALE = new Vector3(0.0001f, 0.0001f, 0.0001f);

    /// <summary>
    /// Default spawn delay between resource flyoffs to use when showing/playing a batch of flyoffs.
    /// </summary>
    public float SpawnDelay {
        get { return m_spawn_delay; }
    }

    /// <summary>
    /// Initializes this instance. Call once.
    /// </summary>
    public void init() {
        // The event is static, so a second call would subscribe again and each dismissal would run
        // the listener twice.
        FlyoffBase.on_dismiss_event += on_flyoff_dimsiss_listener;
    }

    /// <summary>
    /// Toggles the depth to be visible or hidden.
    /// </summary>
    /// <param name="depth">Depth to toggle.</param>
    /// <param name="visible"><c>true</c> to make visible, <c>false</c> otherwise.</param>
    public void toggle_depth(FlyoffDepth depth, bool visible) {
        // Throws KeyNotFoundException for any depth Awake did not map, or if Awake has not run
        // yet.
        m_panel_transforms[depth].localScale = visible ? Vector3.one : HIDDEN_SCALE;		
	}

    /// <summary>
    /// Toggles all depths to be visible or hidden.
    /// </summary>
    /// <param name="visible"><c>true</c> to make visible, <c>false</c> otherwise.</param>
    public void toggle_all_depths(bool visible) {

        toggle_depth(FlyoffDepth.Popups, visible);
        toggle_depth(FlyoffDepth.Screens, visible);
    }

    /// <summary>
    /// Returns whether or not flyoffs for the resource currently playing.
    /// </summary>
    /// <returns><c>true</c>, if flyoff was currently playing, <c>false</c> otherwise.</returns>
    /// <param name="resource_id">Resouce ID to check.</param>
    public bool is_active(ResourceID resource_id) {
        List<FlyoffBase> list = null;
        if (m_active_flyoffs.TryGetValue(resource_id, out list)) {
            return list.Count > 0;
        }
        return false;
    }

    /// <summary>
    /// Returns whether or not any flyoffs are currently playing.
    /// </summary>
    /// <returns><c>true</c>, if flyoff was currently playing, <c>false</c> otherwise.</returns>
    /// <param name="exclusions">List of resource IDs to exclude from this check.</param>
    public bool is_any_active(List<ResourceID> exclusions = null) {
        foreach (KeyValuePair<ResourceID, List<FlyoffBase>> pair in m_active_flyoffs) {
            if (exclusions != null && exclusions.Contains(pair.Key)) {
                continue;
            }
            if (pair.Value.Count > 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Creates and plays the required amount of resource flyoffs.
    /// </summary>
    /// <param name="resource_id">ID of the resource flyoff to play.</param>
    /// <param name="options_template">Options to use when playing the flyoffs.</param>
    /// <param name="flyoff_count">Number of flyoffs to play.</param>
    /// <param name="delay">Delay to wait before starting.</param>
    /// <param name="spawn_delay">Time to wait when spawning each flyoff.</param>
    public float show_flyoffs(ResourceID resource_id, Choreography.Options options_template, int flyoff_count, float delay = 0f, float? spawn_delay = null) {

        for (int i = 0; i < flyoff_count; i++) {

            Choreography.Options options = options_template;
            options.ShowDelay = delay;

            show_flyoff(resource_id, options);
            delay += spawn_delay.HasValue ? spawn_delay.Value : m_spawn_delay;
        }

        return get_flyoff_duration(resource_id, flyoff_count);
    }

    /// <summary>
    /// Gets a flyoff to play and plays it.
    /// </summary>
    /// <returns>Reference to the spawned flyoff.</returns>
    /// <param name="resource_id">ID of the resource flyoff to spawn and play.</param>
    /// <param name="options">Options to use when playing the flyoffs.</param>
    public FlyoffBase show_flyoff(ResourceID resource_id, Choreography.Options options = default(Choreography.Options)) {
        FlyoffBase flyoff = null;
        List<FlyoffBase> resource_flyoffs = null;

        bool added_to_active = true;

        // At the global cap, reuse the first active flyoff of this resource. It is deactivated so
        // play() restarts it, and it is not counted again. With no active flyoff of this resource,
        // the cap is ignored and the pool or a new instance is used.
        if (m_num_active_flyoffs >= m_global_max && m_active_flyoffs.TryGetValue(resource_id, out resource_flyoffs) && resource_flyoffs.Count > 0) {
            added_to_active = false;
            flyoff = resource_flyoffs.first();
            NGUITools.SetActive(flyoff, false);
        }
        else if (m_flyoff_pool.TryGetValue(resource_id, out resource_flyoffs)) {
            // pop() on an empty pool list is expected to give null, which falls through to
            // creating a new flyoff.
            flyoff = resource_flyoffs.pop();
        }

        // Couldn't find a flyoff to use, create one.
        if (flyoff == null) {
            flyoff = MonoBehaviourSingleton<ResourceManager>.Instance.create(resource_id).GetComponent<FlyoffBase>();
            GameHelper.add_child_to_parent(flyoff.transform, m_panel_transforms[flyoff.Depth]);
            flyoff.ResourceID = resource_id;
            // Caching the duration here saves get_flyoff_duration from creating a throwaway
            // instance later.
            m_durations[resource_id] = flyoff.Duration;
        }

        if (added_to_active) {
            if (!m_active_flyoffs.TryGetValue(resource_id, out resource_flyoffs)) {
                resource_flyoffs = new List<FlyoffBase>(20);
                m_active_flyoffs[resource_id] = resource_flyoffs;
            }
            resource_flyoffs.Add(flyoff);
            m_num_active_flyoffs++;
        }

        flyoff.play(options);
        return flyoff;
    }

    /// <summary>
    /// Creates and plays a series of resource flyoffs to go to the given destination. This will also apply the 
    /// associated "impact" (e.g. a flash and scale modification) effect on the widget when a flyoff completes.
    /// </summary>
    /// <param name="resource_id">ID of the resource flyoff to play.</param>
    /// <param name="amount">The amount of resources for this flyoff group.</param>
    /// <param name="widget">Game object that will be impacted by the playing of the flyoffs.</param>
    /// <param name="delay">Delay to wait before starting.</param>
    /// <param name="start">Location to spawn the flyoff.</param>
    /// <param name="show_text">Whether or not to show the flyoff with text of the value.</param>
    /// <param name="is_premium_currency">If set to <c>true</c> this flyoff is for the premium currency widget and will use respective sprite name and atlases.</param>
    public float show_resource_flyoffs(ResourceID resource_id, int amount, WidgetPlayerResource widget, float delay = 0f, object start = null, bool show_text = true, bool is_premium_currency = false) {
        if (widget == null) {
            return -1f;
        }

        // Pause only for the first batch of a resource. The first flyoff's finish callback below
        // makes the matching unpause.
        if (!is_active(resource_id) && !widget.IsPaused) {
            widget.pause(-1f);
        }

        // Example: 30 requested, 25 allowed in total and 20 active gives Min(30, 5) = 5. If 25 are
        // already active, Max still forces 1.
        int count = Mathf.Max(1, Mathf.Min(get_flyoff_count(amount), m_total_resource_max - m_num_active_flyoffs));
        float duration = get_flyoff_duration(resource_id, count);

        if (show_text) {
            Choreography.Options text_options;
            text_options = new Choreography.Options();
            // The text starts after the whole batch's duration, so it shows once the last flyoff
            // has been spawned.
            text_options.ShowDelay = duration + delay;
            text_options.ChoreographyOrigin = widget.FlyoffTextOrigin;
            text_options.Text = (amount < 0 ? "-" : "+") + amount;
            show_flyoff(m_resource_text_flyoff_resource_id, text_options);
        }

        for (int i = 0; i < count; i++) {
            Choreography.Options options;
            options = new Choreography.Options();
            options.ShowDelay = delay;
            options.BezierOptions.Start = start;
            options.BezierOptions.End = widget.FlyoffDestination;

            if (is_premium_currency) {
                options.SpriteName    = MonoBehaviourSingleton<DozerDollarManager>.Instance.PremiumCurrencySpriteName;
                options.Atlas = MonoBehaviourSingleton<DozerDollarManager>.Instance.PremiumCurrencyAtlas;
            }

            // Only the first flyoff carries the callback, so the widget gets one unpause and one
            // impact per batch.
            if (i == 0) {
                options.BezierOptions.OnFinishedEvent += () => {
                    widget.unpause();
                    widget.impact();
                };
            }

            show_flyoff(resource_id, options);
            delay += m_spawn_delay;
        }

        return duration;
    }

    /// <summary>
    /// Gets the flyoff duration.
    /// </summary>
    /// <returns>The flyoff duration.</returns>
    /// <param name="resource_id">Resouce ID to check.</param>
    /// <param name="amount">Number of flyoffs.</param>
    public float get_flyoff_duration(ResourceID resource_id, int amount = 1) {
        // The first query for a resource creates one instance just to read its Duration, and then
        // pools that instance.
        if (!m_durations.ContainsKey(resource_id)) {
            register_flyoff(resource_id);
        }

        float duration = 0.0f;
        if (!m_durations.TryGetValue(resource_id, out duration)) {
            // Returns -1 only if registering still left no duration.
            return -1f;
        }

        // amount is mapped through get_flyoff_count before being multiplied by the spawn delay.
        // Example: Duration 1.0, spawn delay 0.1 and a count of 5 give 1.5.
        return duration + get_flyoff_count(amount) * m_spawn_delay;
    }

    // Use a min/max function to determine how many flyoffs we should show, given what the overall amount is
    private int get_flyoff_count(int amount) {
        // At or under the linear cap, one flyoff per unit. Above it, the excess is raised to the
        // exponent and capped. Example: cap 10, exponent 0.5, max 20, amount 35 gives ceil(25^0.5)
        // + 10 = 15.
        return amount <= m_count_linear_cap ? amount : Mathf.Min(Mathf.CeilToInt(Mathf.Pow(amount - m_count_linear_cap, m_count_exponent)) + m_count_linear_cap, m_count_max);
    }

    // Adds the given resource ID flyoff to the queue to be cached
    private void register_flyoff(ResourceID resource_id) {
        FlyoffBase flyoff = MonoBehaviourSingleton<ResourceManager>.Instance.create(resource_id).GetComponent<FlyoffBase>();
        GameHelper.add_child_to_parent(flyoff.transform, m_panel_transforms[flyoff.Depth]);
        flyoff.ResourceID = resource_id;
        m_durations[resource_id] = flyoff.Duration;

        NGUITools.SetActive(flyoff, false);
        // Runs the dismiss path directly so the fresh instance lands in the pool.
        on_flyoff_dimsiss_listener(flyoff);
    }

    // Called whenever a resource flyoff is dimissed and ready for re-use
    private void on_flyoff_dimsiss_listener(FlyoffBase flyoff) {
        // The dismiss event is static and fires for every flyoff. Only flyoffs parented under this
        // manager's panel for their depth are pooled.
        if (flyoff.transform.parent != m_panel_transforms[flyoff.Depth]) {
            return;
        }

        List<FlyoffBase> resource_flyoffs = null;
        if (m_active_flyoffs.TryGetValue(flyoff.ResourceID, out resource_flyoffs)) {
            if (resource_flyoffs.Contains(flyoff)) {
                resource_flyoffs.Remove(flyoff);
            }
            // The count drops whenever the resource has an active list, even if this flyoff was
            // not in it.
            m_num_active_flyoffs--;
        }

        if (!m_flyoff_pool.TryGetValue(flyoff.ResourceID, out resource_flyoffs)) {
            resource_flyoffs = new List<FlyoffBase>(20);
            m_flyoff_pool[flyoff.ResourceID] = resource_flyoffs;
        }
        resource_flyoffs.Add(flyoff);
    }

    // Call to cache the given number of resource flyoffs in advance
    private void preload_flyoff(ResourceID resource_id, int count) {
        List<FlyoffBase> resource_flyoffs = null;

        if (!m_flyoff_pool.TryGetValue(resource_id, out resource_flyoffs)) {
            resource_flyoffs = new List<FlyoffBase>(20);
            m_flyoff_pool[resource_id] = resource_flyoffs;
        }

        for (int i = 0; i < count; i++) {
            FlyoffBase flyoff = MonoBehaviourSingleton<ResourceManager>.Instance.create(resource_id).GetComponent<FlyoffBase>();
            GameHelper.add_child_to_parent(flyoff.transform, m_panel_transforms[flyoff.Depth]);
            flyoff.ResourceID = resource_id;
            m_durations[resource_id] = flyoff.Duration;

            // Preloaded flyoffs go straight to the pool and are never counted as active.
            NGUITools.SetActive(flyoff, false);
            resource_flyoffs.Add(flyoff);
        }
    }

    private void Awake() {
        // Must run before any other member, since they all index m_panel_transforms.
        MonoBehaviourSingleton<FlyoffManager>.Instance = this;

        m_panel_transforms[FlyoffDepth.Popups] = m_panel_transform_popups;
        m_panel_transforms[FlyoffDepth.Screens] = m_panel_transform_screens;

    }
}

/*
 * Keeps a shake-points meter clamped to 0–960 and turns the points into a shake level. When the
 * player presses the shake button or shakes the device hard enough, it spends that level's cost to
 * push coins, prizes and puzzle pieces on the field and to jolt the camera. init must run first:
 * it creates the named values that the level setter, bar colour and load all write to, loads
 * points from PlayerPrefs, and hooks pause and quit so points are saved. Every points change goes
 * through add_shake_points into update_shake_level, which republishes the level and bar colour and
 * raises the events.
 */
using UnityEngine;
using System.Collections;

public class ShakeSystem : MonoBehaviourSingleton<ShakeSystem> {
    public enum ShakeLevel : int {
        None,
        Small,
        Medium,
        Large
    }

    public enum ShakePointsTransactionType {
        GutterCoin,
        GutterPrize,
        Debug,
        ShakeButtonPress,
        ShakeDevice
    }

    public static event System.Action<int, ShakePointsTransactionType, string>
        on_shake_points_changed_event = null;

    public static event System.Action<int> on_shake_level_changed_event = null;

    public bool IsShaking { get; private set; }
    public bool ShakeViaAccelerometerEnabled { get; set; } //THE big enabled
    public bool ShakeEnabled { get; set; } //used for when dozer earthquakes so players can't shake

    private const string CURRENT_SHAKE_POINTS_SAVE_KEY = "shake_points";
    private const int MAX_SHAKE_POINTS = 960;
    /// <summary>
    /// Point thresholds indexed by ShakeLevel, also used as the cost of a shake at that level. For
    /// example 700 points is Medium (645 ≤ 700 &lt; 955), and shaking spends 645. Because
    /// MAX_SHAKE_POINTS is 960, Large is only held at 955–960, and any successful shake leaves
    /// fewer than 325 points, so the level always falls back to None.
    /// </summary>
    private static readonly int[] SHAKE_COST = new int[] { 0, 325, 645, 955 };
    /// <summary>
    /// One colour per ShakeLevel, indexed by the published level int, so it must keep exactly four
    /// entries in enum order.
    /// </summary>
    private static readonly Color[] SHAKE_BAR_COLORS = new Color[] {
        new Color(81/255f,151/255f,204/255f),
        new Color(58/255f,192/255f,52/255f),
        new Color(255/255f,255/255f,000/255f),
        new Color(222/255f,35/255f,7/255f),
    };
    /// <summary>
    /// Base camera rotation steps in degrees, scaled by level in camera_shake_coroutine.
    /// </summary>
    private const float SHAKE_MOVEMENT_SMALL = 0.2f;
    private const float SHAKE_MOVEMENT_LARGE = 0.3f;

    [SerializeField] private Camera m_camera_to_shake;

    /// <summary>
    /// If fewer than this many coins on the board are above the flat threshold, shake force is
    /// boosted by m_flat_coin_multiplier.
    /// </summary>
    [SerializeField] private int m_max_non_flat_coins = 3;
    [SerializeField] private float m_flat_coin_multiplier = 1.5f;

    //multipliers
    [SerializeField] private float m_shake_multiplier_small = 1.5f;
    [SerializeField] private float m_shake_multiplier_medium = 2.5f;
    [SerializeField] private float m_shake_multiplier_large = 4.2f;

    [SerializeField] private float m_shake_multiplier_performance_1 = 0.8f;
    [SerializeField] private float m_shake_multiplier_performance_2 = 0.9f;
    [SerializeField] private float m_shake_multiplier_performance_4_plus = 1.2f;
    [SerializeField] private float m_shake_multiplier_increment_performance_4_plus = 0.1f;

    //ty thresholds
    [SerializeField] private float m_flat_coin_ty_threshold = 0.09f; //below to be considered flat
    [SerializeField] private float m_falling_coin_ty_threshold = 0.4f; //above to be considered falling
    [SerializeField] private float m_leaning_coin_ty_threshold = 0.13f; //a coin can lean up to this height

    [SerializeField] private float m_shake_front_edge_tz_threshold = -1.6f;

    [SerializeField] private Vector3 m_shake_force_front_edge = new Vector3(7,7,-16);
    [SerializeField] private Vector3 m_shake_force_flat_coin = new Vector3(6,9,-12);
    [SerializeField] private Vector3 m_shake_force_leaning_coin = new Vector3(5,6,-14);
    [SerializeField] private Vector3 m_shake_force_other = new Vector3(5,3,-16);

    [SerializeField] private Vector3 m_shake_torque = new Vector3(100f, 100f, 100f);

    [SerializeField] private Sound.SerializableSoundData[] m_no_shake_sounds;
    [SerializeField] private Sound.SerializableSoundData[] m_small_shake_sounds;
    [SerializeField] private Sound.SerializableSoundData[] m_medium_shake_sounds;
    [SerializeField] private Sound.SerializableSoundData[] m_large_shake_sounds;

    private Transform m_camera_transform;
    private EarthquakeSystem m_earthquake_system;
    private Vector3 m_starting_camera_rotation = MathHelper.VECTOR3_ZERO;

    protected NamedValue<ComparableColor> m_bar_color;
    protected NamedValueInt m_shake_level_int;
    protected NamedValueInt m_current_shake_points;
    private ShakeLevel m_current_shake_level;
    public ShakeLevel CurrentShakeLevel {
        get { return m_current_shake_level; }
        // Writes the published int before the backing field, so m_shake_level_int must exist
        // (created in init) before any level is set.
        protected set { m_shake_level_int.Value = (int)value; m_current_shake_level = value; }
    }

    /// <summary>
    /// True from 325 points upward, because Small is the lowest level with a non-zero cost.
    /// </summary>
    private bool HasEnoughPointsToShake {
        get { return (int)CurrentShakeLevel >= (int)ShakeLevel.Small; }
    }

    /// <summary>
    /// The named values are created before load(), because load calls update_shake_level, which
    /// writes the level int and bar colour. The camera's starting rotation is captured here so each
    /// shake can snap back to it.
    /// </summary>
    virtual public void init(EarthquakeSystem earthquake_system) {
        ShakeViaAccelerometerEnabled = true;
        ShakeEnabled = true;
        m_bar_color = NamedValueRegistry.Root.set_named_value<ComparableColor>("ShakeBarColor");
        m_shake_level_int = NamedValueRegistry.Root.set_int("ShakeLevel", (int)ShakeLevel.None);
        m_current_shake_points = NamedValueRegistry.Root.set_int("CurrentShakePoints", 0);
        DefaultCallbackRegistry.Instance.register_callback("OnShakeButtonClicked",
                                                           shake_points_button_pressed_receiver);

        m_earthquake_system = earthquake_system;
        m_camera_transform = m_camera_to_shake.transform;
        m_starting_camera_rotation = m_camera_transform.eulerAngles;
        load();

        //register callbacks
        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    protected virtual void validity_checks() {
        Utility.serialized_field_null_check(this);
    }

    private void load() {
        // The stored value is used as saved, without clamping to the 0–960 range.
        m_current_shake_points.Value = PlayerPrefs.GetInt(CURRENT_SHAKE_POINTS_SAVE_KEY, 0);
        update_shake_level(m_current_shake_points.Value);
    }

    private void save() {
        PlayerPrefs.SetInt(CURRENT_SHAKE_POINTS_SAVE_KEY, m_current_shake_points.Value);
    }

    /// <summary>
    /// Polls the accelerometer every frame; the gating is inside check_accelerometer_for_shake.
    /// </summary>
    private void Update() {
        check_accelerometer_for_shake();
    }

    /// <summary>
    /// The parameters only match the registered button callback form and are ignored.
    /// </summary>
    public void shake_points_button_pressed_receiver(int index = 0, GameObject button = null) {
        try_consume_shake_meter(ShakePointsTransactionType.ShakeButtonPress);
    }

    public void add_shake_points(int amount,
                                 ShakePointsTransactionType transaction_type,
                                 string source_name = null) {
        // With no current machine or no shake meter, the change is dropped and no event fires;
        // this also applies to the deduction made after a shake.
        if (!MachineProxy.HasCurrentMachine || !MachineProxy.CurrentMachine.HasShakeMeter)
            return;
        if (amount == 0)
            return;
        // Listeners receive the value from before the change, not the new total or the delta.
        int base_value = m_current_shake_points.Value;

        // For example, 900 + 100 gives 960, and 200 − 325 gives 0.
        m_current_shake_points.Value = Mathf.Clamp(m_current_shake_points.Value + amount, 0, MAX_SHAKE_POINTS);

        update_shake_level(m_current_shake_points.Value);

        //fire off listeners
        if (on_shake_points_changed_event != null) {
            on_shake_points_changed_event(base_value, transaction_type, source_name);
        }
    }

    /// <summary>
    /// The checks stop a shake while shaking is switched off, without a machine or meter, below 325
    /// points, or during an earthquake. The shake is applied first, at the level the points still
    /// give.
    /// </summary>
    protected virtual bool try_consume_shake_meter(ShakePointsTransactionType shake_type) {
        if (!ShakeEnabled)
            return false;
        if (!MachineProxy.HasCurrentMachine)
            return false;
        if (!MachineProxy.CurrentMachine.HasShakeMeter)
            return false;
        if (!HasEnoughPointsToShake)
            return false;
        if (m_earthquake_system.IsEarthquakeInProgress)
            return false;

        //apply shake
        apply_shake(CurrentShakeLevel);
        // The level int still holds the level that was just applied, so the cost matches it; the
        // deduction then drops the level to None.
        add_shake_points(-SHAKE_COST[m_shake_level_int.Value], shake_type);

        // Five seconds after a successful shake, try_show_tutorial may activate the shake prompt.
        GameHelper.wait_to_call(this, try_show_tutorial, 5.0f);
        return true;
    }

    private void try_show_tutorial() {
        if (TutorialPopup.Instance.IgnorePlayerRedirects)
            return;

        ShakePromptParent shake_prompt_parent = TutorialPromptManager.Instance.ShakeParent;
        if (shake_prompt_parent != null) {
            shake_prompt_parent.activate();
        }
    }

    /// <summary>
    /// Levels outside Small..Large, including None, are treated as Small. Sounds are picked by
    /// level, and only Large also vibrates the device.
    /// </summary>
    virtual public void apply_shake(ShakeLevel shake_level) {
        if ((int)shake_level < (int)ShakeLevel.Small || (int)shake_level > (int)ShakeLevel.Large) {
            shake_level = ShakeLevel.Small;
        }

        switch (shake_level) {
        case ShakeLevel.Large:
            foreach (Sound.SerializableSoundData sfx_data in m_large_shake_sounds)
                Sound.Instance.play_sfx(sfx_data);
            Utility.vibrate();
            break;
        case ShakeLevel.Medium:
            foreach (Sound.SerializableSoundData sfx_data in m_medium_shake_sounds)
                Sound.Instance.play_sfx(sfx_data);
            break;
        case ShakeLevel.Small:
            foreach (Sound.SerializableSoundData sfx_data in m_small_shake_sounds)
                Sound.Instance.play_sfx(sfx_data);
            break;
        case ShakeLevel.None:
            foreach (Sound.SerializableSoundData sfx_data in m_no_shake_sounds)
                Sound.Instance.play_sfx(sfx_data);
            break;
        }

        //find number of flat coins
        int num_flat_coins = 0;
        for (ItemCollectable item = ItemStorage.Instance.get_item_by_index(0, "Coin");
             item != null;
             item = ItemStorage.Instance.get_next_item(item, "Coin")) {
            if (item.transform.position.y < m_flat_coin_ty_threshold)
                ++num_flat_coins;
        }

        // Coins are pushed first, then prizes and puzzle items that are not ride pieces from the
        // field collection.
        for (ItemCollectable item = ItemStorage.Instance.get_item_by_index(0, "Coin");
             item != null;
             item = ItemStorage.Instance.get_next_item(item, "Coin")) {
            apply_shake_forces(item.gameObject, num_flat_coins);
        }
        foreach (ItemCollectable item in ItemStorage.Instance.CollectablesOnField) {
            if (item.SystemId == "Prize") {
                apply_shake_forces(item.gameObject, num_flat_coins);
                continue;
            }

            ItemTypePuzzle puzzle_item = item as ItemTypePuzzle;
            if (puzzle_item != null && !puzzle_item.IsRidePiece) {
                apply_shake_forces(puzzle_item.gameObject, num_flat_coins);
            }
        }

        Sound.Instance.play_sfx(Sound.SoundFX.ShakeButtonPressed);

        // Physics forces are applied at once, while the camera jolt runs over the next frames.
        StartCoroutine(camera_shake_coroutine(shake_level));
    }

    //exponentially more crazy. It's hard to control
    private IEnumerator camera_shake_coroutine(ShakeLevel shake_level) {
        IsShaking = true;
        for (int i = 0; i < 2; ++i) {
            // Movement grows linearly with level. For Large (3), small is 0.2 + 3 × 0.2 = 0.8 and
            // large is 0.3 + 3 × 0.3 = 1.2.
            float small_movement = SHAKE_MOVEMENT_SMALL + (int)shake_level*SHAKE_MOVEMENT_SMALL;
            float large_movement = SHAKE_MOVEMENT_LARGE + (int)shake_level*SHAKE_MOVEMENT_LARGE;
            m_camera_transform.Rotate(small_movement, small_movement, 0);
            yield return new WaitForEndOfFrame();
            m_camera_transform.Rotate(-large_movement, 0, 0);
            yield return new WaitForEndOfFrame();
            m_camera_transform.Rotate(large_movement, -large_movement, 0);
            yield return new WaitForEndOfFrame();
            m_camera_transform.Rotate(-large_movement, 0, 0);
            yield return new WaitForEndOfFrame();
            if (Utility.get_performance_level() > 3) {
                m_camera_transform.Rotate(small_movement, small_movement, 0);
                yield return new WaitForEndOfFrame();
            }
            if ((int)shake_level >= (int)ShakeLevel.Medium) {
                m_camera_transform.Rotate(-small_movement, -small_movement, 0);
                yield return new WaitForEndOfFrame();
            }
            if (shake_level == ShakeLevel.Large) {
                m_camera_transform.Rotate(small_movement, small_movement, 0);
                yield return new WaitForEndOfFrame();
            }

            //Reset the rotation every time we shake
            m_camera_transform.eulerAngles = m_starting_camera_rotation;
        }
        IsShaking = false;
    }

    /// <summary>
    /// The force scale comes from CurrentShakeLevel, not from the level passed to apply_shake.
    /// Objects that have IsNew but no Coin are skipped, while objects with neither component still
    /// get force.
    /// </summary>
    protected void apply_shake_forces(GameObject obj_to_shake, int num_flat_coins = 0) {
        if (obj_to_shake == null)
            return;

        // Puzzle pieces skip the height cutoff below, so they are pushed even when above the
        // falling threshold.
        bool is_system_piece = obj_to_shake.GetComponent<ItemTypePuzzle>() != null;

        //must be a coin for the rest
        if (obj_to_shake.GetComponent<Coin>() == null &&
            obj_to_shake.GetComponent<IsNew>() != null)
            return;

        Transform obj_tranform = obj_to_shake.transform;
        Rigidbody obj_rigidbody = obj_to_shake.GetComponent<Rigidbody>();

        float shake_level_multiplier = calc_shake_level_force_multiplier();

        //check if coins are mostly flat to add a bit more force
        if (ItemStorage.Instance.NumCoinsOnBoard - num_flat_coins < m_max_non_flat_coins) {
            if (!MathHelper.is_zero(obj_tranform.position.y))
                shake_level_multiplier *= m_flat_coin_multiplier;
        }

        if (!is_system_piece) {
            //ignore flying coins
            if (obj_tranform.position.y > m_falling_coin_ty_threshold)
                return;
        }

        //apply force
        if (obj_tranform.position.z < m_shake_front_edge_tz_threshold) {
            obj_rigidbody.AddForce(UnityEngine.Random.Range(-m_shake_force_front_edge.x, m_shake_force_front_edge.x),
                                   m_shake_force_front_edge.y,
                                   m_shake_force_front_edge.z*shake_level_multiplier);
        } else if (obj_tranform.position.y < m_flat_coin_ty_threshold) {
            //flat coin
            obj_rigidbody.AddForce(UnityEngine.Random.Range(-m_shake_force_flat_coin.x, m_shake_force_flat_coin.x),
                                   m_shake_force_flat_coin.y,
                                   m_shake_force_flat_coin.z*shake_level_multiplier);
        } else if (obj_tranform.position.y < m_leaning_coin_ty_threshold) {
            //leaning coin
            obj_rigidbody.AddForce(UnityEngine.Random.Range(-m_shake_force_leaning_coin.x, m_shake_force_leaning_coin.x),
                                   m_shake_force_leaning_coin.y,
                                   m_shake_force_leaning_coin.z*shake_level_multiplier);
        } else {
            obj_rigidbody.AddForce(UnityEngine.Random.Range(-m_shake_force_other.x, m_shake_force_other.x),
                                   m_shake_force_other.y,
                                   m_shake_force_other.z*shake_level_multiplier);
        }

        // Each torque axis is drawn independently in ±m_shake_torque.
        obj_rigidbody.AddTorque(UnityEngine.Random.Range(-m_shake_torque.x, m_shake_torque.x),
                                UnityEngine.Random.Range(-m_shake_torque.y, m_shake_torque.y),
                                UnityEngine.Random.Range(-m_shake_torque.z, m_shake_torque.z));
    }

    /// <summary>
    /// Picks the level multiplier, with None falling to the Small value, then scales it by device
    /// performance; level 3 is left unscaled. Example: Large at performance 4 gives 4.2 × 1.2 + 0.1
    /// = 5.14.
    /// </summary>
    private float calc_shake_level_force_multiplier() {
        float shake_level_multiplier = m_shake_multiplier_small;
        if (CurrentShakeLevel == ShakeLevel.Medium)
            shake_level_multiplier = m_shake_multiplier_medium;
        else if (CurrentShakeLevel == ShakeLevel.Large)
            shake_level_multiplier = m_shake_multiplier_large;

        int performance_level = Utility.get_performance_level();
        if (performance_level == 1)
            shake_level_multiplier *= m_shake_multiplier_performance_1;
        else if (performance_level == 2)
            shake_level_multiplier *= m_shake_multiplier_performance_2;
        else if (performance_level >= 4) {
            shake_level_multiplier *= m_shake_multiplier_performance_4_plus;
            shake_level_multiplier += m_shake_multiplier_increment_performance_4_plus;
        }

        return shake_level_multiplier;
    }

    private void check_accelerometer_for_shake() {
        if (!ShakeViaAccelerometerEnabled)
            return;
        if (!HasEnoughPointsToShake)
            return;
        if (Menus.CurrentScreen != ScreenType.Main)
            return;
        // The squared magnitude is used to skip a square root; the limit means a magnitude above
        // about 2.24.
        if (Input.acceleration.sqrMagnitude > 5.0f)
            try_consume_shake_meter(ShakePointsTransactionType.ShakeDevice);
    }

    /// <summary>
    /// The bar colour is rewritten on every call, but the level event fires only when the level
    /// actually changes.
    /// </summary>
    private void update_shake_level(int shake_points) {
        ShakeLevel previous_level = CurrentShakeLevel;

        if (shake_points < SHAKE_COST[(int)ShakeLevel.Small])
            CurrentShakeLevel = ShakeLevel.None;
        else if (shake_points < SHAKE_COST[(int)ShakeLevel.Medium])
            CurrentShakeLevel = ShakeLevel.Small;
        else if (shake_points < SHAKE_COST[(int)ShakeLevel.Large])
            CurrentShakeLevel = ShakeLevel.Medium;
        else
            CurrentShakeLevel = ShakeLevel.Large;
        m_bar_color.Value = new ComparableColor(SHAKE_BAR_COLORS[m_shake_level_int.Value]);

        //fire off listeners
        if (on_shake_level_changed_event != null && (int)previous_level != m_shake_level_int.Value) {
            on_shake_level_changed_event(m_shake_level_int.Value);
        }
    }

    #region callbacks
    /// <summary>
    /// Points are saved only on pause and quit, not on every change.
    /// </summary>
    private void on_application_pause_listener(bool start_new_session_on_next_resume) {
        save();
    }

    private void on_application_quit_listener() {
        save();
    }

    /// <summary>
    /// Hides the shake prompt when a machine is set.
    /// </summary>
    private void on_post_machine_set_listener(Machine machine) {
        ShakePromptParent shake_prompt_parent = TutorialPromptManager.Instance.ShakeParent;
        if (shake_prompt_parent != null) {
            shake_prompt_parent.deactivate();
        }
    }

    #endregion

    /// <summary>
    /// Goes through the normal consume path, so every gating check applies and the current level is
    /// used.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_shake(ShakeLevel shake_level) {
        try_consume_shake_meter(ShakePointsTransactionType.Debug);
    }

    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_add_shake_points(int points) {
        add_shake_points(points, ShakePointsTransactionType.Debug);
    }

    /// <summary>
    /// Example: for Medium with 400 points, it adds 245 to reach 645. If the points are already at
    /// or above the target, nothing is added.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_add_shake_points_up_to_level(ShakeLevel shake_level) {
        int points_to_add = SHAKE_COST[(int)shake_level];
        int to_add = points_to_add - m_current_shake_points.Value;
        if (to_add <= 0)
            return;

        add_shake_points(to_add, ShakePointsTransactionType.Debug);
    }

    public override string ToString() {
        // Before init the named values are null, so zero and None are reported instead.
        if (m_current_shake_points == null || m_shake_level_int == null)
            return string.Format("ShakeSystem: CurrentShakePoints={0}, CurrentShakeLevel={1}", 0, ShakeLevel.None);
        return string.Format("ShakeSystem: CurrentShakePoints={0}, CurrentShakeLevel={1}",
                             m_current_shake_points.Value, CurrentShakeLevel);
    }

    private void Awake() {
        // Registers this component as the singleton instance when it wakes.
        MonoBehaviourSingleton<ShakeSystem>.Instance = this;
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// Base for a playable board. Subclasses supply coin prefabs, specials and legacy layouts. init
/// subscribes to static events and shutdown removes them, so the two must stay paired.
/// </summary>
public abstract class Machine : MonoBehaviour
{
    // Save/Load data.
    private const string PUZZLES_COMPLETED_SAVE_KEY = "PuzzlesCompleted";
    /// <summary>
    /// Per-machine keys are stored as "Machine.&lt;identifier&gt;.&lt;suffix&gt;" (see
    /// get_save_key).
    /// </summary>
    private const string MACHINE_FIRST_INIT_KEY = "FirstTimeInit";
    private const string COIN_SELECTOR_KEY = "CoinSelector";
    /// <summary>
    /// Passing this to setup_game_board takes the layout index from the STARTING_LAYOUT_INDEX A/B
    /// variable.
    /// </summary>
    private const int STARTING_LAYOUT_UNASSIGNED = -1;

    // A/B variable names of the chip weights: "ChipWeights.<group>.Initial" and ".Max" (as "CoinWeights" for coins).
    public const string ChipWeightsABVarPrefix = "ChipWeights";
    public const string ChipWeightsInitialSubVarSuffix = "Initial";
    public const string ChipWeightsMaxSubVarSuffix = "Max";

    // Contents.
    [SerializeField] protected string m_identifier;
    [SerializeField] protected MachineType m_machine_type;
    [SerializeField] protected PremiumItem[] m_available_premium_powers;
    [SerializeField] protected MiniGame[] m_mini_games;
    [SerializeField] protected List<LevelBonus> m_ordered_level_up_bonuses;

    // Coin data.
    [SerializeField] protected Coin m_default_coin_prefab;
    [SerializeField] protected GameObject m_out_of_coins_dialog_prefab;

    [SerializeField] protected ItemCollectableSaveData[] m_basic_coin_layout_data;
    [SerializeField] protected List<ItemCollectableSaveDataCollection> m_variable_layout_data_sets;

    [SerializeField] private bool m_initial_layout_uses_box_colliders = true;
    [SerializeField] private bool m_initial_layout_plaform_unified = true;

    [SerializeField] private bool m_has_shake_meter = false;

    // Permanent members cache.
    protected static CollectionsManager s_collections_manager;
    protected static MiniGameManager s_mini_game_manager;
    protected static PuzzleManager s_puzzle_manager;
    protected static Progression s_progression;
    protected static DialogManager s_dialog_manager;
    protected static RegenManager s_regen_manager;
    protected static TutorialPopup s_tutorial_manager;
    protected static TutorialPromptManager s_tutorial_prompt_manager;

    protected static bool s_welcome_screen_shown_during_session = false;

    // Save/loaded for session.
    private static int m_dozer_dollar_coin_cooldown = 0;


    // Members.
    private int m_pause_counter = 0;

    protected AutoCoinDropper m_auto_coin_dropper;
    protected Dictionary<String, Transform> m_named_transforms = new Dictionary<String, Transform>();
    protected List<Coin> m_coin_list;
    protected CoinWall[] m_walls;

    protected static BonusSystem s_bonus_system = null;

    /// <summary>
    /// Static events, so listeners are shared by every machine instance.
    /// </summary>
    public static event Action<Vector3> on_drop_coin_button_event;
    public static event Action<Machine> on_machine_startup_event;
    public static event Action<Machine> on_machine_shutdown_event;
    public static event Action<bool> on_machine_highlight_updated_event;
    public static event Action on_walls_raised_event;

    // Accessors.
    public Plow Plow { get; private set; }


    // First init or general?
    public bool IsFirstInit { get; set; }

    /// <summary>
    /// Instances rely on these statics (shutdown, refresh_completion_status), so this must run
    /// before any machine is used. It also loads the premium coin cooldown.
    /// </summary>
    public static void set_handlers
    (
        BonusSystem bonus_system,
        CollectionsManager collections_manager,
        MiniGameManager mini_game_manager,
        Progression progression,
        PuzzleManager puzzle_manager,
        DialogManager dialog_manager,
        RegenManager regen_manager,
        TutorialPopup tutorial_manager,
        TutorialPromptManager tutorial_prompt_manager
    )
    {
        s_bonus_system = bonus_system;
        s_collections_manager = collections_manager;
        s_mini_game_manager = mini_game_manager;
        s_progression = progression;
        s_puzzle_manager = puzzle_manager;
        s_dialog_manager = dialog_manager;
        s_regen_manager = regen_manager;
        s_tutorial_manager = tutorial_manager;
        s_tutorial_prompt_manager = tutorial_prompt_manager;

        // The cooldown is static and kept under a game-wide key, so it carries across machines
        // rather than resetting per board.
        m_dozer_dollar_coin_cooldown = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.DozerDollarCoinCooldown), 0);
    }


    public static bool has_machine_been_entered(string machine_identifier)
    {
        // save_machine_info writes this key as 0 or 1. Only the key's existence is checked, so any
        // saved machine counts as entered, whatever the value.
        return PlayerPrefs.HasKey(get_save_key(machine_identifier, MACHINE_FIRST_INIT_KEY));
    }


    private static string get_save_key(string machine_identifier, string suffix)
    {
        return string.Format("Machine.{0}.{1}", machine_identifier, suffix);
    }


    // Initialization.
    public virtual void init(SmartValue<float> barrier_duration, SmartValue<float> plow_speed_up_duration)
    {
        // RandomCoinSelector is only created here. Every later use is guarded by this same flag.
        if (ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED.Value)
        {
            // Default weights are set before the saved state loads, so coins that appear later
            // still start with a weight.
            init_random_coin_selector();
        }

        // Coin dropping.
        m_auto_coin_dropper = GetComponentInChildren<AutoCoinDropper>();
        if (m_auto_coin_dropper == null)
        {
            Debug.LogError("m_auto_coin_dropper is null!", this);
        }

        // Plow.
        Plow = GetComponentInChildren<Plow>();
        // Plow must be set before any pause, since pause_plow_and_walls writes Plow.Paused.
        Plow.init(plow_speed_up_duration);

	    

        // Get cached transforms.
        cache_named_transforms();


        // Has this board been played yet?
        IsFirstInit = PlayerPrefs.GetInt(build_save_key(MACHINE_FIRST_INIT_KEY), 0) == 1;

        // Remember where we were last playing - for boot ups.
        MachineInfo.Instance.LastMachinePlayed = Identifier;

        // Event(s)
        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        // These are static events, so each subscription outlives this instance until removed. Keep
        // shutdown's removals in step with this list.
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
        Menus.on_after_screen_change_event += on_after_screen_change_listener;
        DialogManager.on_dialog_opened_event += on_dialog_opened_listener;
        DialogManager.on_dialog_closed_event += on_dialog_closed_listener;
        CoinConverter.on_special_coin_spawned_event += on_special_coin_spawned_listener;
        ItemStorage.on_num_coins_set_event += on_num_coins_set_listener;

        CoinBonusSystem.on_spawn_special_event += on_spawn_special_listener;
        CoinBonusSystem.on_silver_bonus_event += on_silver_bonus_listener;

        Progression.on_level_change_event += on_level_changed_listener;

        // Let everyone know that we're ready!
        if (on_machine_startup_event != null)
        {
            // Raised only after the dropper, plow, transforms and subscriptions are set, so
            // listeners see a ready machine.
            on_machine_startup_event(this); 
        }

        // Kick off the buttons.
        MonoBehaviourSingleton<BonusItemSlideInButtonsManager>.Instance.load_bonus_buttons();

        // Tell the buttons what we want visible.
        MonoBehaviourSingleton<BonusItemsManager>.Instance.set_items(m_available_premium_powers);

        // Update machine highlight.
        update_machine_highlight();
    }


    // Initialize random coin selctor.
    private void init_random_coin_selector()
    {
        // Read in latest AB Test settings for "biased randomness" (0.0 < X < infinity).
        float coin_weight_reduction_factor = ABVariables.COIN_WEIGHT_REDUCTION_FACTOR.Value;
        float coin_weight_increase_percent = ABVariables.COIN_WEIGHT_INCREASE_PERCENT.Value;
        float coin_weight_increase_constant = ABVariables.COIN_WEIGHT_INCREASE_CONSTANT.Value;

        // Create our weighted selector!
        RandomCoinSelector = new WeightedRandomSelector(coin_weight_reduction_factor, coin_weight_increase_percent, coin_weight_increase_constant);

        // Set the default weights (deriving classes implement this).
        init_default_coin_weights();
        
        // Let the selector load up from file.
        RandomCoinSelector.load_state(build_save_key(COIN_SELECTOR_KEY));
    }

    // Sets all the default/min values for (probably) all the coins in the game.
    // In this way the selector continues to learn if/when new coins come online.
    protected virtual void init_default_coin_weights()
    {

    }

    // Control pause/unpause on clearing a screen and entering the machine.
    protected virtual void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
    {
        // Leaving Main adds one pause and entering Main removes one. A change from Main to Main
        // applies both and nets out.
        if (old_screen == ScreenType.Main)
        {
            pause(true, false);
        }
        if (new_screen == ScreenType.Main)
        {
            pause(false, false);
        }
    }



    private void on_dialog_opened_listener(string dialog_name)
    {
        // Each opened dialog adds a pause reference. Nested dialogs keep the machine paused until
        // the last one closes.
        pause(true, false);
    }


    private void on_dialog_closed_listener()
    {
        // Removes the reference added on open. Extra closes are absorbed by the counter's floor at
        // zero.
        pause(false, false);
    }


    // Go through a first time init of sorts.
    public void first_time_init()
    {
        // If we're already init'd, bail early.
        if (IsFirstInit)
        {
            return;
        }

        // Don't do this again.
        IsFirstInit = true;

        // Set up board.
        setup_game_board(false);

        // Save stuff to file for later sessions.
        save_machine_info();
    }


    [Conditional("UNITY_EDITOR")]
    private void validity_checks()
    {
        Utility.serialized_field_null_check(this);

        for (int i = 0; i < m_ordered_level_up_bonuses.Count; i++)
		{
			if (m_ordered_level_up_bonuses[i] == null)
			{
				Debug.LogError(string.Format("m_ordered_level_up_bonuses[{0}] is null!", i), this);
			}
		}
    }


    // Called from level-up bonus itself.
    private void on_level_changed_listener(int current_Level, int previous_level)
    {
        // Update!
        update_machine_highlight();
    }



    public void update_machine_highlight()
    {
    }


    // Prepare board for saving and freeing.
    public virtual void save_machine_info()
    {
        // Set the values/pairings.
        PlayerPrefs.SetInt(build_save_key(PUZZLES_COMPLETED_SAVE_KEY), NumPuzzleBoardsCompleted);
        // Stored as 1 or 0, but has_machine_been_entered only checks whether the key exists.
        PlayerPrefs.SetInt(build_save_key(MACHINE_FIRST_INIT_KEY), IsFirstInit ? 1 : 0);

        if (ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED.Value)
        {
            RandomCoinSelector.save_state(build_save_key(COIN_SELECTOR_KEY));
        }
    }


    // Utility function.
    protected string build_save_key(string suffix)
    {
        return get_save_key(Identifier, suffix);
    }


    private void cache_named_transforms()
    {
        var transforms = GetComponentsInChildren<NamedTransform>(true);

        foreach (var transform_holder in transforms)
        {
            try
            {
                // Dictionary.Add throws on a duplicate or null name. Catching it keeps the first
                // transform registered under each name.
                m_named_transforms.Add(transform_holder.Name, transform_holder.Transform);
            }
            catch (Exception)
            {
            }
        }
    }


    // Move away from this panel (say, swishing over to Indy).
    public virtual void shutdown()
    {
        s_mini_game_manager.shutdown_all_games();

        save_machine_info();

        // Field items are saved before they are discarded, so the stored layout reflects the board
        // as it stands.
        MonoBehaviourSingleton<ItemStorage>.Instance.save_collectables_on_field();
        MonoBehaviourSingleton<ItemStorage>.Instance.discard_all_items();

        // Cache out the coin drop buttons.
        var this_shutdown_buttons = GetComponentsInChildren<CoinDropButton>();
        foreach (var btn in this_shutdown_buttons)
        {
            btn.shutdown();
        }

        // Event(s)
        SessionManager.OnApplicationPauseEvent -= on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent -= on_application_quit_listener;
        Menus.on_after_screen_change_event -= on_after_screen_change_listener;
        DialogManager.on_dialog_opened_event -= on_dialog_opened_listener;
        DialogManager.on_dialog_closed_event -= on_dialog_closed_listener;
        CoinConverter.on_special_coin_spawned_event -= on_special_coin_spawned_listener;
        ItemStorage.on_num_coins_set_event -= on_num_coins_set_listener;
        CoinBonusSystem.on_spawn_special_event -= on_spawn_special_listener;
        CoinBonusSystem.on_silver_bonus_event -= on_silver_bonus_listener;

        // Alert listeners that we're out of here!
        if (on_machine_shutdown_event != null)
        {
            // Raised after this machine has removed its listeners.
            on_machine_shutdown_event(this);
        }
    }


    // The flush toggle for when the active item is removed/reskinned during gameplay.
    public void activate_flush_surface(bool on_off)
    {
        foreach (var wall in m_walls)
        {
            if (wall != null)
            {
                wall.activate_flush_surface(on_off);
            }
        }
    }


    /// <summary>
    /// Plow and walls are always paused and resumed together.
    /// </summary>
    private void pause_plow_and_walls(bool pause)
    {
        Plow.Paused = pause;
        foreach (var wall in m_walls)
        {
            if (wall != null)
            {
                wall.pause_timer(pause);
            }
        }
    }


    // Pause a machine. This is a ref counter, so the internal state will stay at paused as long as the ref count > 0.
    public virtual void pause(bool pause, bool clear_prior_pauses = false)
    {
        // Zeroes the count. Only an unpause resumes a paused machine here; a pause request just
        // clears the count and leaves the state as it was.
        if (clear_prior_pauses)
        {
            m_pause_counter = 0;
            if (IsPaused && !pause)
            {
                pause_plow_and_walls(false);
                IsPaused = false;
            }
            return;
        }


        if (pause)
        {
            // Only the 0-to-1 transition pauses anything. For example, two pauses then one unpause
            // gives 2 then 1, and the machine stays paused.
            if (m_pause_counter == 0)
            {
                pause_plow_and_walls(true);
                IsPaused = true;
            }
            m_pause_counter++;
        }
        else
        {
            // Too many unpauses are just ignored.
            if (m_pause_counter > 0)
            {
                m_pause_counter--;
            }

            // This also runs when the count was already zero, so a surplus unpause simply
            // reapplies the unpaused state.
            if (m_pause_counter == 0)
            {
                pause_plow_and_walls(false);
                IsPaused = false;

            }
        }
    }


    // Reset wall.
    public void raise_walls()
    {
        foreach (var wall in m_walls)
        {
            if (wall != null)
            {
                wall.raise();
            }
        }

        if (on_walls_raised_event != null)
        {
            on_walls_raised_event();
        }
    }

    // Whether a coin wall is up (a fully lowered wall is inactive).
    public bool get_coin_wall_status()
    {
        // No wall array counts as no wall up.
        if (m_walls == null)
        {
            return false;
        }

        foreach (var wall in m_walls)
        {
            if (wall != null && wall.gameObject.activeSelf)
            {
                return true;
            }
        }

        return false;
    }


    // Power accessor.
    public void speed_up_plow()
    {
        Plow.speed_up();
    }

    // Find a cached transform.
    public Transform get_named_transform(string transform_name)
    {
        Transform t;
        if (m_named_transforms.TryGetValue(transform_name, out t))
        {
            return t;
        }
        
        // Unknown names fall back to the machine's own transform, never null.
        return transform;
    }


    // Manage number of completed boards.
    private void refresh_completion_status()
    {
        // If the puzzle system is not yet initialized yet, bail out of this
        // refresh so that we don't null-reference on it.
        if (!s_puzzle_manager.IsPuzzleSystemLoaded)
        {
            return;
        }

        // This number is how many individual boards we've compelte, not timeboards.
        NumPuzzleBoardsCompleted = s_puzzle_manager.CurrentNumBoardsCompleted;
    }


    // Implementation is machine.
    public abstract GameObject get_random_special_coin_prefab();
    public abstract GameObject get_coin_prefab_from_type(string group_id, string item_id = null);

    public abstract void spawn_special();
    public abstract void handle_basic_coin_landing_conversion(Coin landed_coin);

    #region Getters

    protected bool CanSpawnPremiumCurrencyCoin
    {
        get
        {
            // Strictly greater than. With a cooldown variable of 5, a premium coin becomes
            // possible after the 6th other special spawn since the last premium one.
            return m_dozer_dollar_coin_cooldown > ABVariables.DOZER_DOLLAR_COIN_COOLDOWN.Value;
        }
    }


    public virtual float BoxColliderDropChance
    {
        get
        {
            // Returns a percent chance. Under 50 coins the base is 10, 50–54 gives 60, and 55–59
            // gives 80. Platform adjustments follow.
            var totalCoins = MonoBehaviourSingleton<ItemStorage>.Instance.NumCoinsOnBoard;

            var boxSpawnChance = 10;
            if (totalCoins >= 60) {
                // At 60 or more coins this returns before any platform adjustment.
                return 100f;
            }
            if (totalCoins >= 55) {
                boxSpawnChance = 80;
            } else if (totalCoins >= 50)
            {
                boxSpawnChance = 60;
            }

            if (Platforms.platform == Platform.Ouya)
            {
                boxSpawnChance = 10;
            }
            else if (Platforms.platform == Platform.Ps4)
            {
                // Adds 20 for each level below NumPerformanceLevels. For example, with 3 levels at
                // level 1 and 52 coins: 60 + 20*(3-1) = 100.
                boxSpawnChance += (20 * (Utility.NumPerformanceLevels - Utility.get_performance_level()));
            }
            else if (Platforms.platform == Platform.MacOSX)
            {
                boxSpawnChance += (14 * (Utility.NumPerformanceLevels - Utility.get_performance_level()));
            }

            return boxSpawnChance;
        }
    }


    public List<Coin> CoinList
    {
        get
        {
            return m_coin_list;
        }
    }

    protected virtual int NumPuzzleBoardsCompleted
    {
        get;
        private set;
    }

    public AutoCoinDropper.DropMode AutodropMode
    {
        get { return m_auto_coin_dropper.Mode; }
        set { m_auto_coin_dropper.Mode = value; }
    }

    public bool IsAutodropOn
    {
        get { return AutodropMode != AutoCoinDropper.DropMode.Off; }
    }

    // Are we paused or not?
    public bool IsPaused
    {
        get;
        private set;
    }

    public string Identifier
    {
        get { return m_identifier; }
    }

    public MachineType MachineType
    {
        get { return m_machine_type; }
    }

    public IEnumerable<PremiumItem> AvailablePremiumPowers
    {
        get { return m_available_premium_powers; }
    }

    public ReadOnlyCollection<LevelBonus> OrderedLevelUpBonuses
    {
        get { return m_ordered_level_up_bonuses.AsReadOnly(); }
    }

    public GameObject OutOfCoinsDialogPrefab
    {
        get { return m_out_of_coins_dialog_prefab; }
    }

    public bool InitialLayoutUsesBoxColliders
    {
        get { return m_initial_layout_uses_box_colliders; }
    }

    public bool InitialLayoutPlatformUnified
    {
        get { return m_initial_layout_plaform_unified; }
    }

    public bool HasShakeMeter
    {
        get { return m_has_shake_meter; }
    }
    #endregion

    public ItemCollectableSaveData[] StartingBasicCoinLayoutData
    {
        get
        {
            return m_basic_coin_layout_data;
        }
    }

    public List<ItemCollectableSaveDataCollection> VariableLayoutDataSets
    {
        get
        {
            return m_variable_layout_data_sets;
        }
    }


    public WeightedRandomSelector RandomCoinSelector
    {
        get;
        private set;
    }

    #region Event handlers
    protected void on_drop_coin_button_listener(Vector3 intersection_point_vector3)
    {
        if (on_drop_coin_button_event != null)
        {
            on_drop_coin_button_event(intersection_point_vector3);
        }
    }


    private void on_application_pause_listener(bool start_new_session_on_next_resume)
    {
        refresh_completion_status();
        save_machine_info();
    }


    private void on_application_quit_listener()
    {
        refresh_completion_status();
        save_machine_info();
    }


    protected virtual void on_num_coins_set_listener(int total_coins)
    {
    }


    public virtual void on_item_loaded_listener(ItemCollectable item)
    {
    }

    protected virtual void on_silver_bonus_listener()
    {
    }


    protected virtual void on_spawn_special_listener()
    {
    }

    #endregion Event handlers
    #region Utility methods
    public GameObject get_default_coin_prefab()
    {
        return m_default_coin_prefab.gameObject;
    }

    protected static Coin get_random_coin_from_list(List<Coin> coin_list)
    {
        if (coin_list == null || coin_list.Count == 0)
        {
            return null;
        }

        // Random.Range with ints excludes the max, so the index is 0..Count-1.
        return (coin_list[Random.Range(0, coin_list.Count)]);
    }


    // Create a collectable by name in code for random generation and power abilities like coin bonus.
    // This item is NOT added to the item storage; the caller MUST do that on its own. Failure to add item to storage will result in leak.
    public ItemCollectable create_item(string group_id, string item_id = null, bool display_only = false)
    {
        if (display_only)
        {
            // "Box" maps to the group's default prefab via an empty item id. With display_only,
            // the prefab's own component is returned, not a new instance.
            return get_coin_prefab_from_type(group_id, (item_id == "Box") ? string.Empty : item_id).GetComponent<ItemCollectable>();
        }

        var added_coin = Coin.instantiate_coin(get_coin_prefab_from_type(group_id, (item_id == "Box") ? string.Empty : item_id), MathHelper.VECTOR3_ZERO, MathHelper.QUATERNION_IDENTITY);
        if (added_coin == null)
        {
            return null;
        }

        added_coin.HasLanded = true;

        // Only "Basic" plus "Box" gets the box collider and the "Box" item id. "Box" in any other
        // group yields the default coin without one.
        if (group_id == "Basic" && item_id == "Box")
        {
            added_coin.ItemId = "Box";
            added_coin.enable_box_collider(true);
        }
        else
        {
            added_coin.enable_box_collider(false);
        }
        
        return added_coin;
    }

    public PremiumItem get_premium_item(string name)
    {
        // Returns the first power with a matching Identifier, or null.
        foreach (var purchable in m_available_premium_powers)
        {
            if (purchable.Identifier == name)
            {
                return purchable;
            }
        }

        return null;
    }

    #endregion

    private void on_special_coin_spawned_listener(string coin_type, string coin_group, Coin.CoinSpawnType spawn_type)
    {
        // If we're using color dependant rubberbanding, perform it.
        if (ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED.Value)
        {
            // Notify the weighted random selector to penalize this spawned coin while favoring the others.
            RandomCoinSelector.update_weights(coin_group);
        }

        // If we just got a premium currency coin, reset to 0.
        if (coin_type == "DozerDollar" || coin_type == "Gem")
        {
            // Either premium coin type resets the shared cooldown. Every other special spawn adds
            // one.
            m_dozer_dollar_coin_cooldown = 0;
        }
        else
        {
            m_dozer_dollar_coin_cooldown++;
        }

        // Saved on every spawn so the count survives a restart mid-session.
        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.DozerDollarCoinCooldown), m_dozer_dollar_coin_cooldown);
    }

    // Flag to control whether we really want to update the machine's board.
    // On initial spawns, we always update the board. On power activations, we never want to update the board.
    public void setup_game_board(bool spawn_only_basic_coins = false, int index = -1)
    {
        ItemCollectable new_item = null;

        // Build game board depending on what data we have.
        if (StartingBasicCoinLayoutData != null && StartingBasicCoinLayoutData.Count() > 0)
        {
            foreach (ItemCollectableSaveData saved_data in StartingBasicCoinLayoutData)
            {
                // The basic-only filter relies on the save data's ToString starting with
                // "Coin.Basic.".
                if (!spawn_only_basic_coins || saved_data.ToString().StartsWith("Coin.Basic."))
                {
                    new_item = saved_data.get_item();
                    MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(new_item);
                }
            }

            // Only set variable portion if we want to update our board.
            if (!spawn_only_basic_coins)
            {
                if (index == STARTING_LAYOUT_UNASSIGNED)
                {
                    index = ABVariables.STARTING_LAYOUT_INDEX.Value;
                }

                if (VariableLayoutDataSets != null && VariableLayoutDataSets.Count > 0)
                {
                    // Backout security to 0.
                    if (!VariableLayoutDataSets.is_index_valid(index))
                    {
                        // An out-of-range index, such as one from the A/B variable, falls back to
                        // the first variable set.
                        index = 0;
                    }

                    ItemCollectableSaveData[] variable_save_data = VariableLayoutDataSets[index].CollectableSaveData;
                    if (variable_save_data != null && variable_save_data.Length > 0)
                    {
                        foreach (ItemCollectableSaveData saved_data in variable_save_data)
                        {
                            new_item = saved_data.get_item();
                            MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(new_item);
                        }
                    }
                }
            }
        }
        else
        {
            // Legacy support.
            legacy_setup_board();
        }
    }


    // Legacy method for machines that don't have setup junk.
    protected virtual void legacy_setup_board()
    {

    }
}

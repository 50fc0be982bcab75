/*
 * Sets up and runs a coin-dozer machine: it builds a table of coin prefabs, places a fixed
 * starting board, chooses which special coins, chip stacks or trinkets appear, and routes screen
 * changes to the tutorial, welcome and offer dialogs. init must run first, because it fills
 * m_coin_list, and every later prefab lookup (get_coin_prefab_from_type,
 * get_available_xp_coin_types, update_available_chip_stack) scans that list. spawn_special is the
 * main drop path. It counts the special coins in play and uses a persisted counter to try a
 * trinket on one call in three. Otherwise it converts a coin via an FTUE entry or
 * get_random_special_coin_prefab. That method either picks from an assembled list or, behind an AB
 * flag, uses the weighted RandomCoinSelector set up in init_default_coin_weights. Named-value
 * registry calls are forwarded to an internal CDNamedValueRegistry.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineCasino : Machine, ICDNamedValueRegistry
{
    /// <summary>
    /// Mini-game names used as keys when legacy_setup_board queues forced rewards for each game.
    /// </summary>
    public const string SLOT_GAME_NAME = "SlotMachine";
    public const string CHANCE_CHIP_GAME_NAME = "ChanceChip";

    /// <summary>
    /// Starting placements used by legacy_setup_board. Rotation vectors are Euler angles applied
    /// with Rotate in world space, so they add to each prefab's existing rotation, whereas the
    /// prize's quaternion is assigned outright.
    /// </summary>
    private static readonly Vector3 INITIAL_GAMBLER_COIN_POSITION = new Vector3(-0.173f, 0.158f, -1.738f);
    private static readonly Vector3 INITIAL_GAMBLER_COIN_ROTATION = new Vector3(0, 180, 0);

    private static readonly Vector3 INITIAL_GIFT_COIN_POSITION = new Vector3(-0.382f, 0.158f, -1.06f);
    private static readonly Vector3 INITIAL_GIFT_COIN_ROTATION = new Vector3(0, 180, 0);

    private static readonly Vector3 INITIAL_SPIN_COIN_POSITION = new Vector3(0.413f, 0.158f, -0.454f);
    private static readonly Vector3 INITIAL_SPIN_COIN_ROTATION = new Vector3(0, 180, 0);

    private static readonly Vector3 INITIAL_CHIP_STACK_A_POSITION = new Vector3(0.449f, 0.118f, -1.704f);
    private static readonly Vector3 INITIAL_CHIP_STACK_A_ROTATION = new Vector3(0, 160, 0);

    private static readonly Vector3 INITIAL_CHIP_STACK_B_POSITION = new Vector3(-0.363f, 0.118f, -0.0844f);
    private static readonly Vector3 INITIAL_CHIP_STACK_B_ROTATION = new Vector3(0, 170, 0);

    private static readonly Vector3 INITIAL_PRIZE_POSITION = new Vector3(0.19f, 0.309f, -1.357f);
    private static readonly Quaternion INITIAL_PRIZE_ROTATION = Quaternion.Euler(0, 0, 0);

    /// <summary>
    /// Each string is queued once, in array order, with a count of 1 for its game.
    /// </summary>
    private static readonly string[] INITIAL_SLOT_MACHINE_REWARDS = new string[] {"Coins", "Prizes"};
    private static readonly string[] INITIAL_CHANCE_CHIP_REWARDS = new string[] { "CoinShowerJackpot" };

    /// <summary>
    /// spawn_special stops converting coins once this many coins whose GroupId is neither "Basic"
    /// nor "Silver" are already in storage.
    /// </summary>
    private const int MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY = 4;
    /// <summary>
    /// Modulus for the persisted drop counter, which cycles 0, 1, 2; a trinket is only attempted
    /// when the counter reads 2, so on one call in three.
    /// </summary>
    private const int TRINKET_DROP_INTERVAL = 3;
    /// <summary>
    /// PlayerPrefs key, so the trinket cycle continues across sessions.
    /// </summary>
    private const string SPECIAL_DROP_COUNTER_SAVE_KEY = "special_drop_counter";

    /// <summary>
    /// Prefabs appended to m_coin_list in init in this order; get_coin_prefab_from_type returns the
    /// first match, so order decides ties.
    /// </summary>
    [SerializeField] private Coin m_dozer_dollar_chip_prefab;
    [SerializeField] private Coin m_dozer_dollar_chip_slots_prefab;
    [SerializeField] private Coin m_wall_chip_prefab;
    [SerializeField] private Coin m_gambler_chip_prefab;
    [SerializeField] private Coin m_slot_chip_prefab;
    [SerializeField] private Coin m_gift_coin_prefab;
    [SerializeField] private Coin m_giant_rewarder_coin_prefab;
    [SerializeField] private Coin m_giant_coin_prefab;
    [SerializeField] private Coin m_coin_shower_prefab;
    [SerializeField] private Coin m_xp_15_prefab;
    [SerializeField] private Coin m_xp_30_prefab;
    [SerializeField] private Coin m_xp_50_prefab;
    [SerializeField] private Coin m_xp_75_prefab;
    [SerializeField] private Coin m_xp_100_prefab;
    [SerializeField] private Coin m_xp_125_prefab;
    [SerializeField] private Coin m_xp_150_prefab;
    [SerializeField] private Coin m_xp_200_prefab;
    [SerializeField] private Coin m_silver_4_prefab;
    [SerializeField] private Coin m_silver_6_prefab;
    [SerializeField] private Coin m_silver_7_prefab;
    [SerializeField] private Coin m_silver_8_prefab;
    [SerializeField] private Coin m_silver_9_prefab;
    [SerializeField] private Coin m_silver_10_prefab;
    [SerializeField] private Coin m_silver_11_prefab;
    [SerializeField] private Coin m_silver_12_prefab;
    [SerializeField] private Coin m_silver_13_prefab;
    [SerializeField] private Coin m_silver_14_prefab;

    private FloorFriction m_floor_friction;
    private CoinFriction m_coin_friction;
    /// <summary>
    /// Replaced with a new list by update_available_chip_stack rather than changed in place.
    /// </summary>
    private List<Coin> m_available_chip_stacks = new List<Coin>();
    private BonusTestTimer m_bonus_test_timer;
    private CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();
    /// <summary>
    /// Registered under the same name in init and kept current by on_coin_available_event.
    /// </summary>
    private SmartValue<int> m_available_coin_drops = new SmartValue<int>("AvailableCoinDrops");

    /// <summary>
    /// Explicit interface implementations, reachable only through an ICDNamedValueRegistry
    /// reference; each call passes straight to m_named_values.
    /// </summary>
    void ICDNamedValueRegistry.register_value(string name, CDNamedValue value_in)
    {
        m_named_values.register_value(name, value_in);
    }
    
    CDNamedValue ICDNamedValueRegistry.get_named_value(string name)
    {
        return m_named_values.get_named_value(name);
    }
    
    T ICDNamedValueRegistry.get_named_value<T>(string name)
    {
        return m_named_values.get_named_value<T>(name);
    }
    
    void ICDNamedValueRegistry.output_debug_info()
    {
        m_named_values.output_debug_info();
    }

    public override float BoxColliderDropChance
    {
        get { return base.BoxColliderDropChance; }
    }

    /// <summary>
    /// base.init runs first. m_coin_list must then be filled before update_available_chip_stack(0),
    /// because that method filters the list.
    /// </summary>
    public override void init(SmartValue<float> barrier_duration, SmartValue<float> plow_speed_up_duration)
    {
        base.init(barrier_duration, plow_speed_up_duration);

        Machine.s_mini_game_manager.set_mini_games(this, m_mini_games);

        m_coin_list = new List<Coin>();
        m_coin_list.Add(m_default_coin_prefab);
        m_coin_list.Add(m_dozer_dollar_chip_prefab);
        m_coin_list.Add(m_dozer_dollar_chip_slots_prefab);
        m_coin_list.Add(m_wall_chip_prefab);
        m_coin_list.Add(m_gambler_chip_prefab);
        m_coin_list.Add(m_slot_chip_prefab);
        m_coin_list.Add(m_gift_coin_prefab);
        m_coin_list.Add(m_giant_rewarder_coin_prefab);
        m_coin_list.Add(m_giant_coin_prefab);
        m_coin_list.Add(m_coin_shower_prefab);
        m_coin_list.Add(m_xp_15_prefab);
        m_coin_list.Add(m_xp_30_prefab);
        m_coin_list.Add(m_xp_50_prefab);
        m_coin_list.Add(m_xp_75_prefab);
        m_coin_list.Add(m_xp_100_prefab);
        m_coin_list.Add(m_xp_125_prefab);
        m_coin_list.Add(m_xp_150_prefab);
        m_coin_list.Add(m_xp_200_prefab);
        m_coin_list.Add(m_silver_4_prefab);
        m_coin_list.Add(m_silver_6_prefab);
        m_coin_list.Add(m_silver_7_prefab);
        m_coin_list.Add(m_silver_8_prefab);
        m_coin_list.Add(m_silver_9_prefab);
        m_coin_list.Add(m_silver_10_prefab);
        m_coin_list.Add(m_silver_11_prefab);
        m_coin_list.Add(m_silver_12_prefab);
        m_coin_list.Add(m_silver_13_prefab);
        m_coin_list.Add(m_silver_14_prefab);

        // Rebuilds the chip-stack choices whenever the chip stack size level changes; the
        // immediate call fills them now, and its argument is not read.
        Machine.s_bonus_system.ChipStackSize.on_level_changed_event += update_available_chip_stack;
        update_available_chip_stack(0);

        m_walls = GetComponentsInChildren<CoinWall>();

        // Each wall's save key is Identifier + "." + the wall prefix + its index, for example
        // index 2 gives a key ending in "2". save_machine_info builds the same keys, so the child
        // order from GetComponentsInChildren must stay stable between load and save.
        for (int i = 0; i < m_walls.Length; ++i)
        {
            if (m_walls[i] != null)
            {
                m_walls[i].init(barrier_duration);
                m_walls[i].load_state(Identifier + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallPrefix) + i.ToString("0"));
            }
        }

        CoinDropButton[] m_buttons = GetComponentsInChildren<CoinDropButton>();

        foreach (CoinDropButton coin_button in m_buttons)
        {
            coin_button.init();
            coin_button.on_button_down_event += on_drop_coin_button_listener;
        }

        // A missing friction component is only logged; on_num_coins_set_listener skips any that
        // are null.
        m_floor_friction = GetComponentInChildren<FloorFriction>();

        if (m_floor_friction == null)
        {
            Debug.LogError("m_floor_friction is null!", this);
        }

        m_coin_friction = GetComponentInChildren<CoinFriction>();

        if (m_coin_friction == null)
        {
            Debug.LogError("m_coin_friction is null!", this);
        }

        // Publishes the drop count by name, then follows the static drop event; shutdown removes
        // this handler.
        m_named_values.register_value("AvailableCoinDrops", m_available_coin_drops);
        CoinDropSystem.coin_available_event += on_coin_available_event;

        // The bonus test timer is optional and is initialised only when a child has one.
        m_bonus_test_timer = GetComponentInChildren<BonusTestTimer>();
        if (m_bonus_test_timer != null)
        {
            m_bonus_test_timer.init();
        }
    }

    /// <summary>
    /// For each key it reads two AB floats named "{prefix}.{key}.{suffix}", for example
    /// prefix.Dollar.initial-suffix and prefix.Dollar.max-suffix. It adds each key with false as
    /// the last argument, then explicitly enables five of them. Wall, Silver and XP are toggled
    /// later by get_random_special_coin_prefab_rubberbanded, and XP starts with a bonus multiplier
    /// of 0.
    /// </summary>
    protected override void init_default_coin_weights()
    {
        string[] chip_weight_list = new string[]
        {
            "Dollar",
            "Gambler",
            "GiantRewarder",
            "Gift",
            "Silver",
            "Slots",
            "Wall",
            "XP",
        };
        
        foreach (string coin_weight_key in chip_weight_list)
        {
            float initial_weight = ABVariables.get_float(string.Format("{0}.{1}.{2}", ChipWeightsABVarPrefix, coin_weight_key, ChipWeightsInitialSubVarSuffix));
            float max_weight = ABVariables.get_float(string.Format("{0}.{1}.{2}", ChipWeightsABVarPrefix, coin_weight_key, ChipWeightsMaxSubVarSuffix));
            
            RandomCoinSelector.add_item(coin_weight_key, initial_weight, max_weight, false);
        }
        
        RandomCoinSelector.enable_item("Dollar", true);
        RandomCoinSelector.enable_item("GiantRewarder", true);
        RandomCoinSelector.enable_item("Gambler", true);
        RandomCoinSelector.enable_item("Slots", true);
        RandomCoinSelector.enable_item("Gift", true);
        RandomCoinSelector.set_bonus_multiplier("XP", 0);
    }

    /// <summary>
    /// Acts only on arrival at the Main screen. In priority order it shows the chip dozer tutorial,
    /// or the welcome screen once per session, or follow-up dialogs after leaving Welcome, or
    /// machine unlock dialogs when no dialog is open.
    /// </summary>
    protected override void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
    {
        base.on_after_screen_change_listener(old_screen, new_screen, screen_was_forced_to_changed);
        
        if (new_screen != ScreenType.Main)
        {
            return;
        }
        
        if (!s_tutorial_manager.IsChipDozerTutorialDone)
        {
            s_tutorial_manager.play_chip_dozer_tutorial();
            // Setting the flag during the tutorial means the welcome screen is not shown for the
            // rest of this session.
            s_welcome_screen_shown_during_session = true;
        }
        else if (!s_welcome_screen_shown_during_session)
        {
            // Offline item regeneration is handled before the welcome screen opens.
            s_regen_manager.handle_offline_item_regen();

            Menus.set_screen(ScreenType.Welcome);
            s_welcome_screen_shown_during_session = true;
        }
        else if (old_screen == ScreenType.Welcome)
        {
            // The empty branches make this a chain: the prizeline dialog, the offer placement and
            // the sales logic are tried in that order, and trying stops at the first one that
            // returns true.
            if (MonoBehaviourSingleton<CollectionsManagerUI>.Instance.try_show_new_prizeline_dialog())
            {
            }
            else if (MonoBehaviourSingleton<OfferPackManager>.Instance.show_placement_post_welcome_screen())
            {
            }
            else if (MonoBehaviourSingleton<ProductSaleManager>.Instance.try_to_execute_sales_logic())
            {
            }
        }
        else if (s_dialog_manager.NumDialogs == 0)
        {
            MonoBehaviourSingleton<MachineUnlockEvents>.Instance.try_to_show_dialogs();
        }
    }

    /// <summary>
    /// Builds the fixed starting board: a Gambler, a Gift and a Slots coin, two Silver "4" chip
    /// stacks and a FancyBear prize. Each is added to ItemStorage before it is positioned, and any
    /// coin that create_item returns as null is skipped. The player is then topped up with coins
    /// and the first mini-game rewards are forced.
    /// </summary>
    protected override void legacy_setup_board()
    {
        ItemCollectable item = null;
        Transform item_transform;

        item = create_item("Gambler");

        if (item != null)
        {
            MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(item);
            item_transform = item.transform;
            item_transform.position = INITIAL_GAMBLER_COIN_POSITION;
            item_transform.Rotate(INITIAL_GAMBLER_COIN_ROTATION.x, INITIAL_GAMBLER_COIN_ROTATION.y, INITIAL_GAMBLER_COIN_ROTATION.z, Space.World);
        }

        item = create_item("Gift");

        if (item != null)
        {
            MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(item);
            item_transform = item.transform;
            item_transform.position = INITIAL_GIFT_COIN_POSITION;
            item_transform.Rotate(INITIAL_GIFT_COIN_ROTATION.x, INITIAL_GIFT_COIN_ROTATION.y, INITIAL_GIFT_COIN_ROTATION.z, Space.World);
        }

        item = create_item("Slots");

        if (item != null)
        {
            MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(item);
            item_transform = item.transform;
            item_transform.position = INITIAL_SPIN_COIN_POSITION;
            item_transform.Rotate(INITIAL_SPIN_COIN_ROTATION.x, INITIAL_SPIN_COIN_ROTATION.y, INITIAL_SPIN_COIN_ROTATION.z, Space.World);
        }

        item = create_item("Silver", "4");

        if (item != null)
        {
            MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(item);
            item_transform = item.transform;
            item_transform.position = INITIAL_CHIP_STACK_A_POSITION;
            item_transform.Rotate(INITIAL_CHIP_STACK_A_ROTATION.x, INITIAL_CHIP_STACK_A_ROTATION.y, INITIAL_CHIP_STACK_A_ROTATION.z, Space.World);
        }

        item = create_item("Silver", "4");

        if (item != null)
        {
            MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(item);
            item_transform = item.transform;
            item_transform.position = INITIAL_CHIP_STACK_B_POSITION;
            item_transform.Rotate(INITIAL_CHIP_STACK_B_ROTATION.x, INITIAL_CHIP_STACK_B_ROTATION.y, INITIAL_CHIP_STACK_B_ROTATION.z, Space.World);
        }

        ItemCollectable prize = s_collections_manager.create_item("FancyBear", "Pink");
        MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(prize);
        item_transform = prize.transform;
        item_transform.position = INITIAL_PRIZE_POSITION;
        item_transform.rotation = INITIAL_PRIZE_ROTATION;

        // Grants the regen shortfall, CoinsToMaxRegen, only when it is positive.
        if (s_regen_manager.CoinsToMaxRegen > 0)
        {
            MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(s_regen_manager.CoinsToMaxRegen, PlayerResourceChangeSource.CasinoMachineSetup);
        }

        // Forces the first slot machine results to "Coins" and then "Prizes", and the first chance
        // chip result to a coin shower jackpot.
        foreach (string reward in INITIAL_SLOT_MACHINE_REWARDS) 
        {
            s_mini_game_manager.enqueue_forced_reward(SLOT_GAME_NAME, 1, reward);
        }

        foreach (string reward in INITIAL_CHANCE_CHIP_REWARDS) 
        {
            s_mini_game_manager.enqueue_forced_reward(CHANCE_CHIP_GAME_NAME, 1, reward);
        }
    }

    /// <summary>
    /// With the rubberbanding flag on, the weighted selector decides. Otherwise every eligible
    /// prefab gets one entry in a list handed to get_random_coin_from_list. Groups that contribute
    /// several prefabs, such as the XP coins and chip stacks, therefore get several entries. For
    /// example, 3 XP coins, 2 chip stacks, the wall chip, 4 fixed coins and the dollar chip give 11
    /// entries.
    /// </summary>
    public override GameObject get_random_special_coin_prefab()
    {
        if (ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED.Value)
        {
            return get_random_special_coin_prefab_rubberbanded();
        }
        
        List<Coin> prefab_choices = new List<Coin>(get_available_xp_coin_types());

        prefab_choices.AddRange(m_available_chip_stacks);

        if (FeaturePrerequisite.are_feature_prerequisites_met(m_wall_chip_prefab.gameObject))
        {
            prefab_choices.Add(m_wall_chip_prefab);
        }

        prefab_choices.Add(m_gambler_chip_prefab);
        prefab_choices.Add(m_slot_chip_prefab);
        prefab_choices.Add(m_gift_coin_prefab);
        prefab_choices.Add(m_giant_rewarder_coin_prefab);

        // The premium dollar chip is eligible only while CanSpawnPremiumCurrencyCoin is true.
        if (CanSpawnPremiumCurrencyCoin)
        {
            prefab_choices.Add(m_dozer_dollar_chip_prefab);
        }

        Coin chosen_coin = get_random_coin_from_list(prefab_choices);

        if (chosen_coin == null)
        {
            return null;
        }

        return chosen_coin.gameObject;
    }

    /// <summary>
    /// Re-enables Wall, XP and Silver on every call from current prerequisites. The XP multiplier
    /// equals the number of unlocked XP prefabs, so 3 unlocked gives 3, and none leaves XP disabled
    /// with multiplier 0. After a key is chosen, XP and Silver pick a concrete prefab from their
    /// lists.
    /// </summary>
    private GameObject get_random_special_coin_prefab_rubberbanded()
    {
        List<Coin> available_coins_xp_coins = get_available_xp_coin_types();

        RandomCoinSelector.enable_item("Wall", FeaturePrerequisite.are_feature_prerequisites_met(m_wall_chip_prefab.gameObject));
        RandomCoinSelector.enable_item("XP", available_coins_xp_coins.Count > 0);
        RandomCoinSelector.set_bonus_multiplier("XP", available_coins_xp_coins.Count);

        RandomCoinSelector.enable_item("Silver", m_available_chip_stacks.Count > 0);

        string chosen_coin_key = RandomCoinSelector.choose_item();

        if (chosen_coin_key == "XP")
        {
            Coin chosen_coin = get_random_coin_from_list(available_coins_xp_coins);
            return (chosen_coin != null) ? chosen_coin.gameObject : null;
        }
        else if (chosen_coin_key == "Silver")
        {
            Coin chosen_coin = get_random_coin_from_list(m_available_chip_stacks);
            return (chosen_coin != null) ? chosen_coin.gameObject : null;
        }
        else
        {
            // Any other key resolves to the first m_coin_list entry whose GroupId equals the key,
            // or to null.
            return get_coin_prefab_from_type(chosen_coin_key);
        }
    }

    /// <summary>
    /// Builds a new list on each call, holding the m_coin_list prefabs that are XP-category and
    /// have their feature prerequisites met.
    /// </summary>
    private List<Coin> get_available_xp_coin_types()
    {
        List<Coin> coins = new List<Coin>();

        foreach (Coin coin in m_coin_list)
        {
            if (coin.IsCategoryXpCoin && FeaturePrerequisite.are_feature_prerequisites_met(coin.gameObject))
            {
                coins.Add(coin);    
            }
        }

        return coins;
    }

    /// <summary>
    /// Passes the board's coin total to both friction components, whichever of them exist.
    /// </summary>
    protected override void on_num_coins_set_listener(int total_coins)
    {
        if (m_floor_friction != null)
        {
            m_floor_friction.set_total_coins(total_coins);
        }

        if (m_coin_friction != null)
        {
            m_coin_friction.set_total_coins(total_coins);
        }
    }

    /// <summary>
    /// "Silver" with no item id picks a random unlocked chip stack. Otherwise it returns the first
    /// prefab whose GroupId matches and, when item_id is given, whose ItemId also matches. For
    /// example, ("Silver", "4") returns the stack with ItemId "4" even if it is locked.
    /// </summary>
    public override GameObject get_coin_prefab_from_type(string group_id, string item_id = null)
    {
        if (group_id == "Silver" && string.IsNullOrEmpty(item_id))
        {
            return determine_silver_prefab();
        }

        int count = m_coin_list.Count;
        Coin c = null;

        for (int i = 0; i < count; ++i)
        {
            c = m_coin_list[i];
            
            if (c.GroupId == group_id)
            {
                if (string.IsNullOrEmpty(item_id) || c.ItemId == item_id)
                {
                    return c.gameObject;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// new_level is ignored; availability is decided only by each Silver prefab's feature
    /// prerequisites.
    /// </summary>
    private void update_available_chip_stack(int new_level)
    {
        List<Coin> chip_stacks = new List<Coin>();

        foreach (Coin c in m_coin_list)
        {
            if (c.GroupId == "Silver" && FeaturePrerequisite.are_feature_prerequisites_met(c.gameObject))
            {
                chip_stacks.Add(c);
            }
        }

        m_available_chip_stacks = chip_stacks;
    }

    /// <summary>
    /// The int Random.Range excludes its maximum, so any index in the list can be chosen. The list
    /// must be non-empty, since with zero stacks index 0 is out of range.
    /// </summary>
    private GameObject determine_silver_prefab()
    {
        int silver_index = UnityEngine.Random.Range(0, m_available_chip_stacks.Count);
        return m_available_chip_stacks[silver_index].gameObject;
    }

    protected override void on_spawn_special_listener()
    {
        spawn_special();
    }

    /// <summary>
    /// The counter defaults to 2, so the very first call tries a trinket. From then on the stored
    /// value runs 0, 1, 2, 0, and a trinket is tried only when the value read is 2.
    /// </summary>
    public override void spawn_special()
    {
        int total = 0;

        // Walks every "Coin" item in storage to count the special coins on the board.
        for (ItemCollectable i = MonoBehaviourSingleton<ItemStorage>.Instance.get_item_by_index(0, "Coin", null, null); i != null; i = MonoBehaviourSingleton<ItemStorage>.Instance.get_next_item(i, "Coin", null, null))
        {
            if (i.GroupId != "Basic" && i.GroupId != "Silver") // Basic is the catch all group id and Silver chips are non-xp
            {
                ++total;
            }
        }

        bool should_drop_special = total < MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY;
        int drop_counter = PlayerPrefs.GetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, 2);

        GameObject trinket = null;

        // The prize spawner may return null when its limits allow no prize, and then this call can
        // still drop a special coin.
        if (drop_counter == 2)
        {
            trinket = s_collections_manager.spawn_random_prize_within_limits(Identifier, CollectionsManager.PrizeSpawnType.Normal);
        }

        // A special coin is produced only when no trinket spawned and the board is under
        // MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY.
        if (trinket == null && should_drop_special)
        {
            // The FTUE index is read before get_next_coin and passed with the conversion.
            int current_ftue_coin_index = MonoBehaviourSingleton<FTUESpawnManager>.Instance.CurrentCoinIndex;
            FTUECoinSpawn ftue_coin = MonoBehaviourSingleton<FTUESpawnManager>.Instance.get_next_coin();

            // A scripted FTUE coin takes precedence and converts the coin nearest its spawn point;
            // otherwise a random coin becomes a randomly chosen special.
            if (ftue_coin != null && ftue_coin.Coin != null)
            {
                CoinConverter.convert_closest_coin_to_specific_special(ftue_coin.SpawnPoint, ftue_coin.Coin, true, Coin.CoinSpawnType.FTUE, current_ftue_coin_index);
            }
            else
            {
                CoinConverter.convert_random_coin_to_specific_special(get_random_special_coin_prefab(), true, Coin.CoinSpawnType.Normal);
            }
        }

        // The counter advances whatever dropped, so a blocked trinket still uses up its turn.
        ++drop_counter;
        drop_counter %= TRINKET_DROP_INTERVAL;
        PlayerPrefs.SetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, drop_counter);
    }

    /// <summary>
    /// Saves each wall under the same key that init loaded it from.
    /// </summary>
    public override void save_machine_info()
    {
        base.save_machine_info();

        for (int i = 0; i < m_walls.Length; ++i)
        {
            if (m_walls[i] != null)
            {
                m_walls[i].save_state(Identifier + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallPrefix) + i.ToString("0"));
            }
        }
    }

    /// <summary>
    /// Shuts down the walls, drops the static event handler added in init, and clears the bonus
    /// items.
    /// </summary>
    public override void shutdown()
    {
        base.shutdown();

        foreach (CoinWall wall in m_walls)
        {
            if (wall != null)
            {
                wall.shutdown();
            }
        }

        CoinDropSystem.coin_available_event -= on_coin_available_event;
        MonoBehaviourSingleton<BonusItemsManager>.Instance.clear_items();
    }

    /// <summary>
    /// When the bonus chance roll succeeds, the landed basic coin becomes a random unlocked chip
    /// stack, through the Silver branch of get_coin_prefab_from_type.
    /// </summary>
    public override void handle_basic_coin_landing_conversion(Coin landed_coin)
    {
        if (s_bonus_system.ChanceToChangeBasicToChipStackOnLanding.get_random_chance())
        {
            CoinConverter.convert_coin_to_special(landed_coin.gameObject, get_coin_prefab_from_type("Silver"), true, Coin.CoinSpawnType.SilverBonus, -1);
        }
    }

    /// <summary>
    /// Setting Value updates the registered AvailableCoinDrops named value.
    /// </summary>
    public void on_coin_available_event(int num_coins_available)
    {
        m_available_coin_drops.Value = num_coins_available;
    }
}

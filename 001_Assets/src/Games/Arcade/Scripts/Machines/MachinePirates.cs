/*
 * Sets up and runs one coin-pusher machine. init builds the coin prefab list, wires up walls, drop
 * buttons, pits and friction parts, and enables the special coin groups in RandomCoinSelector.
 * When a special is due, spawn_special tries a collection prize on every third call, then scripted
 * FTUE coins, then random special coins, and makes each one through CoinConverter.
 * get_coin_prefab_from_type is the shared lookup that maps type names, including alias names, to
 * prefabs in m_coin_list, so init must run before any spawn or conversion. Arriving at the Main
 * screen drives the tutorial, the welcome screen and the post-welcome dialogs, and wall state is
 * saved and loaded under keys built from each wall's index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MachinePirates : Machine
{
    /// <summary>
    /// spawn_special counts coins whose group is neither Basic nor Silver; at 4 or more it converts
    /// a coin to Silver instead of another special.
    /// </summary>
    private const int MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY = 4;
    /// <summary>
    /// spawn_special tries a collection prize when the saved counter equals 2 (this value minus
    /// one). The counter cycles 2, 0, 1, 2, so the first call tries a prize and then every third
    /// call does.
    /// </summary>
    private const int TRINKET_DROP_INTERVAL = 3;
  /// <summary>
  /// This is the board coin count that must be exceeded, with no Red coin on the field, before
  /// spawn_special forces a Red coin. It is 70 on the iPhonePad platform and 60 everywhere else.
  /// </summary>
  private const int COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN_IPAD = 70;
    private const int COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN = 60;
  /// <summary>
  /// The key is not prefixed with Identifier, so every instance of this class reads and writes one
  /// shared counter.
  /// </summary>
  private const string SPECIAL_DROP_COUNTER_SAVE_KEY = "special_drop_counter";

  /// <summary>
  /// apply_per_platform_configuration enables each group in this list in RandomCoinSelector. The
  /// list is also the base pool for the non-rubberbanded special pick.
  /// </summary>
  [SerializeField]
  private List<Coin> m_special_coin_types = null;
  [SerializeField]
  private Coin m_dozer_dollar_coin_prefab = null;
  [SerializeField]
  private Coin m_wall_coin_prefab = null;
  [SerializeField]
  private Coin m_silver_coin_prefab = null;
  [SerializeField]
  private Coin m_silver_burst_prefab = null;
  [SerializeField]
  private Coin m_red_coin_prefab = null;
  [SerializeField]
  private Coin m_blue_coin_prefab = null;
  [SerializeField]
  private Coin m_gift_coin_prefab = null;
  [SerializeField]
  private Coin m_giant_coin_prefab = null;
  [SerializeField]
  private Coin m_slot_chip_prefab = null;
  [SerializeField]
  private Coin m_xp_15_prefab = null;
  [SerializeField]
  private Coin m_xp_30_prefab = null;
  [SerializeField]
  private Coin m_xp_50_prefab = null;
  [SerializeField]
  private Coin m_xp_75_prefab = null;
  [SerializeField]
  private Coin m_xp_100_prefab = null;
  [SerializeField]
  private Coin m_xp_125_prefab = null;
  [SerializeField]
  private Coin m_xp_150_prefab = null;
  [SerializeField]
  private Coin m_xp_200_prefab = null;

  /// <summary>
  /// Only legacy_setup_board uses these fixed board positions; the giant position receives the Red
  /// coin.
  /// </summary>
  private static readonly Vector3 INITIAL_COIN_SILVER_POSITION = new Vector3(-0.17f, 0.1675f, -1.739f);
  private static readonly Vector3 INITIAL_COIN_GIANT_POSITION = new Vector3(-0.388f, 0.1675f, -1.065f);
  private static readonly Vector3 INITIAL_COIN_SHOWER_POSITION = new Vector3(0.43f, 0.1675f, -0.45f);
  private static readonly Vector3 INITIAL_COIN_SLOT_POSITION = new Vector3(-0.17f, 0.08479542f, 0.09f);
  private static readonly Vector3 INITIAL_PRIZE_POSITION = new Vector3(0.19f, 0.08479542f, -1.345f);

  /// <summary>
  /// This is static, so once the coin-count prompt has been activated it is not activated again for
  /// the rest of the process, even if the machine is loaded again.
  /// </summary>
  private static bool m_has_original_ftue_been_activated = false;

  /// <summary>
  /// These are found in init, which only logs an error when one is missing;
  /// on_num_coins_set_listener skips any that are null.
  /// </summary>
  private FloorFriction m_floor_friction = null;
  private CoinFriction m_coin_friction = null;
  private BonusTestTimer m_bonus_test_timer = null;


    /// <summary>
    /// Creates m_coin_list, so it must run before get_coin_prefab_from_type or any spawn path that
    /// depends on it.
    /// </summary>
    public override void init(SmartValue<float> barrier_duration, SmartValue<float> plow_speed_up_duration)
    {
        base.init(barrier_duration, plow_speed_up_duration);

        s_mini_game_manager.set_mini_games(this, m_mini_games);

        // Insertion order is the search order of get_coin_prefab_from_type, which returns the
        // first coin that matches.
        m_coin_list = new List<Coin>();
        m_coin_list.Add(m_default_coin_prefab);
        m_coin_list.Add(m_dozer_dollar_coin_prefab);
        m_coin_list.Add(m_wall_coin_prefab);
        m_coin_list.Add(m_silver_coin_prefab);
        m_coin_list.Add(m_silver_burst_prefab);
        m_coin_list.Add(m_red_coin_prefab);
        m_coin_list.Add(m_blue_coin_prefab);
        m_coin_list.Add(m_gift_coin_prefab);
        m_coin_list.Add(m_giant_coin_prefab);
        m_coin_list.Add(m_slot_chip_prefab);
        m_coin_list.Add(m_xp_15_prefab);
        m_coin_list.Add(m_xp_30_prefab);
        m_coin_list.Add(m_xp_50_prefab);
        m_coin_list.Add(m_xp_75_prefab);
        m_coin_list.Add(m_xp_100_prefab);
        m_coin_list.Add(m_xp_125_prefab);
        m_coin_list.Add(m_xp_150_prefab);
        m_coin_list.Add(m_xp_200_prefab);

        // The wall index i is part of the save key, so GetComponentsInChildren must return walls
        // in the same order here and in save_machine_info. For example, the third wall (i = 2)
        // uses Identifier + "." + prefix + "2".
        m_walls = GetComponentsInChildren<CoinWall>();
        for (int i = 0; i < m_walls.Length; i++)
        {
            if (m_walls[i] != null)
            {
              m_walls[i].init(barrier_duration);
              m_walls[i].load_state(Identifier + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallPrefix) + i.ToString("0"));
            }
        }

        CoinDropButton[] coin_drop_buttons = GetComponentsInChildren<CoinDropButton>();
        foreach (CoinDropButton coin_drop_button in coin_drop_buttons)
        {
            coin_drop_button.init();
            // Every drop button sends its presses to the inherited on_drop_coin_button_listener.
            coin_drop_button.on_button_down_event += on_drop_coin_button_listener;
        }

        PitCollider[] pit_colliders = GetComponentsInChildren<PitCollider>();
        foreach (PitCollider pit_collider in pit_colliders)
        {
            pit_collider.init(s_bonus_system, s_progression);
        }

        m_floor_friction = GetComponentInChildren<FloorFriction>();
        if (m_floor_friction == null)
        {
            // A missing friction component only logs an error, and init carries on.
            Debug.LogError("m_floor_friction is null!", this);
        }

        m_coin_friction = GetComponentInChildren<CoinFriction>();
        if (m_coin_friction == null)
        {
            Debug.LogError("m_coin_friction is null!", this);
        }

        m_bonus_test_timer = GetComponentInChildren<BonusTestTimer>();
        // The bonus test timer is optional and is set up only when one is present.
        if (m_bonus_test_timer != null)
        {
            m_bonus_test_timer.init();
        }

        // Runs after base.init. If RandomCoinSelector is null at this point, no special groups are
        // enabled.
        apply_per_platform_configuration();
    }

    /// <summary>
    /// Registers nine groups with weights read from AB variables named
    /// CoinWeights.&lt;id&gt;.Initial and CoinWeights.&lt;id&gt;.Max, for example
    /// CoinWeights.Red.Max. Gem and Slots are then enabled explicitly. XP starts with bonus
    /// multiplier 0 until the rubberbanded pick sets it to the number of available XP coin types.
    /// </summary>
    protected override void init_default_coin_weights()
    {
        string[] ids = new string[] { "Blue", "Gem", "Gift", "Red", "Silver", "SilverBurst", "Wall", "XP", "Slots" };
        foreach (string id in ids)
        {
            float initial_weight = ABVariables.get_float(string.Format("{0}.{1}.{2}", "CoinWeights", id, "Initial"));
            float max_weight = ABVariables.get_float(string.Format("{0}.{1}.{2}", "CoinWeights", id, "Max"));
            RandomCoinSelector.add_item(id, initial_weight, max_weight, false);
        }
        RandomCoinSelector.enable_item("Gem", true);
        RandomCoinSelector.enable_item("Slots", true);
        RandomCoinSelector.set_bonus_multiplier("XP", 0);
    }

    protected override void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
    {
        base.on_after_screen_change_listener(old_screen, new_screen, screen_was_forced_to_changed);

        // Only arrivals at Main are handled. The branches below are tried in order, and only the
        // first one that matches runs.
        if (new_screen != ScreenType.Main)
        {
            return;
        }

        // The new FTUE plays when it is in use, not finished and not already running. Marking the
        // welcome screen as shown keeps the welcome branch from running this session.
        if (s_tutorial_manager.IsUsingNewFTUETutorial && !s_tutorial_manager.IsFTUETutorialDone && !s_tutorial_manager.IsNewTutorialActive)
        {
            s_tutorial_manager.play_ftue_tutorial();
            s_welcome_screen_shown_during_session = true;
        }
        else if (!s_tutorial_manager.IsUsingNewFTUETutorial && StateScript.IsNewPlayer && !m_has_original_ftue_been_activated
            && !TutorialPopup.Instance.IgnorePlayerRedirects)
        {
            // The legacy FTUE for new players activates the prompt at most once per process. The
            // welcome screen is marked as shown even when no prompt exists.
            CoinCountPromptBinding coin_count_prompt = s_tutorial_prompt_manager.CoinCountPrompt;
            if (coin_count_prompt != null)
            {
                coin_count_prompt.activate();
                m_has_original_ftue_been_activated = true;
            }
            s_welcome_screen_shown_during_session = true;
        }
        else if (!s_welcome_screen_shown_during_session)
        {
            // On the first Main arrival of the session with no tutorial, offline item regen is
            // handled before the screen switches to Welcome.
            s_regen_manager.handle_offline_item_regen();

            Menus.set_screen(ScreenType.Welcome);
            s_welcome_screen_shown_during_session = true;
        }
        else if (old_screen == ScreenType.Welcome)
        {
            // Coming back from Welcome, the prize-line dialog, the offer pack and the sale are
            // tried in that order, stopping at the first one that returns true.
            if (CollectionsManagerUI.Instance.try_show_new_prizeline_dialog())
                return;
            if (OfferPackManager.Instance.show_placement_post_welcome_screen())
                return;
            if (ProductSaleManager.Instance.try_to_execute_sales_logic())
                return;
        }
        else if (s_dialog_manager.NumDialogs == 0)
        {
            // Later Main arrivals show unlock dialogs only when no dialog is open.
            MachineUnlockEvents.Instance.try_to_show_dialogs();
        }
    }

    public override void save_machine_info()
    {
        base.save_machine_info();

        // Uses the same key format and index as the load_state call in init, so each wall reads
        // back its own state.
        for (int i = 0; i < m_walls.Length; i++)
        {
            if (m_walls[i] != null)
            {
                m_walls[i].save_state(Identifier + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallPrefix) + i.ToString("0"));
            }
        }
    }

    public override void shutdown()
    {
        base.shutdown();

        for (int i = 0; i < m_walls.Length; i++)
        {
            if (m_walls[i] != null)
            {
                m_walls[i].shutdown();
            }
        }

      // Bonus items are cleared after the base and the walls have shut down.
      BonusItemsManager.Instance.clear_items();
    }

    protected override void legacy_setup_board()
    {
        // Each item is registered with ItemStorage before its position is set.
        ItemCollectable item = null;
        item = create_item("Silver");
        ItemStorage.Instance.add_item_collectable(item);
        item.transform.position = INITIAL_COIN_SILVER_POSITION;
        item = create_item("Red");
        ItemStorage.Instance.add_item_collectable(item);
        item.transform.position = INITIAL_COIN_GIANT_POSITION;
        item = create_item("Blue");
        ItemStorage.Instance.add_item_collectable(item);
        item.transform.position = INITIAL_COIN_SHOWER_POSITION;
        item = create_item("Slots");
        ItemStorage.Instance.add_item_collectable(item);
        item.transform.position = INITIAL_COIN_SLOT_POSITION;
        // This item comes from the collections manager with "Bunny" and "Red", not from
        // create_item.
        item = s_collections_manager.create_item("Bunny", "Red", false);
        ItemStorage.Instance.add_item_collectable(item);
        item.transform.position = INITIAL_PRIZE_POSITION;

        // Queues one forced SlotMachine reward for each id in SLOT_REWARD_FTUE, in list order.
        foreach (string reward_id in ABVariables.SLOT_REWARD_FTUE.Value)
        {
            s_mini_game_manager.enqueue_forced_reward("SlotMachine", 1, reward_id);
        }
    }

    private void apply_per_platform_configuration()
    {
        // With no selector present, none of the serialized special groups are enabled.
        if (RandomCoinSelector != null)
        {
            foreach (Coin coin in m_special_coin_types)
            {
                RandomCoinSelector.enable_item(coin.GroupId, true);
            }
        }
    }

    public override GameObject get_random_special_coin_prefab()
    {
        // The rubberbanded path chooses through RandomCoinSelector weights. Otherwise a pool is
        // built on each call and get_random_coin_from_list picks from it.
        if (ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED.Value)
        {
            return get_random_special_coin_prefab_rubberbanded();
        }
        else
        {
            // The pool is copied so that adding XP, burst, wall and premium coins never changes
            // the serialized list.
            List<Coin> coin_list = new List<Coin>(m_special_coin_types);
            coin_list.AddRange(get_available_xp_coin_types());

            // Silver burst joins the pool only once its bonus level is above 0.
            if (s_bonus_system.SilverBurst.Level > 0)
            {
                coin_list.Add(m_silver_burst_prefab);
            }
            if (FeaturePrerequisite.are_feature_prerequisites_met(m_wall_coin_prefab.gameObject))
            {
                coin_list.Add(m_wall_coin_prefab);
            }
            if (CanSpawnPremiumCurrencyCoin)
            {
                coin_list.Add(m_dozer_dollar_coin_prefab);
            }
            Coin coin = get_random_coin_from_list(coin_list);
            // Returns null when the picker returns no coin.
            return coin == null ? null : coin.gameObject;
        }
    }

    private GameObject get_random_special_coin_prefab_rubberbanded()
    {
        // Wall and XP enablement and the XP multiplier are reset on every call, so they follow the
        // current prerequisites. For example, with three XP coin types unlocked, XP is enabled
        // with multiplier 3; with none, XP is disabled.
        List<Coin> xp_coin_list = get_available_xp_coin_types();
        RandomCoinSelector.enable_item("Wall", FeaturePrerequisite.are_feature_prerequisites_met(m_wall_coin_prefab.gameObject));
        RandomCoinSelector.enable_item("XP", xp_coin_list.Count > 0);
        RandomCoinSelector.set_bonus_multiplier("XP", xp_coin_list.Count);
        string choice = RandomCoinSelector.choose_item();
        // XP is chosen as a group, and the actual XP coin is then picked from the available types.
        // Any other choice goes through get_coin_prefab_from_type, which returns null when no coin
        // in m_coin_list has that group.
        if (choice == "XP")
        {
            Coin xp_coin = get_random_coin_from_list(xp_coin_list);
            return xp_coin != null ? xp_coin.gameObject : null;
        }
        else
        {
            return get_coin_prefab_from_type(choice);
        }
    }

    /// <summary>
    /// Maps alias names to group and item pairs, then returns the first coin in m_coin_list that
    /// matches the group and, when one is given, the item id. For example, "XP50" becomes group XP
    /// with item 50, while "Silver" passes through unchanged and matches the first Silver coin.
    /// Returns null when nothing matches.
    /// </summary>
    public override GameObject get_coin_prefab_from_type(string group_id, string item_id = null)
    {
        switch (group_id)
        {
            case "Gold":
                group_id = "Basic";
                break;
            case "Orange":
                group_id = "Gift";
                break;
            case "Teal":
                group_id = "Wall";
                break;
            case "XP15":
                group_id = "XP";
                item_id = "15";
                break;
            case "XP30":
                group_id = "XP";
                item_id = "30";
                break;
            case "XP50":
                group_id = "XP";
                item_id = "50";
                break;
            case "XP75":
                group_id = "XP";
                item_id = "75";
                break;
            case "XP100":
                group_id = "XP";
                item_id = "100";
                break;
            case "XP125":
                group_id = "XP";
                item_id = "125";
                break;
            case "XP150":
                group_id = "XP";
                item_id = "150";
                break;
            case "XP200":
                group_id = "XP";
                item_id = "200";
                break;
        }
        // Basic ignores any item id so that any Basic coin matches, including a lookup that
        // arrived as "Gold".
        if (group_id == "Basic")
        {
            item_id = null;
        }

        int count = m_coin_list.Count;
        Coin coin = null;
        for(int i = 0; i < count; i++)
        {
            coin = m_coin_list[i];
            if (coin.GroupId == group_id)
            {
                // A null or empty item id matches the first coin found in the group.
                if (string.IsNullOrEmpty(item_id) || coin.ItemId == item_id)
                {
                    return coin.gameObject;
                }
            }
        }

        return null;
    }

    private List<Coin> get_available_xp_coin_types()
    {
        List<Coin> coin_list = new List<Coin>();
        foreach (Coin xp_coin in m_coin_list)
        {
            // Keeps only XP coins whose feature prerequisites are met. The result can be empty,
            // and an empty result disables XP in the rubberbanded pick.
            if (xp_coin.IsCategoryXpCoin && FeaturePrerequisite.are_feature_prerequisites_met(xp_coin.gameObject))
            {
                coin_list.Add(xp_coin);
            }
        }
        return coin_list;
    }

    /// <summary>
    /// Passes the board total to both friction components, skipping any that init did not find.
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

  protected override void on_silver_bonus_listener()
  {
    // A silver bonus turns a random coin into the Silver prefab.
    CoinConverter.convert_random_coin_to_specific_special(get_coin_prefab_from_type("Silver"), true, Coin.CoinSpawnType.Normal);
  }

  protected override void on_spawn_special_listener()
  {
      spawn_special();
  }

  public override void spawn_special()
  {
    // Only items whose SystemId is Coin are counted. Basic and Silver coins do not count toward
    // the special limit, and a Red coin counts toward both totals.
    int num_specials_on_board = 0;
    int num_red_coins_on_board = 0;
    List<ItemCollectable> items_on_field = ItemStorage.Instance.CollectablesOnField;
    foreach (ItemCollectable item in items_on_field)
    {
      if (item.SystemId == "Coin")
      {
        if (item.GroupId != "Basic" && item.GroupId != "Silver")
        {
          num_specials_on_board += 1;
        }
        if (item.GroupId == "Red")
        {
          num_red_coins_on_board += 1;
        }
      }
    }
    bool is_special_limit_exceeded = num_specials_on_board >= MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY;

    // A missing key defaults to 2, so the first call on a fresh install tries a prize.
    int trinket_drop_counter = PlayerPrefs.GetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, TRINKET_DROP_INTERVAL - 1);

        GameObject prefab = null;

    // This is the prize turn. If no prize fits within the limits, prefab stays null and the turn
    // falls through to the coin paths below.
    if (trinket_drop_counter == (TRINKET_DROP_INTERVAL - 1))
    {
    prefab = s_collections_manager.spawn_random_prize_within_limits(
        Identifier, CollectionsManager.PrizeSpawnType.Normal);
    }

    if (prefab == null)
    {
        // The index is read before get_next_coin is called, so the value passed on is the one from
        // before that call.
        int current_coin_index = FTUESpawnManager.Instance.CurrentCoinIndex;
        FTUECoinSpawn coin_spawn = FTUESpawnManager.Instance.get_next_coin();

        // A scripted FTUE coin is placed first and does not check the special limit.
        if(coin_spawn != null && coin_spawn.Coin != null)
        {
            CoinConverter.convert_closest_coin_to_specific_special(coin_spawn.SpawnPoint, coin_spawn.Coin, true, Coin.CoinSpawnType.FTUE, current_coin_index);
        }
        else
        {
            if (!is_special_limit_exceeded)
            {
                int coin_count_for_giant_coin = Platforms.platform == Platform.iPhonePad
                    ? COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN_IPAD
                    : COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN;

                // For example, 65 coins on the board with no Red coin forces Red on non-iPad
                // platforms (65 > 60), but not on iPhonePad (65 ≤ 70).
                if (ItemStorage.Instance.NumCoinsOnBoard > coin_count_for_giant_coin && num_red_coins_on_board <= 0)
                {
                    prefab = m_red_coin_prefab.gameObject;
                }
                else
                {
                    prefab = get_random_special_coin_prefab();
                }
                CoinConverter.convert_random_coin_to_specific_special(prefab, true, Coin.CoinSpawnType.Normal);
            }
            else
            {
                // At the limit a Silver coin is made instead, since Silver coins are left out of
                // the special count.
                prefab = get_coin_prefab_from_type("Silver");
                CoinConverter.convert_random_coin_to_specific_special(prefab, true, Coin.CoinSpawnType.Normal);
            }
        }
    }

    // Advances whether or not a prize or coin was produced; with an interval of 3, the saved value
    // cycles 2, 0, 1.
    trinket_drop_counter = (trinket_drop_counter + 1) % TRINKET_DROP_INTERVAL;
    PlayerPrefs.SetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, trinket_drop_counter);
  }

  public override void handle_basic_coin_landing_conversion(Coin landed_coin)
  {
    // On a successful roll, the coin that just landed becomes Silver with spawn type SilverBonus.
    if (s_bonus_system.ChanceToChangeBasicToSilverOnLanding.get_random_chance())
    {
      CoinConverter.convert_coin_to_special(landed_coin.gameObject, get_coin_prefab_from_type("Silver"), true, Coin.CoinSpawnType.SilverBonus);
    }
  }
}

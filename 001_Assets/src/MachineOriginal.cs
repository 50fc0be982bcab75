using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This machine manages all aspects of the original coin dozer game.
/// </summary>
public class MachineOriginal : Machine
{
	#region Exported vars
	[SerializeField] private List<Coin> m_special_coin_types;  ///< Special coin that the dozer can potentially spawn.  Excludes Xp coin types and silver burst.
	[SerializeField] private List<Coin> m_special_coin_types_ipad;  ///< Special coin that the dozer can potentially spawn on IPad.
	[SerializeField] private List<Coin> m_special_coin_types_non_ipad;  ///< Special coin that the dozer can potentially spawn on non IPad platforms.
	[SerializeField] private Coin m_dozer_dollar_coin_prefab = null;
	[SerializeField] private Coin m_wall_coin_prefab = null;
	[SerializeField] private Coin m_silver_coin_prefab = null;
	[SerializeField] private Coin m_silver_burst_prefab = null;
	[SerializeField] private Coin m_red_coin_prefab = null;
	[SerializeField] private Coin m_blue_coin_prefab = null;
	[SerializeField] private Coin m_gift_coin_prefab = null;
	[SerializeField] private Coin m_game_center_coin_prefab = null;
	[SerializeField] private Coin m_giant_coin_prefab = null;
	[SerializeField] private Coin m_speed_coin_prefab = null;
	[SerializeField] private Coin m_xp_15_prefab = null;
	[SerializeField] private Coin m_xp_30_prefab = null;
	[SerializeField] private Coin m_xp_50_prefab = null;
	[SerializeField] private Coin m_xp_75_prefab = null;
	[SerializeField] private Coin m_xp_100_prefab = null;
	[SerializeField] private Coin m_xp_125_prefab = null;
	[SerializeField] private Coin m_xp_150_prefab = null;
	[SerializeField] private Coin m_xp_200_prefab = null;
	#endregion
	
	private const int MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY = 4;		///< Max number of non-silver specials allowed to spawn while in play
	private const int TRINKET_DROP_INTERVAL = 3;
	private const int COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN_IPAD = 70;
	private const int COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN = 60;
	private const string SPECIAL_DROP_COUNTER_SAVE_KEY = "special_drop_counter";
	private static readonly Vector3 INITIAL_SILVER_COIN_POSITION = new Vector3(-0.1732925f, 0.1675164f, -1.738722f);
	private static readonly Vector3 INITIAL_RED_COIN_POSITION = new Vector3(-0.3827879f, 0.1675164f, -1.062207f);
	private static readonly Vector3 INITIAL_BLUE_COIN_POSITION = new Vector3(0.4126971f, 0.1675164f, -0.4546311f);
	private static readonly Vector3 INITIAL_PRIZE_POSITION = new Vector3(0.1865917f, 0.2784545f, -1.350929f);
	private static readonly Quaternion INITIAL_PRIZE_ROTATION = Quaternion.Euler(270.0f, 52.85173f, 0.0f);
	private const float INITIAL_SILVER_COIN_RX = 90.0f;
	private const float INITIAL_RED_COIN_RX = 90.0f;
	private const float INITIAL_BLUE_COIN_RX = 90.0f;

	private FloorFriction m_floor_friction = null;
	private CoinFriction m_coin_friction = null;
	private BonusTestTimer m_bonus_test_timer = null;
	
	#region Initialization
	/// Initializer.
	public override void init(SmartValue<float> barrier_duration, SmartValue<float> plow_speed_up_duration)
	{
		base.init(barrier_duration, plow_speed_up_duration);

		// The list is rebuilt on every init. Its order matters to get_coin_prefab_from_type, which
		// returns the first match.
		m_coin_list = new List<Coin>();

		// Set up the list of coin prefabs for random coin spawning.
		m_coin_list.Add(m_default_coin_prefab);
		m_coin_list.Add(m_dozer_dollar_coin_prefab);
		m_coin_list.Add(m_wall_coin_prefab);
		m_coin_list.Add(m_silver_coin_prefab);
		m_coin_list.Add(m_silver_burst_prefab);
		m_coin_list.Add(m_red_coin_prefab);
		m_coin_list.Add(m_blue_coin_prefab);
		m_coin_list.Add(m_gift_coin_prefab);
		m_coin_list.Add(m_game_center_coin_prefab);
		m_coin_list.Add(m_giant_coin_prefab);
		m_coin_list.Add(m_speed_coin_prefab);
		m_coin_list.Add(m_xp_15_prefab);
		m_coin_list.Add(m_xp_30_prefab);
		m_coin_list.Add(m_xp_50_prefab);
		m_coin_list.Add(m_xp_75_prefab);
		m_coin_list.Add(m_xp_100_prefab);
		m_coin_list.Add(m_xp_125_prefab);
		m_coin_list.Add(m_xp_150_prefab);
		m_coin_list.Add(m_xp_200_prefab);

		// The wall order here must stay stable between sessions, because the save keys depend on
		// it.
		m_walls = GetComponentsInChildren<CoinWall>();

		// Initialize all the walls in the machine.
		for (int i = 0; i < m_walls.Length; ++i)
		{
			if (m_walls[i] != null)
			{
				m_walls[i].init(barrier_duration);
				// The save key is built from the wall's index in the child hierarchy. Reordering
				// the walls makes them load each other's saved state. save_machine_info must build
				// the same key.
				m_walls[i].load_state(Identifier + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallPrefix) + i.ToString("0"));
			}
		}

		CoinDropButton[] buttons = GetComponentsInChildren<CoinDropButton>();
		foreach (CoinDropButton b in buttons)
		{
			b.init();
			b.on_button_down_event += on_drop_coin_button_listener;
		}
		
		PitCollider[] pit_colliders = GetComponentsInChildren<PitCollider>();
		
		foreach (PitCollider pit in pit_colliders)
		{
			pit.init(s_bonus_system, s_progression);
		}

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

		m_bonus_test_timer = GetComponentInChildren<BonusTestTimer>();
		if (m_bonus_test_timer != null)
		{
			m_bonus_test_timer.init();
		}
		
		apply_per_platform_configuration();
	}
	
	/// Default value setup for coin-dropping weights.
	protected override void init_default_coin_weights()
	{
		string[] group_ids = 
		{ 
			"Blue", 
			"Dollar", 
			"GameCenter", 
			"Gift", 
			"Red", 
			"Silver", 
			"SilverBurst",
			"Speed",
			"Wall", 
			"XP"
		};
		foreach (string group_id in group_ids)
		{
			// The keys have the form "CoinWeights.<group>.Initial" and "CoinWeights.<group>.Max",
			// for example "CoinWeights.Red.Max".
			float initial_weight = ABVariables.get_float(string.Format("{0}.{1}.{2}", "CoinWeights", group_id, "Initial"));
			float max_weight = ABVariables.get_float(string.Format("{0}.{1}.{2}", "CoinWeights", group_id, "Max"));
			RandomCoinSelector.add_item(group_id, initial_weight, max_weight, false);
		}
		
		RandomCoinSelector.enable_item("Dollar", true);
		
		// Speed coins begin disabled
		RandomCoinSelector.enable_item("Speed", MultivariativeTestManager.SpeedCoinsEnabled);
		
		// XP coins start with a bonus multiplier of 0 so that none by default show up.
		RandomCoinSelector.set_bonus_multiplier("XP", 0f);
	}
	#endregion
	
	protected override void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
	{
		base.on_after_screen_change_listener(old_screen, new_screen, screen_was_forced_to_changed);
		// Only returns to Main are handled. The branches are in priority order, and at most one
		// runs.
		if (new_screen != ScreenType.Main)
		{
			return;
		}
		
		if (s_tutorial_manager.IsUsingNewFTUETutorial && !s_tutorial_manager.IsFTUETutorialDone && !s_tutorial_manager.IsNewTutorialActive)
		{
			s_tutorial_manager.play_ftue_tutorial();
			// The welcome flag is set here even though no welcome screen is shown. This keeps the
			// welcome branch from firing later in the same session.
			s_welcome_screen_shown_during_session = true;
		}
		else if (!s_tutorial_manager.IsUsingNewFTUETutorial && StateScript.IsNewPlayer && !m_has_original_ftue_been_activated
		         && !TutorialPopup.Instance.IgnorePlayerRedirects)
		{
			CoinCountPromptBinding coin_count_prompt = s_tutorial_prompt_manager.CoinCountPrompt;
			if (coin_count_prompt != null)
			{
				coin_count_prompt.activate();
				m_has_original_ftue_been_activated = true;
			}
			// The flag is set even when the prompt is null, so the welcome screen is skipped for
			// this session either way.
			s_welcome_screen_shown_during_session = true;
		}
		else if (!s_welcome_screen_shown_during_session)
		{
			// Offline regeneration is handled before the welcome screen opens.
			s_regen_manager.handle_offline_item_regen();
			Menus.set_screen(ScreenType.Welcome);
			s_welcome_screen_shown_during_session = true;
		}
		else if (old_screen == ScreenType.Welcome)
		{
			// Only the first offer that shows is used. The later ones are skipped.
			if (CollectionsManagerUI.Instance.try_show_new_prizeline_dialog())
			{ /* Don't try any other logic. */ }
			else if (OfferPackManager.Instance.show_placement_post_welcome_screen()) 
			{ /* Already executed. */ }
			else
			{ ProductSaleManager.Instance.try_to_execute_sales_logic(); }
		}
		else if (s_dialog_manager.NumDialogs == 0)
		{
			MachineUnlockEvents.Instance.try_to_show_dialogs();
		}
	}
	
	/// <summary>
	/// This is static, so it is shared by all machine instances for the life of the process.
	/// </summary>
	private static bool m_has_original_ftue_been_activated = false;
	
	/// Store any information that needs to carry between Coin Dozer sessions.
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

	/// Cleanup for destruction or disabling.
	public override void shutdown()
	{
		base.shutdown();
		
		for (int i = 0; i < m_walls.Length; ++i)
		{
			if (m_walls[i] != null)
			{
				m_walls[i].shutdown();
			}
		}
		
		// Bonus items are cleared after the walls shut down, so none outlive the machine.
		BonusItemsManager.Instance.clear_items();
	}
	
	/// Version of this game's legacy board -- individually defined items at specific locations.
	protected override void legacy_setup_board()
	{
		// Set up Silver coin.
		ItemCollectable collectable = null;
		collectable = create_item("Silver");
		Transform collectable_transform = null;
		if (collectable != null)
		{
			MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(collectable);
			collectable_transform = collectable.transform;
			collectable_transform.position = INITIAL_SILVER_COIN_POSITION;
			// Rotate is relative, so the 90 degrees is added to the prefab's own rotation. The
			// prize below sets an absolute rotation instead.
			collectable_transform.Rotate(INITIAL_SILVER_COIN_RX, 0.0f, 0.0f);
		}
		
		// Set up Red coin.
		collectable = create_item("Red");
		if (collectable != null)
		{
			MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(collectable);
			collectable_transform = collectable.transform;
			collectable_transform.position = INITIAL_RED_COIN_POSITION;
			collectable_transform.Rotate(INITIAL_RED_COIN_RX, 0.0f, 0.0f);
		}
		
		// Set up Blue coin.
		collectable = create_item("Blue");
		if (collectable != null)
		{
			MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(collectable);
			collectable_transform = collectable.transform;
			collectable_transform.position = INITIAL_BLUE_COIN_POSITION;
			collectable_transform.Rotate(INITIAL_BLUE_COIN_RX, 0.0f, 0.0f);
		}
		
		// Set up initial prize.
		ItemCollectable prize = s_collections_manager.create_item("Bear", "Pink", false);
		MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(prize);
		collectable_transform = prize.transform;
		collectable_transform.position = INITIAL_PRIZE_POSITION;
		collectable_transform.rotation = INITIAL_PRIZE_ROTATION;
	}
	
	/// Modify the inner special coin types based on current platform.
	private void apply_per_platform_configuration()
	{
		if (Platforms.platform == Platform.IPAD)
		{
			// The platform entries are appended to the serialized list itself, so they are part of
			// m_special_coin_types for every later draw.
			m_special_coin_types.AddRange(m_special_coin_types_ipad);
		} 
		else
		{
			m_special_coin_types.AddRange(m_special_coin_types_non_ipad);
		}
		
		if (RandomCoinSelector != null)
		{
			foreach (Coin special_coin in m_special_coin_types)
			{
				RandomCoinSelector.enable_item(special_coin.GroupId, true);
			}
		}	
	}
	
	/// Get a random prefab from the currently available special coin types.
	public override GameObject get_random_special_coin_prefab()
	{
		if (ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED.Value)
		{
			return get_random_special_coin_prefab_rubberbanded();
		}
		
		// This is a copy, so the per-call extras below never change m_special_coin_types.
		List<Coin> coin_types = new List<Coin>(m_special_coin_types);
		coin_types.AddRange(get_available_xp_coin_types());
		
		// Note: we only include silver burst coins if they are valid to use (bonus is unlocked)
		if (s_bonus_system.SilverBurst.Level > 0)
		{
			coin_types.Add(m_silver_burst_prefab);
		}
		
		if (m_wall_coin_prefab.gameObject.are_feature_prerequisites_met())
		{
			coin_types.Add(m_wall_coin_prefab);
		}

		if (CanSpawnPremiumCurrencyCoin)
		{
			coin_types.Add(m_dozer_dollar_coin_prefab);
		}
		
		if (MultivariativeTestManager.SpeedCoinsEnabled)
		{
			coin_types.Add(m_speed_coin_prefab);
		}
		
		Coin prefab = get_random_coin_from_list(coin_types);
		
		if (prefab == null)
		{
			return null;
		}
		
		return prefab.gameObject;
	}
	
	/// Get prefab for the next special coin subject to rubberbanding adjustments.
	private GameObject get_random_special_coin_prefab_rubberbanded()
	{
		List<Coin> coin_types = get_available_xp_coin_types();

		RandomCoinSelector.enable_item("Wall", m_wall_coin_prefab.gameObject.are_feature_prerequisites_met());
		RandomCoinSelector.enable_item("XP", coin_types.Count > 0);
		// The XP weight scales with how many XP types are unlocked. For example, 3 unlocked XP
		// prefabs give a multiplier of 3, and none disables the group.
		RandomCoinSelector.set_bonus_multiplier("XP", coin_types.Count);

		string group_id = RandomCoinSelector.choose_item(false);

		if (group_id == "XP")
		{
			// The group is drawn first and then one XP prefab from the unlocked ones, so XP's
			// share of picks comes only from the selector weight above.
			Coin coin_prefab = get_random_coin_from_list(coin_types);
			return coin_prefab != null ? coin_prefab.gameObject : null;
		}
		
		// A null item id returns the first prefab in m_coin_list with that group.
		return get_coin_prefab_from_type(group_id, null);
	}
	
	/// Get prefab that matches the specified category + item ids.
	public override GameObject get_coin_prefab_from_type(string group_id, string item_id = null)
	{
		// PR back-compat: Use the legacy names that might come to us from any A/B bucket.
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
		
		// Coin does not have an item id.
		if (group_id == "Basic")
		{
			item_id = null;
		}

		int coin_count = m_coin_list.Count;
		Coin coin_prefab = null;

		// The first match in m_coin_list order wins, so the order in which init adds prefabs
		// decides which prefab is returned when item_id is null or empty.
		for (int i = 0; i < coin_count; ++i)
		{
			coin_prefab = m_coin_list[i];
			
			if (coin_prefab.GroupId == group_id)
			{
				if (string.IsNullOrEmpty(item_id) || coin_prefab.ItemId == item_id)
				{
					return coin_prefab.gameObject;
				}
			}
		}
		
		return null;
	}

	/// Get list of the XP coin types that are currently available.
	private List<Coin> get_available_xp_coin_types()
	{
		List<Coin> coin_types = new List<Coin>();
		
		// Add XP coin prefabs to our work list.
		foreach (Coin coin_prefab in m_coin_list)
		{
			if (coin_prefab.IsCategoryXpCoin && coin_prefab.gameObject.are_feature_prerequisites_met())
			{
				coin_types.Add(coin_prefab);
			}
		}
		
		return coin_types;
	}
	
	/// Number of coins changed; re-sample dependencies.
	protected override void on_num_coins_set_listener(int total_coins)
	{
		// A missing friction component was already logged in init and is skipped here.
		if (m_floor_friction != null)
		{
			m_floor_friction.set_total_coins(total_coins);
		}
		
		if (m_coin_friction != null)
		{
			m_coin_friction.set_total_coins(total_coins);
		}
	}
	
	/// Convert a coin into silver.
	protected override void on_silver_bonus_listener()
	{
		CoinConverter.convert_random_coin_to_specific_special(get_coin_prefab_from_type("Silver"), true);
	}

	protected override void on_spawn_special_listener()
	{
		spawn_special();
	}

	/// Spawn a prize or convert a coin dozer coin into some desired special coin.
	public override void spawn_special()
	{
		// Count the number of non-silver special coins on the board.
		int non_silver_specials = 0;
		int red_specials = 0;
		
		foreach (ItemCollectable collectable in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
		{
			if (collectable.SystemId == "Coin")
			{
				if ((collectable.GroupId != "Basic") 
				    && (collectable.GroupId != "Silver"))
				{
					++non_silver_specials;
				}
				
				if (collectable.GroupId == "Red")
				{
					++red_specials;
				}
			}
		}
		// Specials are coins whose group is neither Basic nor Silver. When 4 or more are already
		// on the field, the spawn falls back to Silver and no random special is drawn.
		bool should_create_high_value_coin = non_silver_specials < MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY;
		
		
		// Increment this counter to decide what kind of coin to spawn
		// This ensures that a prize is won for every Nth coins won
		int special_drop_counter = PlayerPrefs.GetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, TRINKET_DROP_INTERVAL - 1);
		
		GameObject special_prefab = null;


		// Special case for trinkets
		if (special_drop_counter == TRINKET_DROP_INTERVAL - 1)
		{
			special_prefab = s_collections_manager.spawn_random_prize_within_limits(Identifier, CollectionsManager.PrizeSpawnType.Normal);
		}
		
		// @NOTE - This is kind of hacked in here. It'd be better for this class to implement some sort of ISpecialPrizeSpawnDecider
		// thing that takes the spawner as a parameter.
		if (special_prefab == null)
		{
			// Special case for FTUE spawning
			int current_ftue_coin_index = FTUESpawnManager.Instance.CurrentCoinIndex;
			FTUECoinSpawn ftue_coin_spawn = FTUESpawnManager.Instance.get_next_coin();

			if (ftue_coin_spawn != null && ftue_coin_spawn.Coin != null)
			{
				CoinConverter.convert_closest_coin_to_specific_special(ftue_coin_spawn.SpawnPoint, ftue_coin_spawn.Coin, true, Coin.CoinSpawnType.FTUE, current_ftue_coin_index);
			}
			else
			{
				if (should_create_high_value_coin)
				{
					int coin_total_threshold = Platforms.platform == Platform.IPAD ? COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN_IPAD : COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN;
					// A Red coin is forced only when the board is crowded and no Red is on the
					// field. For example, 61 coins on a non-iPad device (threshold 60) with no Red
					// gives Red. With exactly 60 coins a random special is picked instead.
					if (ItemStorage.Instance.NumCoinsOnBoard > coin_total_threshold
					    && red_specials <= 0)
					{
						special_prefab = m_red_coin_prefab.gameObject;
					}
					else
					{
						special_prefab = get_random_special_coin_prefab();
					}
				}
				else
				{
					special_prefab = get_coin_prefab_from_type("Silver");
				}
				
				CoinConverter.convert_random_coin_to_specific_special(special_prefab, true);
			}
		}
		
		// The special drop counter allows us to balance the frequency of trinket coins to dollar, red, and other special coins for optimal win rate
		special_drop_counter += 1;
		special_drop_counter %= TRINKET_DROP_INTERVAL;	// Loop the counter
		PlayerPrefs.SetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, special_drop_counter);
	}

	public override void handle_basic_coin_landing_conversion(Coin landed_coin)
	{
		if (s_bonus_system.ChanceToChangeBasicToSilverOnLanding.get_random_chance())
		{
			// The -1 index marks a conversion that does not come from the FTUE sequence.
			CoinConverter.convert_coin_to_special(landed_coin.gameObject, get_coin_prefab_from_type("Silver"), true, Coin.CoinSpawnType.SilverBonus, -1);
		}
	}
}

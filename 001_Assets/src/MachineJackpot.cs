/*
 * Sets up and runs a coin-pusher machine that fills its coin prefab list, walls, drop buttons,
 * pits, friction components, slot singletons and item interfaces in init, then picks which special
 * coins to drop. init must run before any lookup, because it builds m_coin_list and m_walls, which
 * prefab resolution, saving and shutdown all read. spawn_special decides each drop with a
 * persisted counter: on one call in three it first tries a collection prize, then a scripted FTUE
 * coin, then a forced red coin, a random special or a chip stack. Random specials come either from
 * the weighted RandomCoinSelector (rubberbanding) or from a pooled list, and legacy type names are
 * resolved to prefabs by scanning m_coin_list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MachineJackpot : Machine
{
	/// <summary>
	/// Counts coins on the field whose group is neither Basic nor ChipStack; once 4 or more are
	/// present, spawn_special drops a chip stack instead of a special.
	/// </summary>
	private const int MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY = 4;
	/// <summary>
	/// The drop counter cycles 0, 1, 2, and a collection prize is attempted only when it reads 2,
	/// so one call in three tries a prize.
	/// </summary>
	private const int TRINKET_DROP_INTERVAL = 3;
	/// <summary>
	/// Once the board holds more coins than this and no red coin is on the field, a red coin is
	/// forced; the iPad value is used only when the platform is IOS_PAD.
	/// </summary>
	private const int COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN_IPAD = 70;
	private const int COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN = 60;
	/// <summary>
	/// The key does not include the machine Identifier, unlike the wall keys, so every instance of
	/// this class shares one counter.
	/// </summary>
	private const string SPECIAL_DROP_COUNTER_SAVE_KEY = "special_drop_counter";
	
	/// <summary>
	/// Static, so once the original FTUE prompt has been activated it stays set for the rest of the
	/// process across all machine instances.
	/// </summary>
	private static bool m_has_original_ftue_been_activated = false;
	/// <summary>
	/// Base pool for the non-rubberbanded special pick; apply_per_platform_configuration also
	/// enables each entry's GroupId in the selector.
	/// </summary>
	[SerializeField] private List<Coin> m_special_coin_types;
	[SerializeField] private Coin m_dozer_dollar_coin_prefab;
	[SerializeField] private Coin m_wall_coin_prefab;
	[SerializeField] private Coin m_red_coin_prefab;
	[SerializeField] private Coin m_blue_coin_prefab;
	[SerializeField] private Coin m_gift_coin_prefab;
	[SerializeField] private Coin m_giant_coin_prefab;

	[SerializeField] private Coin m_slot_chip_prefab;
	[SerializeField] private Coin m_xp_15_prefab;
	[SerializeField] private Coin m_xp_30_prefab;
	[SerializeField] private Coin m_xp_50_prefab;
	[SerializeField] private Coin m_xp_75_prefab;
	[SerializeField] private Coin m_xp_100_prefab;
	[SerializeField] private Coin m_xp_125_prefab;
	[SerializeField] private Coin m_xp_150_prefab;
	[SerializeField] private Coin m_xp_200_prefab;
	[SerializeField] private Coin m_chip_stack_2_prefab;
	[SerializeField] private Coin m_chip_stack_3_prefab;
	[SerializeField] private Coin m_chip_stack_4_prefab;
	[SerializeField] private Coin m_chip_stack_burst_prefab;
	[SerializeField] private Coin m_gem_10k_prefab;
	[SerializeField] private Coin m_gold_10k_prefab;

	private FloorFriction m_floor_friction;
	private CoinFriction m_coin_friction;
	private BonusTestTimer m_bonus_test_timer;
	
	private static Dictionary<string, int> s_coin_lookup;
	
	public override void init( SmartValue<float> barrier_duration, SmartValue<float> plow_speed_up_duration )
	{
		base.init(barrier_duration, plow_speed_up_duration);
		
		// SETUP THE COIN LIST
		m_coin_list = new List<Coin>();
		
		// get_coin_prefab_from_type returns the first entry whose GroupId matches, so this order
		// decides which prefab wins when no item id is given.
		m_coin_list.Add(m_default_coin_prefab);
		m_coin_list.Add(m_dozer_dollar_coin_prefab);
		m_coin_list.Add(m_wall_coin_prefab);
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
		m_coin_list.Add(m_chip_stack_2_prefab);
		m_coin_list.Add(m_chip_stack_3_prefab);
		m_coin_list.Add(m_chip_stack_4_prefab);
		m_coin_list.Add(m_chip_stack_burst_prefab);
		m_coin_list.Add(m_gem_10k_prefab);
		m_coin_list.Add(m_gold_10k_prefab);

		// WALL COINS
		m_walls = GetComponentsInChildren<CoinWall>();
		// Wall state key is Identifier + "." + prefix + index formatted with "0", so wall 3 ends
		// in "3"; save_machine_info builds the same key and must stay in step with this one.
		for (int i = 0; i < m_walls.Length; i++)
		{
			if (m_walls[i] != null)
			{
				m_walls[i].init(barrier_duration);
				m_walls[i].load_state(Identifier + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallPrefix) + i.ToString("0"));
			}
		}

		// REGISTER FOR THE HUD EVENTS
		HUDJackpot.on_hud_loaded += new Action(on_hud_loaded_listener);

		// COIN DROP BUTTONS
		CoinDropButton[] coin_buttons = GetComponentsInChildren<CoinDropButton>();
		// Each button's press is routed to on_drop_coin_button_listener.
		foreach (CoinDropButton in_button in coin_buttons)
		{
			in_button.init();
			in_button.on_button_down_event += on_drop_coin_button_listener;
		}

		// ROUND POCKETS
		PitCollider[] pits = GetComponentsInChildren<PitCollider>();
		foreach (PitCollider in_pit in pits)
		{
			in_pit.init(s_bonus_system, s_progression);
		}
		
		// OTHER (main machine level components that need init)
		m_floor_friction = GetComponentInChildren<FloorFriction>();
		// A missing friction component is only logged; on_num_coins_set_listener null-checks both
		// before use.
		if (m_floor_friction == null)
		{
			Debug.LogError("m_floor_friction is null!", this);
		}
		
		m_coin_friction = GetComponentInChildren<CoinFriction>();
		if (m_coin_friction == null)
		{
			Debug.LogError("m_coin_friction is null!", this);
		}
		
		// The bonus test timer is optional and is skipped silently when absent.
		m_bonus_test_timer = GetComponentInChildren<BonusTestTimer>();
		if (m_bonus_test_timer != null)
		{
			m_bonus_test_timer.init();
		}
		
		// APPLY ANY PLATFORM/BUILD-TYPE SPECIFIC CONFIGURATION
		apply_per_platform_configuration();

		// INIT ALL OF THE SLOT COMPONENTS USED BY THE MACHINE, UI, CONTROLLER, ETC.
		MonoBehaviourSingleton<JackpotSlotMachine>.Instance.init();
		MonoBehaviourSingleton<JackpotSlotMachineUI>.Instance.init();
		MonoBehaviourSingleton<JackpotLetterManager>.Instance.init();
		MonoBehaviourSingleton<JackpotTutorialManager>.Instance.init();

		// DICE ITEMS
		ItemInterface dice_interface = new ItemInterface();
		// Collected, guttered, discarded and created dice items go to DiceManager, while delisting
		// removes the collectable from ItemStorage for both item systems.
		dice_interface.on_item_collected_event += MonoBehaviourSingleton<DiceManager>.Instance.collect_item;
		dice_interface.on_item_guttered_event += MonoBehaviourSingleton<DiceManager>.Instance.gutter_item;
		dice_interface.on_item_discarded_event += MonoBehaviourSingleton<DiceManager>.Instance.discard_item;
		dice_interface.on_item_created_event += MonoBehaviourSingleton<DiceManager>.Instance.create_item;
		dice_interface.on_item_delist_event += MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable;
		// Registered under SystemType.Die so the ItemCollector routes dice events through this
		// interface.
		Singleton<ItemCollector>.Instance.add_interface(ItemInterface.SystemType.Die, dice_interface);

		// LETTER REGEN ITEMS
		ItemInterface jpl_interface = new ItemInterface();
		// Letter items follow the same wiring, with JackpotLetterManager taking the place of
		// DiceManager.
		jpl_interface.on_item_collected_event += MonoBehaviourSingleton<JackpotLetterManager>.Instance.collect_item;
		jpl_interface.on_item_guttered_event += MonoBehaviourSingleton<JackpotLetterManager>.Instance.gutter_item;
		jpl_interface.on_item_discarded_event += MonoBehaviourSingleton<JackpotLetterManager>.Instance.discard_item;
		jpl_interface.on_item_created_event += MonoBehaviourSingleton<JackpotLetterManager>.Instance.create_item;
		jpl_interface.on_item_delist_event += MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable;
		Singleton<ItemCollector>.Instance.add_interface(ItemInterface.SystemType.JackpotLetters, jpl_interface);
	}
	
	/// <summary>
	/// Runs each time the HUD raises on_hud_loaded, reloading the bonus slide-in buttons.
	/// </summary>
	private void on_hud_loaded_listener()
	{
		// INIT CONTROLLER ITEMS ON THE HUD
		MonoBehaviourSingleton<BonusItemSlideInButtonsManager>.Instance.load_bonus_buttons();
	}

	/// <summary>
	/// Registers nine selector items, each with initial and maximum weights read from AB variables,
	/// then enables Gem and Slots.
	/// </summary>
	protected override void init_default_coin_weights()
	{
		string[] weight_id_list = new string[9]{
			"Blue",
			"Gem",
			"Gift",
			"Red",
			"ChipStack",
			"SilverBurst",
			"Wall",
			"XP",
			"Slots"
		};
		
		int len = weight_id_list.Length;
		for (int i = 0; i < len; ++i)
		{
			string id = weight_id_list[i];
			// For id "Blue" this reads "CoinWeights.Blue.Initial", and the next line reads
			// "CoinWeights.Blue.Max".
			float initial_weight = ABVariables.get_float($"CoinWeights.{id}.Initial");
			float max_weight = ABVariables.get_float($"CoinWeights.{id}.Max");

			RandomCoinSelector.add_item(id, initial_weight, max_weight, false, 1.0f);
		}
		
		RandomCoinSelector.enable_item("Gem", true);
		RandomCoinSelector.enable_item("Slots", true);
		// XP starts with a zero bonus multiplier; the rubberbanded pick resets it to the number of
		// available XP coins on every call.
		RandomCoinSelector.set_bonus_multiplier("XP", 0.0f);
	}
	
	/// <summary>
	/// Runs after each screen change and shows at most one prompt path on arrival at Main, in this
	/// priority: new FTUE, original FTUE, welcome screen, post-welcome offers, machine unlock
	/// dialogs.
	/// </summary>
	protected override void on_after_screen_change_listener( ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed )
	{
		base.on_after_screen_change_listener(old_screen, new_screen, screen_was_forced_to_changed);

		// NOTE: These are all main screen prompts, so if not going to main, it could be time to cancel
		if (new_screen != ScreenType.Main)
		{
			return;
		}

		// Starts the new FTUE only when it is in use, not yet done and not already active; marking
		// the welcome screen as shown keeps it from appearing later in the session.
		bool playing_ftue = s_tutorial_manager.IsUsingNewFTUETutorial && !s_tutorial_manager.IsFTUETutorialDone;
		if (playing_ftue && !s_tutorial_manager.IsNewTutorialActive)
		{
			// The new FTUE, that's just starting
			s_tutorial_manager.play_ftue_tutorial();
			s_welcome_screen_shown_during_session = true;
			return;
		}

		// Applies to new players only when the new FTUE is off; the static flag is set only if the
		// coin count prompt exists, but the welcome screen is marked shown either way.
		bool using_original_ftue = !s_tutorial_manager.IsUsingNewFTUETutorial && StateScript.IsNewPlayer;
		if (using_original_ftue && !m_has_original_ftue_been_activated && !MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
		{
			// Whenever there is a new player - force them to the first tutorial popup
			CoinCountPromptBinding coin_count_prompt = s_tutorial_prompt_manager.CoinCountPrompt;
			if (coin_count_prompt != null)
			{
				coin_count_prompt.activate();
				m_has_original_ftue_been_activated = true;
			}
			s_welcome_screen_shown_during_session = true;
			return;
		}

		// Make sure each user gets the welcome screen the first time a Jackpot machine loads in the session.
		if (!s_welcome_screen_shown_during_session)
		{
			// We check regen at different times (when we first load the machine and when we leave the welcome screen)
			// so that all regen events are applied before we show the welcome screen.
			s_regen_manager.handle_offline_item_regen();

			// Leaving the welcome screen fires this listener again with old_screen set to Welcome,
			// which leads to the post-welcome branch below.
			Menus.set_screen(ScreenType.Welcome);
			s_welcome_screen_shown_during_session = true;
			return;
		}
		
		// After the welcome screen, a prizeline dialog takes precedence, then an offer placement,
		// and sales logic runs only if neither was shown.
		if (old_screen == ScreenType.Welcome)
		{
			// If any prizelines have leveled up, show the HC prompt BEFORE presenting the specials.

			if (MonoBehaviourSingleton<CollectionsManagerUI>.Instance.try_show_new_prizeline_dialog())
			{
				// do nothing
			}
			else if (!MonoBehaviourSingleton<OfferPackManager>.Instance.show_placement_post_welcome_screen())
			{
				// Runs only when show_placement_post_welcome_screen returned false.
				MonoBehaviourSingleton<ProductSaleManager>.Instance.try_to_execute_sales_logic();
			}
		}
		else if (s_dialog_manager.NumDialogs == 0)
		{
			// The machine unlock prompt is the last thing that should pop up
			MonoBehaviourSingleton< MachineUnlockEvents >.Instance.try_to_show_dialogs();
		}
	}
	
	public override void save_machine_info()
	{
		base.save_machine_info();

		// Uses the same key format as load_state in init, so each wall reloads its own saved
		// state.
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

		// Walls are shut down before the bonus items are cleared.
		for (int i = 0; i < m_walls.Length; i++)
		{
			if (m_walls[i] != null)
			{
				m_walls[i].shutdown();
			}
		}

		MonoBehaviourSingleton<BonusItemsManager>.Instance.clear_items();
	}
	
	private void apply_per_platform_configuration()
	{		
		// enable all declared dynamic coins
		if (RandomCoinSelector != null)
		{
			foreach (Coin in_coin in m_special_coin_types)
			{
				RandomCoinSelector.enable_item(in_coin.GroupId, true);
			}
		}
	}
	
	/// <summary>
	/// With rubberbanding off, pools the serialized specials, every available XP coin, the wall
	/// coin if its prerequisites are met and the dozer dollar coin if premium currency may spawn,
	/// then picks one; it returns null when the pick returns null.
	/// </summary>
	public override GameObject get_random_special_coin_prefab()
	{
		if (ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED.Value)
		{
			return get_random_special_coin_prefab_rubberbanded();
		}
		
		// Copied so the adds below never grow the serialized list.
		List<Coin> special_coin_types = new List<Coin>(m_special_coin_types);
		special_coin_types.AddRange(get_available_xp_coin_types());
		
		if(FeaturePrerequisite.are_feature_prerequisites_met(m_wall_coin_prefab.gameObject))
		{
			special_coin_types.Add(m_wall_coin_prefab);
		}

		if(CanSpawnPremiumCurrencyCoin)
		{
			special_coin_types.Add(m_dozer_dollar_coin_prefab);	
		}
	
		Coin random_coin = get_random_coin_from_list(special_coin_types);
		if (random_coin == null)
		{
			return null;
		}
		
		return random_coin.gameObject;
	}

	/// <summary>
	/// Updates the selector before each pick: Wall is enabled by its prerequisites and XP by having
	/// any available XP coin. With 3 XP coins available, the XP multiplier becomes 3.
	/// </summary>
	private GameObject get_random_special_coin_prefab_rubberbanded()
	{
		List<Coin> all_xp_coins = get_available_xp_coin_types();
		bool wall_is_available = FeaturePrerequisite.are_feature_prerequisites_met(m_wall_coin_prefab.gameObject);

		RandomCoinSelector.enable_item("Wall", wall_is_available);
		RandomCoinSelector.enable_item("XP", all_xp_coins.Count > 0);
		RandomCoinSelector.set_bonus_multiplier("XP", all_xp_coins.Count);
		
		string wanted_drop = RandomCoinSelector.choose_item(false);

		// The selector chooses only the XP group, so a specific XP coin is then picked from the
		// available ones.
		if (wanted_drop == "XP")
		{
			Coin random_coin = get_random_coin_from_list(all_xp_coins);
			return random_coin == null ? null : random_coin.gameObject;
		}

		// Other ids resolve through the group lookup, which yields null if no prefab has that
		// GroupId.
		return get_coin_prefab_from_type(wanted_drop);
	}
	
	/// <summary>
	/// Turns a type id into a GroupId and optional ItemId, then scans m_coin_list. For example,
	/// "XP75" searches group "XP", item "75", and "Gold" becomes group "Basic" with any item.
	/// </summary>
	public override GameObject get_coin_prefab_from_type(string type_id, string item_id = null)
	{
		// ## Translations for old legacy code
		// -- Gold = Basic
		// -- Orange = Gift
		// -- Teal = Wall
		// -- Chip Types = ChipStack and ChipSlots
		// -- XP = XP (No specific)

		string search = type_id;
		string search_item = item_id;
		// type switch
		switch(type_id)
		{
			case "Gold":
				search = "Basic";
				break;
				
			case "Orange":
				search = "Gift";
				break;
				
			case "Teal":
				search = "Wall";
				break;
				
			case "XP15":
				search = "XP";
				search_item = "15";
				break;
				
			case "XP30":
				search = "XP";
				search_item = "30";
				break;
				
			case "XP50":
				search = "XP";
				search_item = "50";
				break;
				
			case "XP75":
				search = "XP";
				search_item = "75";
				break;
				
			case "XP100":
				search = "XP";
				search_item = "100";
				break;
				
			case "XP125":
				search = "XP";
				search_item = "125";
				break;
				
			case "XP150":
				search = "XP";
				search_item = "150";
				break;
				
			case "XP200":
				search = "XP";
				search_item = "200";
				break;
				
			// Resolves through get_random_chip_stack_by_weights, which calls back into this method
			// with "ChipStack2", so Silver takes the ItemId of that prefab.
			case "Silver":
				search = "ChipStack";
				GameObject chip_prefab = get_random_chip_stack_by_weights();
				search_item = chip_prefab.GetComponent<Coin>().ItemId;
				break;
				
			case "ChipStack2":
				search = "ChipStack";
				search_item = "2";
				break;
				
			case "ChipStack3":
				search = "ChipStack";
				search_item = "3";
				break;
				
			case "ChipStack4":
				search = "ChipStack";
				search_item = "4";
				break;

			case "ChipSlots":
				search = "Slots";
				break;
		}
		
		// Basic ignores any item id passed in and matches the first Basic coin in the list.
		if (search == "Basic")
		{
			search_item = null;
		}
		
		// NOTE: This function exist so that legacy functions from previous
		//		 versions of the Jackpot and Big Bet Bonus machines whose code
		//		 hasn't been rewritten yet can still work.
		int num_coins = m_coin_list.Count;
		Coin coin = null;
		// A null or empty search_item matches any item in the group; if nothing matches, the
		// result is null.
		for (int i = 0; i < num_coins; ++i)
		{
			coin = m_coin_list[i];
			if (coin.GroupId == search)
			{
				if (string.IsNullOrEmpty(search_item) || coin.ItemId == search_item)
				{
					return coin.gameObject;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Builds a new list on each call from m_coin_list, keeping XP-category coins whose feature
	/// prerequisites are met; the list is empty if none qualify.
	/// </summary>
	private List<Coin> get_available_xp_coin_types()
	{
		List<Coin> all_xp_coins = new List<Coin>();
		foreach(Coin item in m_coin_list)
		{
			if (item.IsCategoryXpCoin && FeaturePrerequisite.are_feature_prerequisites_met(item.gameObject))
			{
				all_xp_coins.Add(item);
			}
		}
		
		return all_xp_coins;
	}
	
	/// <summary>
	/// Passes the board's coin total to both friction components, skipping any that init did not
	/// find.
	/// </summary>
	protected override void on_num_coins_set_listener( int total_coins )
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
	/// The silver bonus turns a random coin on the field into the chip stack prefab.
	/// </summary>
	protected override void on_silver_bonus_listener()
	{
		CoinConverter.convert_random_coin_to_specific_special(get_random_chip_stack_by_weights(), true, Coin.CoinSpawnType.Normal);
	}	
	
	protected override void on_spawn_special_listener()
	{
		spawn_special();
	}

	public override void spawn_special()
	{
		// get the number of specials
		int num_specials = 0;
		int num_red_coins = 0;
		// Only collectables with SystemId "Coin" are counted; red coins add to both counts.
		foreach (ItemCollectable in_coin in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
		{
			if (in_coin.SystemId == "Coin")
			{
				if (in_coin.GroupId != "Basic" && in_coin.GroupId != "ChipStack")
				{
					++num_specials;
				}

				if (in_coin.GroupId == "Red")
				{
					++num_red_coins;
				}
			}
		}

		// if we are under limit and we can now make a special, make it
		bool special_coin_limit_not_reached = (num_specials < MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY);
		
		// Read the counter
		int special_drop_counter = PlayerPrefs.GetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, TRINKET_DROP_INTERVAL -1);
		GameObject prefab = null;

		if (special_drop_counter == TRINKET_DROP_INTERVAL-1)
		{
			prefab = s_collections_manager.spawn_random_prize_within_limits(Identifier, CollectionsManager.PrizeSpawnType.Normal);
		}

		// only causes a special if our conditions are met
		// check for FTUE Spawn Manager Status
		if (prefab == null)
		{
			// The index is read before get_next_coin advances the spawn manager and is passed with
			// the converted coin.
			int index = MonoBehaviourSingleton<FTUESpawnManager>.Instance.CurrentCoinIndex;
			FTUECoinSpawn ftue_spawn = MonoBehaviourSingleton<FTUESpawnManager>.Instance.get_next_coin();

			// A scripted FTUE coin takes priority over normal specials and ignores the special
			// coin limit.
			if (ftue_spawn != null && ftue_spawn.Coin != null)
			{
				CoinConverter.convert_closest_coin_to_specific_special(ftue_spawn.SpawnPoint, ftue_spawn.Coin, true, Coin.CoinSpawnType.FTUE, index);
			}
			else
			{
				GameObject special_prefab = null;
				if (special_coin_limit_not_reached) 
				{
					int coin_total_threshold_for_giant_coin = (Platforms.platform == Platform.IOS_PAD)
																? COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN_IPAD
																: COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN;

					// The comparison is strict: on iPad, 71 coins with no red coin on the field
					// forces a red coin, while 70 does not.
					if (MonoBehaviourSingleton<ItemStorage>.Instance.NumCoinsOnBoard > coin_total_threshold_for_giant_coin
						&& num_red_coins <= 0)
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
					// With the limit reached, a chip stack is dropped instead.
					special_prefab = get_random_chip_stack_by_weights();
				}
				
				CoinConverter.convert_random_coin_to_specific_special(special_prefab, true, Coin.CoinSpawnType.Normal);
			}
		}
	
		// Manage the counter
		special_drop_counter++;
		special_drop_counter = special_drop_counter % TRINKET_DROP_INTERVAL;
		PlayerPrefs.SetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, special_drop_counter);
	}

	public override void handle_basic_coin_landing_conversion(Coin landed_coin)
	{
		// Rolls the bonus system chance once for each landed basic coin and converts that coin in
		// place to a chip stack with spawn type SilverBonus.
		if (s_bonus_system.ChanceToChangeBasicToSilverOnLanding.get_random_chance())
		{
			CoinConverter.convert_coin_to_special(landed_coin.gameObject, get_random_chip_stack_by_weights(), true, Coin.CoinSpawnType.SilverBonus, -1); 
		}
	}
	
	/// <summary>
	/// Returns the prefab resolved for "ChipStack2", the chip stack with item id "2"; no weighting
	/// takes place here.
	/// </summary>
	private GameObject get_random_chip_stack_by_weights()
	{
		return get_coin_prefab_from_type("ChipStack2");
	}
}

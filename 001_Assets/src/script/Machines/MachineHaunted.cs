/*
 * Runs one coin-pusher machine: init lists its coin prefabs, wires up the child coin walls, drop
 * buttons, pit colliders and friction parts, and starts the mini game, music, tutorial,
 * leaderboards and achievements. init must run first, since it fills m_coin_list, the list that
 * get_coin_prefab_from_type and get_available_xp_coin_types search. spawn_special picks what each
 * special drop becomes, in this order: a trinket prize on every third drop, then a scripted FTUE
 * coin, then a red, random special or silver coin. Random specials come either from a fixed prefab
 * list or, when rubberbanding is on, from the weighted RandomCoinSelector. Coin wall state is
 * loaded in init and saved in save_machine_info under the same per-index keys.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

#region Using Statements

#endregion

public class MachineHaunted : Machine {
	/// <summary>
	/// Limit on coins in the field whose group is neither Basic nor Silver; once it is reached,
	/// spawn_special converts a coin to silver.
	/// </summary>
	private const int MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY = 4;
	/// <summary>
	/// Modulus for the saved drop counter; with 3, a trinket prize is tried on every third special
	/// drop.
	/// </summary>
	private const int TRINKET_DROP_INTERVAL = 3;
	private const int GHOST_COST = 5;
	/// <summary>
	/// Board coin counts above which spawn_special forces a red coin when none is in play; the iPad
	/// value is used on that platform.
	/// </summary>
	private const int COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN_IPAD = 70;
	private const int COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN = 60;
	/// <summary>
	/// PlayerPrefs key holding the drop counter, which ranges 0 to 2.
	/// </summary>
	private const string SPECIAL_DROP_COUNTER_SAVE_KEY = "special_drop_counter";
	
	/// <summary>
	/// Groups enabled in RandomCoinSelector by apply_per_platform_configuration; also the base list
	/// for non-rubberbanded selection.
	/// </summary>
	[SerializeField] private List<Coin> m_special_coin_types;
	[SerializeField] private Coin m_dozer_dollar_coin_prefab;
	[SerializeField] private Coin m_wall_coin_prefab;
	[SerializeField] private Coin m_silver_coin_prefab;
	[SerializeField] private Coin m_red_coin_prefab;
	[SerializeField] private Coin m_blue_coin_prefab;
	[SerializeField] private Coin m_gift_coin_prefab;
	[SerializeField] private Coin m_giant_coin_prefab;
	[SerializeField] private Coin m_moon_coin_prefab;
	[SerializeField] private Coin m_ghost_coin_prefab;
	[SerializeField] private Coin m_full_moon_silver_coin_prefab;
	[SerializeField] private Coin m_full_moon_ghost_coin_prefab;
	[SerializeField] private Coin m_xp_15_prefab;
	[SerializeField] private Coin m_xp_30_prefab;
	[SerializeField] private Coin m_xp_50_prefab;
	[SerializeField] private Coin m_xp_75_prefab;
	[SerializeField] private Coin m_xp_100_prefab;
	[SerializeField] private Coin m_xp_125_prefab;
	[SerializeField] private Coin m_xp_150_prefab;
	[SerializeField] private Coin m_xp_200_prefab;
	[SerializeField] private Sound.SerializableMusicData m_background_music;

	private FloorFriction		m_floor_friction;
	private CoinFriction		m_coin_friction;
	private BonusTestTimer m_bonus_test_timer;

	/// <summary>
	/// Static, so it stays set across machine instances for the whole process and keeps the
	/// original FTUE prompt from being shown twice.
	/// </summary>
	private static bool m_has_original_ftue_been_activated = false;

	// Use this for initialization
	public override void init(SmartValue<float> barrier_duration, SmartValue<float> plow_speed_up_duration) {
		base.init(barrier_duration, plow_speed_up_duration);
		
		// Order matters: lookups return the first match in this list, so the default coin is added
		// first and is what a "Basic" lookup returns.
		m_coin_list = new List<Coin>();
		m_coin_list.Add(m_default_coin_prefab);
		m_coin_list.Add(m_silver_coin_prefab);
		m_coin_list.Add(m_dozer_dollar_coin_prefab);
		m_coin_list.Add(m_wall_coin_prefab);
		m_coin_list.Add(m_red_coin_prefab);
		m_coin_list.Add(m_blue_coin_prefab);
		m_coin_list.Add(m_gift_coin_prefab);
		m_coin_list.Add(m_giant_coin_prefab);
		m_coin_list.Add(m_moon_coin_prefab);
		m_coin_list.Add(m_ghost_coin_prefab);
		m_coin_list.Add(m_full_moon_silver_coin_prefab);
		m_coin_list.Add(m_full_moon_ghost_coin_prefab);
		m_coin_list.Add(m_xp_15_prefab);
		m_coin_list.Add(m_xp_30_prefab);
		m_coin_list.Add(m_xp_50_prefab);
		m_coin_list.Add(m_xp_75_prefab);
		m_coin_list.Add(m_xp_100_prefab);
		m_coin_list.Add(m_xp_125_prefab);
		m_coin_list.Add(m_xp_150_prefab);
		m_coin_list.Add(m_xp_200_prefab);

		// Initialize all the bonus buttons
		m_walls = GetComponentsInChildren<CoinWall>();

		for (int i = 0; i < m_walls.Length; i++) {
			if (m_walls[i] != null) {
				m_walls[i].init(barrier_duration);

				// Don't forget to save these coin walls out as separate objects.
				m_walls[i].load_state(Identifier + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallPrefix) + i.ToString("0"));
			}	   
		}

		HUDHaunted.on_hud_loaded += on_hud_loaded_listener;

		CoinDropButton[] available_buttons = GetComponentsInChildren<CoinDropButton>();

		foreach (CoinDropButton button in available_buttons) {
			button.init();
			button.on_button_down_event += on_drop_coin_button_listener;
		}

		PitCollider[] pit_colliders = GetComponentsInChildren<PitCollider>();

		foreach (PitCollider pit in pit_colliders) {
			pit.init(s_bonus_system, s_progression);
		}

		m_floor_friction = GetComponentInChildren<FloorFriction>();

		if (m_floor_friction == null) {
			Debug.LogError("m_floor_friction is null!", this);
		}

		m_coin_friction = GetComponentInChildren<CoinFriction>();

		if (m_coin_friction == null) {
			Debug.LogError("m_coin_friction is null!", this);
		}

		m_bonus_test_timer = GetComponentInChildren<BonusTestTimer>();

		if (m_bonus_test_timer != null) {
			m_bonus_test_timer.init();
		}

		// Does nothing if RandomCoinSelector is still null at this point.
		apply_per_platform_configuration();

		MiniGameManager.Instance.set_mini_games(this, new MiniGame[] {
			MiniGameGhostHunt.Instance
		});

		FullMoonMode.Instance.init();
		Sound.Instance.play_music(m_background_music);

		HauntedTutorialManager.Instance.init();

		// Initialize the leaderboards
		Leaderboards.Instance.initialize();

		// Initialize the achievements
		Achievements.Instance.initialize();
	}

	private void on_hud_loaded_listener() {
		BonusItemSlideInButtonsManager.Instance.load_bonus_buttons();
	}

	/// <summary>
	/// For each group, reads an initial and a max weight from A/B keys such as
	/// "CoinWeights.Red.Initial" and "CoinWeights.Red.Max". XP starts with a bonus multiplier of 0;
	/// the rubberbanded path later sets it to the number of eligible XP coins.
	/// </summary>
	protected override void init_default_coin_weights() {
		string[] coin_group_ids = new string[] { "Blue", "Gem", "Gift", "Red", "Wall", "XP", "Ghost", "Moon" };

		foreach (string group_id in coin_group_ids) {
			float initial_weight = ABVariables.get_float("{0}.{1}.{2}".FormatInvariant("CoinWeights", group_id, "Initial"));
			float max_weight =  ABVariables.get_float("{0}.{1}.{2}".FormatInvariant("CoinWeights", group_id, "Max"));

			RandomCoinSelector.add_item(group_id, initial_weight, max_weight);
		}

		RandomCoinSelector.enable_item("Gem", true);
		RandomCoinSelector.enable_item("Ghost", true);
		RandomCoinSelector.enable_item("Moon", true);
		RandomCoinSelector.set_bonus_multiplier("XP", 0.0f);
	}

	/// <summary>
	/// Acts only on arrival at Main and runs the first branch that applies: new FTUE, the original
	/// FTUE prompt, the welcome screen once per session after offline regen, follow-ups after
	/// leaving Welcome, or unlock dialogs when no dialog is open.
	/// </summary>
	protected override void on_after_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed) {
		base.on_after_screen_change_listener(old_screen, new_screen, screen_was_forced_to_changed);
		
		if (new_screen != ScreenType.Main) {
			return;
		}

		if (s_tutorial_manager.IsUsingNewFTUETutorial &&
			!s_tutorial_manager.IsFTUETutorialDone &&
			!s_tutorial_manager.IsNewTutorialActive) {
			s_tutorial_manager.play_ftue_tutorial();
			// Leaving the StateScript.IsNewPlayer as it is for main game for real player
			s_welcome_screen_shown_during_session = true; // mark as done
			//Goes here when you're a new player start the new FTUE tutorial
		} else if (!s_tutorial_manager.IsUsingNewFTUETutorial && StateScript.IsNewPlayer &&
			!m_has_original_ftue_been_activated && !TutorialPopup.Instance.IgnorePlayerRedirects) {
			CoinCountPromptBinding prompt = s_tutorial_prompt_manager.CoinCountPrompt;
			
			if (prompt != null) {
				prompt.activate();
				m_has_original_ftue_been_activated = true;
			}
			
			s_welcome_screen_shown_during_session = true;	// Mark as done.
			//Goes here when you're a new player start the original FTUE tutorial.
		} else if (!s_welcome_screen_shown_during_session) {
			// Offline item collection.
			s_regen_manager.handle_offline_item_regen();

			Menus.set_screen(ScreenType.Welcome);
			s_welcome_screen_shown_during_session = true;
		} else if (old_screen == ScreenType.Welcome) {
			// Resumes a ghost hunt that has earned points; otherwise the || chain stops at the
			// first offer that returns true, so at most one of the three is shown.
			if (MiniGameGhostHunt.Instance.CurrentPointsEarned > 0) {
				MiniGameGhostHunt.Instance.resume_play_from_quit();
			} else if (CollectionsManagerUI.Instance.try_show_new_prizeline_dialog() ||
				OfferPackManager.Instance.show_placement_post_welcome_screen() ||
				ProductSaleManager.Instance.try_to_execute_sales_logic()) { }
		// Welcome screen has been seen.
		} else if (s_dialog_manager.NumDialogs == 0) {
			MachineUnlockEvents.Instance.try_to_show_dialogs();
		}
	}

	public override void save_machine_info() {
		base.save_machine_info();

		for (int i = 0; i < m_walls.Length; i++) {
			if (m_walls[i] != null) {
				m_walls[i].save_state(Identifier + "." + GameSaveKeys.get_save_key(GameSaveKeys.Ids.CoinWallPrefix) + i.ToString("0"));
			}
		}

		// Save Friend Funds
		Leaderboards.Instance.save_data();

		// Save Achievements
		Achievements.Instance.save_data();
	}

	public override void shutdown() {
		base.shutdown();

		for (int i = 0; i < m_walls.Length; i++) {
			if (m_walls[i] != null) {
				m_walls[i].shutdown();
			}
		}

		BonusItemsManager.Instance.clear_items();
		Sound.Instance.stop_music(m_background_music.Music);
	}

	public override void pause(bool pause, bool clear_prior_pauses = false) {
		base.pause(pause, clear_prior_pauses);

		// Restarts the background music whenever the pause state ends up unpaused.
		if (!IsPaused) {
			Sound.Instance.play_music(m_background_music);
		}
	}

	// Change machine settings based upon what platform we are currently running on.
	private void apply_per_platform_configuration() {
		if (RandomCoinSelector != null) {
			foreach (Coin coin in m_special_coin_types) {
				RandomCoinSelector.enable_item(coin.GroupId, true);
			}
		}
	}

	/// <summary>
	/// Builds the candidates from the special types, the eligible XP coins, the moon and wall coins
	/// if their prerequisites are met, and the premium coin if allowed. get_random_coin_from_list
	/// picks one, and null is passed on if it returns null.
	/// </summary>
	public override GameObject get_random_special_coin_prefab() {
		if (ABVariables.SPECIAL_COIN_RUBBERBANDING_ENABLED.Value) {
			return get_random_special_coin_prefab_rubberbanded();
		}
		
		List<Coin> list = new List<Coin>(m_special_coin_types);
		list.AddRange(get_available_xp_coin_types());
		
		if (FeaturePrerequisite.are_feature_prerequisites_met(m_moon_coin_prefab.gameObject)) {
			list.Add(m_moon_coin_prefab);
		}
		
		if (FeaturePrerequisite.are_feature_prerequisites_met(m_wall_coin_prefab.gameObject)) {
			list.Add(m_wall_coin_prefab);
		}
		
		if (CanSpawnPremiumCurrencyCoin) {
			list.Add(m_dozer_dollar_coin_prefab);
		}
		
		Coin spawn_prefab = get_random_coin_from_list(list);

		if (spawn_prefab == null) {
			return null;
		}

		return spawn_prefab.gameObject;
	}

	/// <summary>
	/// Sets the Wall and XP groups on or off to match current eligibility and sets the XP
	/// multiplier to the eligible count (e.g. 3 eligible XP coins give a multiplier of 3). An XP
	/// result picks among the eligible XP prefabs; any other group resolves to the first prefab in
	/// that group.
	/// </summary>
	private GameObject get_random_special_coin_prefab_rubberbanded() {
		List<Coin> eligibleXP = get_available_xp_coin_types();
				
		RandomCoinSelector.enable_item("Wall", FeaturePrerequisite.are_feature_prerequisites_met(m_wall_coin_prefab.gameObject));
		RandomCoinSelector.enable_item("XP", (eligibleXP.Count > 0));
		RandomCoinSelector.set_bonus_multiplier("XP", eligibleXP.Count);
		
		string group_id = RandomCoinSelector.choose_item();
		
		if (group_id == "XP") {
			Coin choosen = get_random_coin_from_list(eligibleXP);
			return choosen != null ? choosen.gameObject : null;
		}
		
		return get_coin_prefab_from_type(group_id);
	}

	/// <summary>
	/// Maps aliases to a group and an item: Gold→Basic, Orange→Gift, Teal→Wall, and XPnn→XP with
	/// item "nn". Other ids are used as the group unchanged. It then returns the first prefab in
	/// m_coin_list whose group matches and, if item_id is non-empty, whose ItemId matches too. For
	/// example, "XP50" gives the first XP prefab with ItemId "50"; no match returns null.
	/// </summary>
	public override GameObject get_coin_prefab_from_type(
		string type_id, string item_id = null) {
		string group_id = type_id;

		switch (type_id) {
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
		case "XP":
			group_id = "XP";
			List<Coin> eligibleXP = get_available_xp_coin_types();
			// If no XP coin is eligible, item_id keeps the caller's value; when that is null, the
			// first XP prefab in the list is returned.
			Coin xp_coin_prefab = eligibleXP.get_random_entry();

			if (xp_coin_prefab != null) {
				item_id = xp_coin_prefab.ItemId;
			}

			break;
		}

		// A Basic lookup ignores any item id, so it always returns the first Basic prefab.
		if (group_id == "Basic") {
			item_id = null;
		}

		int coin_list_count = m_coin_list.Count;
		Coin coin = null;

		for (int i = 0; i < coin_list_count; i ++) {
			coin = m_coin_list[i];

			if (coin.GroupId == group_id) {
				if (string.IsNullOrEmpty(item_id) || coin.ItemId == item_id) {
					return coin.gameObject;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns a new list, possibly empty, of XP-category prefabs whose feature prerequisites are
	/// met.
	/// </summary>
	private List<Coin> get_available_xp_coin_types() {
		List<Coin> eligible = new List<Coin>();
		
		foreach (Coin coin in m_coin_list) {
			if (coin.IsCategoryXpCoin &&
				FeaturePrerequisite.are_feature_prerequisites_met(coin.gameObject)) {
				eligible.Add(coin);
			}
		}
		
		return eligible;
	}

	/// <summary>
	/// Both parts are null-checked, since init only logs an error when they are missing.
	/// </summary>
	protected override void on_num_coins_set_listener(int total_coins) {
		if (m_floor_friction != null) {
			m_floor_friction.set_total_coins(total_coins);
		}

		if (m_coin_friction != null) {
			m_coin_friction.set_total_coins(total_coins);
		}
	}

	protected override void on_silver_bonus_listener() {
		CoinConverter.convert_random_coin_to_specific_special(get_coin_prefab_from_type("Silver"));
	}

	protected override void on_spawn_special_listener() {
		spawn_special();
	}

	public override void spawn_special() {
		int currentNonSilverSpecialCoinsInPlay = 0;
		int currentRedSpecialCoinsInPlay = 0;

		// Counts coin collectables in the field; a red coin also counts toward the non-silver
		// special total.
		foreach (ItemCollectable current_coin in ItemStorage.Instance.CollectablesOnField) {
			if (current_coin.SystemId == "Coin") {
				if (current_coin.GroupId != "Basic" &&
					current_coin.GroupId != "Silver") {
					currentNonSilverSpecialCoinsInPlay++;
				}
				if (current_coin.GroupId == "Red") {
					currentRedSpecialCoinsInPlay++;
				}
			}
		}

		bool isCurrentSpecialCoinBelowMax = currentNonSilverSpecialCoinsInPlay < MAX_NON_SILVER_SPECIAL_COINS_IN_PLAY;
		// Defaults to 2 when nothing is saved, so the first special drop on a fresh save tries a
		// trinket.
		int trinket_spawn_counter = PlayerPrefs.GetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, 2);

		GameObject prefab = null;

		// every third special drop spawns the trinket
		if (trinket_spawn_counter == 2) {
			prefab = s_collections_manager.spawn_random_prize_within_limits(Identifier, CollectionsManager.PrizeSpawnType.Normal);
		}

		// Falls through when no trinket was due or none fit the limits. The FTUE index is read
		// before get_next_coin is called.
		if (prefab == null) {
			int coin_index = MonoBehaviourSingleton<FTUESpawnManager>.Instance.CurrentCoinIndex;
			FTUECoinSpawn coin_spawn = MonoBehaviourSingleton<FTUESpawnManager>.Instance.get_next_coin();

			if (coin_spawn != null && coin_spawn.Coin != null) {
				CoinConverter.convert_closest_coin_to_specific_special(
                    coin_spawn.SpawnPoint,
                    coin_spawn.Coin,
                    true,
                    Coin.CoinSpawnType.FTUE,
                    coin_index);
			}
			else {
				GameObject prize = null;

				if (isCurrentSpecialCoinBelowMax) {
					int coin_count_threshold = (Platforms.platform == Platform.IPad) ? COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN_IPAD : COIN_TOTAL_THRESHOLD_FOR_GIANT_COIN;

					// Example on a non-iPad device: 61 coins on the board and no red in play gives
					// a red coin; at 60 coins, a random special is picked instead.
					if (ItemStorage.Instance.NumCoinsOnBoard > coin_count_threshold && currentRedSpecialCoinsInPlay <= 0) {
						prize = m_red_coin_prefab.gameObject;
					}
					else {
						prize = get_random_special_coin_prefab();
					}
				}
				else {
					prize = get_coin_prefab_from_type("Silver");
				}

				CoinConverter.convert_random_coin_to_specific_special(prize);
			}
		}

		// Advances after every call, whatever was spawned: 2→0→1→2, so a trinket is tried once in
		// every three drops.
		trinket_spawn_counter++;
		trinket_spawn_counter %= TRINKET_DROP_INTERVAL;
		PlayerPrefs.SetInt(SPECIAL_DROP_COUNTER_SAVE_KEY, trinket_spawn_counter);
	}

	// A chance to change a basic type to a silver type standing alone on the coin floor.
	public override void handle_basic_coin_landing_conversion(Coin landed_coin) {
		// If the bonus system's chance succeeds, this landed coin turns into silver where it lies,
		// with spawn type SilverBonus.
		if (s_bonus_system.ChanceToChangeBasicToSilverOnLanding.get_random_chance()) {
			CoinConverter.convert_coin_to_special(landed_coin.gameObject, get_coin_prefab_from_type("Silver"), true, Coin.CoinSpawnType.SilverBonus, -1);    
		}
	}
}

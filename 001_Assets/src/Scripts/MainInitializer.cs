/*
 * Wires the game scene together at startup and keeps its state saved. Start runs init, which hands
 * each singleton manager its dependencies in a fixed order, builds the item-routing interfaces and
 * registers the reward types. It then starts a repeating autosave timer and pause/quit save
 * listeners. Update only ticks that timer. After wiring, it raises on_initialized_event with the
 * completion timestamp, then reports the time until on_first_draw_call runs and a ping duration
 * through further static events. save_game pulls live values into the state script, notifies
 * listeners, then flushes PlayerPrefs depending on platform.
 */
using UnityEngine;
using System.Collections;

public class Main : MonoBehaviourSingleton<Main>
{
	private const int APP_TARGET_FRAMERATE = 60;
	/// <summary>
	/// Seconds between autosaves; the repeating timer created near the end of init calls
	/// save_game(false) on this period.
	/// </summary>
	private const float SAVE_GAME_INTERVAL_SEC = 31f;

	/// <summary>
	/// Raised inside save_game after the state script has gathered its data and before PlayerPrefs
	/// may be flushed, so values listeners write to prefs are included in that flush.
	/// </summary>
	public static event System.Action on_before_save_event;
	/// <summary>
	/// Receives Time.realtimeSinceStartup at the moment init finished, in seconds.
	/// </summary>
	public static event System.Action<float> on_initialized_event;
	public static event System.Action<float> on_first_draw_call_event;
	/// <summary>
	/// Receives the measured ping duration in seconds; the timed-out event below always receives
	/// the 10 second limit instead.
	/// </summary>
	public static event System.Action<float> on_ping_finished_event;
	public static event System.Action<float> on_ping_timed_out_event;

	[SerializeField]
	private string m_app_name;
	[SerializeField]
	private StateScript m_state_script;
	[SerializeField]
	private sGame m_s_game;
	[SerializeField]
	private LevelBonusManager m_level_bonus_manager;
	[SerializeField]
	private LevelBonusManagerUI m_level_bonus_manager_ui;
	[SerializeField]
	private ProgressionUI m_progression_ui;
	[SerializeField]
	private ItemHandler m_item_handler;
	[SerializeField]
	private ItemHandlerUI m_item_handler_ui;
	[SerializeField]
	private PuzzleManagerUI m_puzzle_manager_ui;
	[SerializeField]
	private CoinManagerUI m_coin_manager_ui;
	[SerializeField]
	private CoinBonusSystem m_coin_bonus_system;
	/// <summary>
	/// Falls back to the scene object named "Managers" when unassigned; init searches its children
	/// for the optional metrics handler.
	/// </summary>
	[SerializeField]
	private GameObject m_manager_parent;
	[SerializeField]
	private PhysicMaterialSettingsInitializer m_physic_material_settings_initializer;
	[SerializeField]
	private Transform m_item_bomb_explosion_target;
	[SerializeField]
	private CoinDropSystem m_coin_drop_system;
	[SerializeField]
	private DisplayValueManager m_display_value_manager;

	/// <summary>
	/// Stays null until init reaches the autosave setup, which is why Update checks it before
	/// ticking.
	/// </summary>
	private Timer m_save_game_timer;
	private GameSpeed m_game_speed;
	private TutorialPopup m_tutorial_manager;
	private TutorialPromptManager m_tutorial_prompt_manager;
	private AdSystemCoinDozer m_ad_system;
	private float m_init_complete_time;

	public string AppName
	{
		get { return m_app_name; }
	}

	public GameSpeed GameSpeed
	{
		get { return m_game_speed; }
	}

	private void Awake()
	{
		// Assigned in Awake so the singleton is available before any Start method in the scene
		// runs.
		Instance = this;

		if (Debug.isDebugBuild)
		{
			DebugManager.LogLevel = LogLevel.All;
		}
	}

	private void Start()
	{
		init();
	}

	/// <summary>
	/// Calls to this method are removed at compile time unless UNITY_EDITOR is defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		Utility.serialized_field_null_check(this);
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void unit_tests()
	{
	}

	private void Update()
	{
		if (m_save_game_timer != null)
		{
			m_save_game_timer.update();
		}
	}

	private void init()
	{
		if (m_manager_parent == null)
		{
			m_manager_parent = GameObject.Find("Managers");
		}

		// Runs each time an advertiser ID is reported; in the editor it also starts Metrics with
		// that ID if Metrics has not been initialized yet.
		DeviceUtilities.OnAdvertiserIDObtained += delegate(string id)
		{
			AppsFlyer.initialize(id);

			if (Application.isEditor && !Metrics.Instance.Initialized)
			{
				Metrics.initialize(id, StateScript.IsNewPlayer, false);
			}
		};

		// Vibration defaults to enabled when no saved value exists.
		Utility.VibrationEnabled = PlayerPrefHelper.load_bool(GameSaveKeys.get_save_key(GameSaveKeys.Ids.VibrationEnabled), true);

		MultivariativeTestManager.Instance.init();
		m_physic_material_settings_initializer.init();

		// initialize time
		TimeUtility.update_legacy_timestamps();
		GameTimeTracking.init();
		LogoffTimeTracking.Instance.init();
		BonusSystem.Instance.init();
		m_game_speed = new GameSpeed();
		m_game_speed.init();

		// initialize some often-needed managers
		m_tutorial_manager = TutorialPopup.Instance;
		m_tutorial_prompt_manager = TutorialPromptManager.Instance;
		// Kept in a local so the same collector goes to the item handler here and to
		// create_item_interfaces later.
		ItemCollector item_collector = ItemCollector.Instance;

		// initialize item handler, but do not allow it to respond to item collections yet
		m_item_handler.init(item_collector);

		// initialize gacha-related managers
		KompuGacha.Instance.init(DialogManager.Instance);
		GachaTreasureBoxUI.init(DialogManager.Instance, Sound.Instance);
		// Fetched early so it can be passed to the click handlers and dialogs below, although
		// DozerDollarManager.init itself only runs further down.
		DozerDollarManager dozer_dollar_manager = DozerDollarManager.Instance;

		// initialize progression
		Progression.Instance.init(PopupManager.Instance);
		m_progression_ui.init(PopupManager.Instance);

		// Progression.init has already run above, so CurrentLevel here reflects the loaded level;
		// automatic sign-in is requested only at or above the A/B threshold level.
		if (Platforms.IsHaunted)
		{
			GCGooglePlayGamesManager.Instance.initialize(Progression.Instance.CurrentLevel >= ABVariables.GOOGLE_PLAY_GAMES_AUTOMATIC_SIGN_IN_MIN_LEVEL.Value, false, Debug.isDebugBuild);
		}

		GameCenterScript.Instance.init(BonusSystem.Instance, GameCenterItemHandler.Instance, Progression.Instance);

		FeaturePrerequisiteXpLevel.set_handlers(Progression.Instance);
		FeaturePrerequisitePuzzleSystemUnlocked.set_handlers(Progression.Instance);
		FeaturePrerequisiteBonusLevel.set_handlers(BonusSystem.Instance);

		// initialize puzzle system (if player is high enough progression)
		PuzzleManager.Instance.init(Progression.Instance);

		// These instances were already handed to KompuGacha, Progression and others above; their
		// own init runs only at this point.
		DialogManager.Instance.init();
		PopupManager.Instance.init();

		PuzzleBoardSpawnCounter.init(BonusSystem.Instance);
		PuzzleBoardSpawnTimer.init(PuzzleManager.Instance);
		PuzzleBoardUI.init(PuzzleManager.Instance, DialogManager.Instance);
		PuzzleScrollPanelUI.init(PuzzleManager.Instance, m_puzzle_manager_ui);
		OnClickPayToUnlockPuzzle.init(DialogManager.Instance, dozer_dollar_manager);
		OnClickPayToSpawnPuzzlePiece.init(DialogManager.Instance, dozer_dollar_manager);
		OnClickOpenDialog.init(DialogManager.Instance);
		OnClickBuyDozerDollars.init(DialogManager.Instance);
		ScreenResourceLoader.set_handlers(DialogManager.Instance);

		MiniGameManager.Instance.set_handlers(Sound.Instance, BonusSystem.Instance);
		MiniGameReward.set_handlers(BonusSystem.Instance);

		GamePausedPromptBinding.init(m_game_speed);
		ItemStorage.Instance.init();
		CoinEffectPrizeBox.Instance.init();
		BonusTestSpeedCoin.init(CoinManager.Instance);

		// initialize level bonus manager
		m_level_bonus_manager.init();
		m_level_bonus_manager_ui.init(PopupManager.Instance);

		// initialize managers for various item types
		DozerDollarManager.Instance.init();
		CollectionsManager.Instance.init(m_game_speed);

		// Runs after CollectionsManager.init and before CoinManager.init, so each manager's
		// handlers are registered with the collector before coins are initialized.
		create_item_interfaces(item_collector, PuzzleManager.Instance, CoinManager.Instance, CollectionsManager.Instance);

		// initialize items and item handler
		CoinManager.Instance.init(BonusSystem.Instance);
		m_coin_manager_ui.init();
		Statistics.init();

		// The metrics handler is optional; when no child of the manager parent has one, its wiring
		// is skipped.
		CoinDozerMetricsHandler coin_dozer_metrics = m_manager_parent.GetComponentInChildren<CoinDozerMetricsHandler>();
		if (coin_dozer_metrics != null)
		{
			coin_dozer_metrics.init(PuzzleManager.Instance, Progression.Instance, CoinManager.Instance, dozer_dollar_manager, BonusSystem.Instance, RegenManager.Instance);
		}

		RegenManager.Instance.init(m_level_bonus_manager);
		RegenManagerUI.Instance.init(RegenManager.Instance, CoinManager.Instance);

		// initialize coin bonus system
		m_coin_bonus_system.init(BonusSystem.Instance, CollectionsManager.Instance, PopupManager.Instance);

		GameCenterItemHandler.Instance.init(CoinManager.Instance);

		// initialize coin dropper
		m_ad_system = AdSystemCoinDozer.Instance;

		MonoBehaviourSingleton<OfferWallManagerCoinDozer>.Instance.init();

		CollectionsManagerUI.set_handlers(CollectionsManager.Instance, DialogManager.Instance, PopupManager.Instance, dozer_dollar_manager, MiniGameManager.Instance);
		CollectionsManagerUI.Instance.init();

		CollectionsManagerDialog.set_handlers(CollectionsManager.Instance, CollectionsManagerUI.Instance, dozer_dollar_manager);
		OnClickUpgradePrizeTier.init(DialogManager.Instance, CollectionsManager.Instance, dozer_dollar_manager);

		// initialize the multimillion dollar coin counter
		CoinConverter.init(Sound.Instance);

		// initialize item ui tooltips
		m_item_handler_ui.init();

		// initialize camera-related effects
		EarthquakeSystem.Instance.init();
		ShakeSystem.Instance.init(EarthquakeSystem.Instance);

		// Given to CoinManager only after ShakeSystem.init has run.
		CoinManager.Instance.register_dependencies(ShakeSystem.Instance);
		CoinLandingTrigger.init(EarthquakeSystem.Instance);

		// initialize screen-blocking input UI
		NGUIInputBlocker.set_handlers(ShakeSystem.Instance);

		// initialize auxiliary UI
		ActivatorPopup.init(PopupManager.Instance);

		m_tutorial_manager.init(DialogManager.Instance, CoinManager.Instance, m_game_speed, m_coin_drop_system);
		m_state_script.init(Progression.Instance, Spawner.Instance, CollectionsManager.Instance);
		m_display_value_manager.init(CoinManager.Instance);
		// The ad system is attached separately after it is initialized further down.
		m_coin_drop_system.init(DialogManager.Instance, CoinManager.Instance, m_item_handler_ui, Spawner.Instance, ShakeSystem.Instance, m_tutorial_manager);
		m_s_game.init();
		WelcomeScreenContinueButton.init(DialogManager.Instance);

		ProductSaleManager.Instance.init();

		// initialize coin dropper ads
		m_ad_system.init(ShakeSystem.Instance, CoinManager.Instance, DialogManager.Instance);
		m_coin_drop_system.set_ad_system(m_ad_system);

		// initialize rate us
		RateUsSystem.Instance.init();

		DialogOutOfCoins.init(DialogManager.Instance);
		Menus.Instance.init(PuzzleManager.Instance, DialogManager.Instance, m_game_speed, m_tutorial_manager, MiniGameManager.Instance);
		m_puzzle_manager_ui.init(PuzzleManager.Instance, DialogManager.Instance, Menus.Instance, PopupManager.Instance);

		// prepare bomb item
		ItemBomb.set_explosion_target(m_item_bomb_explosion_target);
		ItemBomb.set_handlers(ShakeSystem.Instance);

		initialize_rewards(CoinManager.Instance, BonusSystem.Instance, Progression.Instance, dozer_dollar_manager, m_level_bonus_manager, CollectionsManager.Instance, PuzzleManager.Instance, PopupManager.Instance);
		initialize_minigame_rewards(MiniGameManager.Instance);
		initialize_gamecenter_rewards(GameCenterItemHandler.Instance);

		// improve stability in certain collision scenarios
		Physics.solverIterationCount = 4;

		// Requests 60 frames per second.
		Application.targetFrameRate = APP_TARGET_FRAMERATE;

		AnalyticsSamplerCoinDozer analytics_sampler_coin_dozer = new AnalyticsSamplerCoinDozer();
		analytics_sampler_coin_dozer.initialize();

		AnalyticsSamplerFps analytics_sampler_fps = new AnalyticsSamplerFps();
		// The lambda supplies total in-game seconds to the FPS sampler each time it asks, rather
		// than a value fixed now.
		analytics_sampler_fps.initialize("FpsSamples.csv", () => GameTimeTracking.TotalSecondsInGame);

		// set up autosave
		m_save_game_timer = new Timer();
		// Passes false, so on iOS 8.0 and later a periodic autosave skips the explicit PlayerPrefs
		// flush; pause and quit saves always force it.
		m_save_game_timer.init_repeating_timer(SAVE_GAME_INTERVAL_SEC, () => save_game(false));

		// set up listeners to save the state of the game in other critical state situations
		SessionManager.OnApplicationPauseEvent += on_pause_save_game_listener;
		SessionManager.OnApplicationQuitEvent += on_quit_save_game_listener;

		IAPHelper.Instance.initialize();
		ShopManager.Instance.init();

		// dollars, powerup bundles, etc.
		OfferPackManager.Instance.init();
		ShopSaleManager.Instance.init();

		// now that offer pack manager has been initialized, we can process sales
		IAPManager.Instance.process_sales();

		// set up giant coin effect
		CoinEffectGiant.Instance.set_handlers(BonusSystem.Instance, CollectionsManager.Instance, Sound.Instance);
		CoinEffectShower.Instance.set_handlers(BonusSystem.Instance);
		CoinEffectDropGiant.Instance.set_handlers(Sound.Instance);
		CoinEffectSilverBurst.Instance.set_handlers(BonusSystem.Instance);

		IncentiveManager.Instance.init();
		Menus.Instance.set_ad_system(m_ad_system);
		GiftManagerUI.init();
		MachineSelectButton.init(Progression.Instance);

		// Migrates the legacy notification setting before the notification-related managers below
		// are initialized.
		initialize_notifications();

		// notifications that involve the progression beyond input
		MachineUnlockEvents.Instance.init(Progression.Instance, DialogManager.Instance);

		// daily gift
		DailyGiftSystem.Instance.init();

		// Mystery Box
		MysteryBoxManager.Instance.init();

		// spin wheel and its player resources
		PlayerResourceManager.Instance.init();
		SpinWheelManager.Instance.init();

		// seasonal content (its reward hunt's replay opens the not enough currency dialog)
		SeasonalContentManager.Instance.init();
		NotEnoughCurrencyDialogManager.Instance.init();

		HUDManager.Instance.init();

		FTUESpawnManager.Instance.init();

		MenuNotifications.Instance.init();

		// Registers the post-machine-set listener; the board setup it performs happens later,
		// whenever MachineProxy raises that event.
		setup_machine();

		WidgetDebug.Instance.init();

		Menus.Instance.show_first_player_interaction();

		Sound.Instance.play_sfx_looping(Sound.SoundFX.Ambient, 0f, 1f);

		if (Application.isEditor)
		{
			ABTestManager.debug_log_variable_values();
		}

		// Seconds since the application started, so the value includes engine startup as well as
		// this method.
		m_init_complete_time = Time.realtimeSinceStartup;

		Debug.Log("----- Main init finished ----- " + m_init_complete_time);

		if (on_initialized_event != null)
		{
			on_initialized_event(m_init_complete_time);
		}

		#region Debug Timings
		// first draw call timing
		GameHelper.wait_to_call(this, on_first_draw_call);

		// TCP/network ping timing
		StartCoroutine(ping_coroutine());
		#endregion

	}

	/// <summary>
	/// Takes its own timestamp, so the gap from m_init_complete_time is the delay between finishing
	/// init and this callback running.
	/// </summary>
	private void on_first_draw_call()
	{
		float game_load_complete_time = Time.realtimeSinceStartup;
		
		Debug.Log("Load Time: Game Load Complete: " + game_load_complete_time, this);

		if (on_first_draw_call_event != null)
		{
			on_first_draw_call_event(game_load_complete_time);
		}
	}

	/// <summary>
	/// Starts a ping to a fixed address and polls it once per frame for up to 10 seconds. If the
	/// ping finishes 0.35 s after start, on_ping_finished_event gets about 0.35 s, rounded up to
	/// the end of the frame in which completion was seen. If it is still pending at 10 s, the
	/// timed-out event fires with 10.
	/// </summary>
	private IEnumerator ping_coroutine()
	{
		float time_start = Time.realtimeSinceStartup;

		Ping ping = new Ping("8.8.8.8");

		// run the ping for no more than 10 seconds
		while (!ping.isDone && Time.realtimeSinceStartup - time_start < 10)
		{
			yield return new WaitForEndOfFrame();
		}

		// if the ping is done, 
		if (ping.isDone)
		{
			float ping_time_sec = Time.realtimeSinceStartup - time_start;
			Debug.Log(string.Format("Load Time: ping finished in {0} seconds", ping_time_sec), this);

			if (on_ping_finished_event != null)
			{
				on_ping_finished_event(ping_time_sec);
			}
		}
		else
		{
			// Reports the fixed limit, not the elapsed time, which can slightly exceed 10 seconds.
			Debug.Log(string.Format("Load Time: ping timed out after {0} seconds", 10), this);

			if (on_ping_timed_out_event != null)
			{
				on_ping_timed_out_event(10);
			}
		}
	}

	public static void quit_game()
	{
		Application.Quit();
	}

	#region setup
	/// <summary>
	/// Gives the Machine type its shared managers, routes the drop-coin button to the coin drop
	/// system, and subscribes to machine changes.
	/// </summary>
	private void setup_machine()
	{
		Machine.set_handlers(	BonusSystem.Instance, 
								CollectionsManager.Instance, 
								MiniGameManager.Instance, 
								Progression.Instance, 
								PuzzleManager.Instance, 
								DialogManager.Instance, 
								RegenManager.Instance, 
								m_tutorial_manager, 
								m_tutorial_prompt_manager);

		Machine.on_drop_coin_button_event += m_coin_drop_system.drop_coin;

		// set up additional behavior upon completion of machine changes
		MachineProxy.on_post_machine_set_event += on_post_machine_set_listener;
	}

	/// <summary>
	/// Each time a machine is set, a null machine is ignored; otherwise the current machine gets
	/// bonus durations, spawn lists and collectables are loaded, and a fresh board is built only
	/// when the saved data holds no coin layout. first_time_init and the menu badge refresh always
	/// follow.
	/// </summary>
	private void on_post_machine_set_listener(Machine machine)
	{
		if (machine == null)
		{
			return;
		}
		MachineProxy.CurrentMachine.init(BonusSystem.Instance.BarrierDuration, BonusSystem.Instance.PlowSpeedUpDuration);

		// load the FTUE spawn lists for the current machine and progression level
		FTUESpawnManager.Instance.load_ftue_spawn_lists();
		ItemStorage.Instance.load_collectables_on_field();

		// do not load if the save file already had a layout
		if (MachineProxy.CurrentMachine.StartingBasicCoinLayoutData == null || 
			MachineProxy.CurrentMachine.StartingBasicCoinLayoutData.Length == 0)
		{
			// Layout options come from the machine passed to the event, while the saved-layout
			// check above reads MachineProxy.CurrentMachine.
			Spawner.Instance.init_game_board(machine.InitialLayoutUsesBoxColliders, machine.InitialLayoutPlatformUnified, true);
		}

		MachineProxy.CurrentMachine.first_time_init();
		MenuNotifications.Instance.refresh_menu_button_notification_counter();
	}
	#endregion

	#region save game
	/// <summary>
	/// The session flag is ignored; every pause saves with a forced flush.
	/// </summary>
	private void on_pause_save_game_listener(bool start_new_session)
	{
		save_game(true);
	}

	private void on_quit_save_game_listener()
	{
		save_game(true);
	}

	/// <summary>
	/// The state script gathers values first, so listeners of on_before_save_event see an
	/// up-to-date state.
	/// </summary>
	private void save_game(bool force_player_pref_write)
	{
		// pull current data values from key systems into the state script
		m_state_script.save_game_state();

		// signal save event
		if (on_before_save_event != null)
		{
			on_before_save_event();
		}

		// save the player prefs to disk
		if (force_player_pref_write ||
			Application.platform != RuntimePlatform.IPhonePlayer ||
			!SystemInfoHelper.is_os_version_greater_or_equal_to_this_version("8.0"))
		{
			PlayerPrefs.Save();
		}
	}
	#endregion

	#region item handling
	/// <summary>
	/// Builds one ItemInterface for each of four system types, routing collected, guttered,
	/// discarded and created events to the owning manager. Puzzle, prize and mystery box items
	/// delist through ItemStorage, while coins delist through CoinManager.
	/// </summary>
	private void create_item_interfaces(ItemCollector item_collector, PuzzleManager puzzle_manager, CoinManager coin_manager, CollectionsManager collections_manager)
	{
		// create puzzle interface
		ItemInterface puzzle_interface = new ItemInterface();
		puzzle_interface.on_item_collected_event += puzzle_manager.collect_item;
		puzzle_interface.on_item_guttered_event += puzzle_manager.gutter_item;
		puzzle_interface.on_item_discarded_event += puzzle_manager.discard_item;
		puzzle_interface.on_item_created_event += puzzle_manager.create_item;
		puzzle_interface.on_item_delist_event += ItemStorage.Instance.remove_item_collectable;
		item_collector.add_interface(ItemInterface.SystemType.Puzzle, puzzle_interface);

		// create coin interface
		ItemInterface coin_interface = new ItemInterface();
		coin_interface.on_item_collected_event += coin_manager.collect_item;
		coin_interface.on_item_guttered_event += coin_manager.gutter_item;
		coin_interface.on_item_discarded_event += coin_manager.discard_item;
		coin_interface.on_item_created_event += coin_manager.create_item;
		coin_interface.on_item_delist_event += coin_manager.delist_item;
		item_collector.add_interface(ItemInterface.SystemType.Coin, coin_interface);

		// create prize boxes on coins interface
		ItemInterface prize_box_interface = new ItemInterface();
		prize_box_interface.on_item_collected_event += collections_manager.collect_item;
		prize_box_interface.on_item_guttered_event += collections_manager.gutter_item;
		prize_box_interface.on_item_discarded_event += collections_manager.discard_item;
		prize_box_interface.on_item_created_event += collections_manager.create_item;
		prize_box_interface.on_item_delist_event += ItemStorage.Instance.remove_item_collectable;
		item_collector.add_interface(ItemInterface.SystemType.Prize, prize_box_interface);

		ItemInterface mystery_box_interface = new ItemInterface();
		mystery_box_interface.on_item_collected_event += MysteryBoxManager.Instance.collect_item;
		mystery_box_interface.on_item_guttered_event += MysteryBoxManager.Instance.gutter_item;
		mystery_box_interface.on_item_discarded_event += MysteryBoxManager.Instance.discard_item;
		mystery_box_interface.on_item_created_event += MysteryBoxManager.Instance.create_item;
		mystery_box_interface.on_item_delist_event += ItemStorage.Instance.remove_item_collectable;
		item_collector.add_interface(ItemInterface.SystemType.MysteryBox, mystery_box_interface);
	}
	#endregion

	#region reward init
	/// <summary>
	/// Gives each static reward type the managers it needs to grant its reward; called near the end
	/// of init, after those managers have been initialized.
	/// </summary>
	private void initialize_rewards(	CoinManager coin_manager, 
										BonusSystem bonus_system, 
										Progression progression, 
										DozerDollarManager dozer_dollar_manager, 
										LevelBonusManager level_bonus_manager, 
										CollectionsManager collections_manager, 
										PuzzleManager puzzle_manager, 
										PopupManager popup_manager)
	{
		RewardCoin.init(coin_manager, bonus_system);
		RewardGiftCoin.init(coin_manager);
		RewardXP.init(progression, bonus_system);
		RewardPrizeSpawn.init(collections_manager);
		RewardPuzzlePieceSpawn.init(puzzle_manager);
		RewardRegenLimit.init(level_bonus_manager);
		RewardChanceChipCoinShower.init(bonus_system, popup_manager);
	}

	private void initialize_minigame_rewards(MiniGameManager mini_game_manager)
	{
		RewardMiniGameConsumable.init(mini_game_manager);
	}

	private void initialize_gamecenter_rewards(GameCenterItemHandler game_center_item_handler)
	{
		RewardGameCenter.init(game_center_item_handler);
	}
	#endregion

	/// <summary>
	/// One-time migration: if the old PlayerPrefs key exists, its value sets NotificationsEnabled,
	/// with a missing value counting as enabled. Deleting the key afterward means later launches
	/// skip this.
	/// </summary>
	private void initialize_notifications()
	{
		NotificationsManager notifications_manager = NotificationsManager.Instance;

		// one-time transition from playerprefs-on/off to file-based-on/off
		string save_key = GameSaveKeys.get_save_key(GameSaveKeys.Ids.LegacyNotificationsEnabled);
		if (PlayerPrefs.HasKey(save_key))
		{
			int alert_enabled = PlayerPrefs.GetInt(save_key, 1);
			notifications_manager.NotificationsEnabled = (alert_enabled != 0);
			PlayerPrefs.DeleteKey(save_key);
		}
	}
}

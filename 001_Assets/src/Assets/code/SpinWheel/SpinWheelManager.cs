/*
 * Runs the spin wheel feature as a singleton. init loads the saved state, initialises the child
 * rewards, publishes named values, registers callbacks and subscribes to events. The receivers
 * then open and close the wheel screen, spend a spin and choose a reward, start a rewarded video
 * or buy spins. A spin uses the scripted m_ftue_rewards in order until they run out, then a
 * weighted random pick. A finished video adds one spin, up to VIDEO_WATCH_LIMIT per reset window.
 * Tutorial flags, the video count and date, and the scripted index are saved before each save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class SpinWheelManager : MonoBehaviourSingleton<SpinWheelManager> 
{
	/// <summary>
	/// Fires only when CanWatchVideoForSpins actually changes value inside update_video_status.
	/// </summary>
	public static event Action on_spin_wheel_video_status_changed_event;
	public static event Action on_spin_wheel_screen_shown_event;
	public static event Action on_spin_wheel_screen_dismiss_event;
	public static event Action on_spin_wheel_screen_button_tutorial_event;

	#region pseudo-const fields
	private const string VIDEOS_WATCHED_SAVE_KEY = "SpinWheelManager::VideosWatched";
	private const string VIDEO_WATCHED_DATE_SAVE_KEY = "SpinWheelManager::VideoWatchedDate";

	/// <summary>
	/// Counts videos per reset window. With a limit of 1, the first finished video makes further
	/// videos unavailable until VideoResetDate passes.
	/// </summary>
	private const int VIDEO_WATCH_LIMIT = 1;

	private const string SPIN_WHEEL_SCREEN_BUTTON_TUTORIAL_SHOWN_SAVE_KEY = "SpinWheelManager::SpinWheelScreenButtonTutorialShown";
	private const string SPIN_BUTTON_TUTORIAL_SHOWN_SAVE_KEY = "SpinWheelManager::SpinButtonTutorialShown";
	private const string WATCH_VIDEO_TUTORIAL_SHOWN_SAVE_KEY = "SpinWheelManager::WatchVideoTutorialShown";
	private const string FTUE_REWARD_INDEX_SAVE_KEY = "SpinWheelManager::FTUERewardIndex";

	/// <summary>
	/// Serves two purposes: it is the purchase context passed to attempt_purchase_by_name, and it
	/// is the button identifier that on_bonus_button_shown_listener waits for.
	/// </summary>
	private const string TOAST_ID = "SpinWheel";

	private const float TOAST_TUTORIAL_SHOW_DELAY = 1f;

	private const float SHOW_TUTORIAL_COROUTINE_INTERVAL = 1.0f;

	#endregion

	/// <summary>
	/// Filled by init from the child SpinWheelReward components, and null before init runs.
	/// </summary>
	public SpinWheelReward[] SpinRewards { get; private set; }

	/// <summary>
	/// Filled only by debug_simulate_spins. It maps each reward to how many times it was picked.
	/// </summary>
	public Dictionary<SpinWheelReward, int> SimulatedSpins { get; private set; }

	#region Inspector Fields
	[SerializeField] private string m_spins_iap_offer_name;
	[SerializeField] private ResourceID m_spin_wheel_screen_resource_id;
	[SerializeField] private ResourceID m_spin_wheel_screen_button_tutorial_resource_id;
	[SerializeField] private ResourceID m_spin_button_tutorial_resource_id;
	[SerializeField] private ResourceID m_watch_video_tutorial_resource_id;
	/// <summary>
	/// The scripted rewards, given in array order before any random pick.
	/// </summary>
	[SerializeField] private SpinWheelReward[] m_ftue_rewards;

	/// <summary>
	/// Sets the delay after each prize spawn, and the polling delay while spawning is blocked.
	/// </summary>
	[SerializeField] private float m_prize_reward_interval = 1.0f;
	#endregion Inspector Fields

	#region Internal State
	private SpinWheel m_spin_wheel;

	/// <summary>
	/// Prevents a second reward_prizes_coroutine from draining the same prize count.
	/// </summary>
	private bool m_reward_prizes_coroutine_active = false;

	/// <summary>
	/// DateTime.MinValue means no video has been watched in the current window. The date records
	/// the first video of the window.
	/// </summary>
	private DateTime m_video_watched_date = DateTime.MinValue;

	private NamedValueBool m_spin_wheel_screen_button_visible;
	private NamedValueBool m_can_watch_video_for_spins;
	private NamedValueString m_spin_iap_price;

	private int m_videos_watched;
	private bool m_spin_wheel_screen_button_tutorial_shown;
	private bool m_spin_button_tutorial_shown;
	private bool m_watch_video_tutorial_shown;
	private ResourceLoader m_spin_wheel_screen_button_tutorial;
	private ResourceLoader m_spin_button_tutorial;
	private ResourceLoader m_watch_video_tutorial;

	/// <summary>
	/// Saved index of the next scripted reward. When it is past the end of m_ftue_rewards, spins
	/// fall back to the weighted random pick.
	/// </summary>
	private int m_ftue_reward_index;

	private bool m_is_enabled;
	#endregion Internal State

	#region Public Properties
	public bool IsEnabled
	{
		get { return m_is_enabled; } 
		// The setter refreshes the HUD buttons. init assigns the field directly, so no refresh
		// happens during init.
		set
		{ 
			m_is_enabled = value; 
			MonoBehaviourSingleton<HUDManager>.Instance.refresh_buttons(); 
		}
	}

	public bool IsUnlocked
	{
		get { return IsEnabled && MonoBehaviourSingleton<Progression>.Instance.CurrentLevel >= ABVariables.SPIN_WHEEL_UNLOCK_LEVEL.Value; }
	}

	public bool CanWatchVideoForSpins
	{
		get { return m_can_watch_video_for_spins.Value; }
		private set { m_can_watch_video_for_spins.Value = value; }
	}

	public bool SpinWheelScreenButtonVisible
	{
		get { return m_spin_wheel_screen_button_visible.Value; }
		private set { m_spin_wheel_screen_button_visible.Value = value; }
	}

	public DateTime VideoResetDate
	{
		// Example: a first video at 10:00 with a reset time of 24 hours gives a reset at 10:00 the
		// next day. With MinValue the result lies far in the past, so the next update_video_status
		// clears the count.
		get { return m_video_watched_date.AddHours(ABVariables.SPIN_WHEEL_RESET_TIME_HOURS.Value); }
	}
	#endregion


	/// <summary>
	/// The Conditional attributes remove calls to these debug methods unless DEBUG or UNITY_EDITOR
	/// is defined.
	/// </summary>
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public void debug_reset_video_limit()
	{
		m_video_watched_date = DateTime.MinValue;
		update_video_status();
	}

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public void debug_spin(SpinWheelReward reward)
	{
		if (m_spin_wheel != null)
		{
			m_spin_wheel.spin(reward);
		}
	}

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public void debug_simulate_spins()
	{
		if (SimulatedSpins == null)
		{
			SimulatedSpins = new Dictionary<SpinWheelReward, int>();
		}

		SimulatedSpins.Clear();
		// Every reward is seeded with 0, so the increment below never hits a missing key and
		// rewards that are never picked still appear.
		Array.ForEach(SpinRewards, x => SimulatedSpins[x] = 0);

		const int SPINS_TO_SIMULATE = 10000;
		for (int i = 0; i < SPINS_TO_SIMULATE; ++i)
		{
			var reward = WeightedObjectHelper.get_random_weighted_entry(SpinRewards);
			SimulatedSpins[reward]++;
		}
	}

	/// <summary>
	/// Must run once, before the receivers are used, because they depend on SpinRewards, the named
	/// values and the loaded flags.
	/// </summary>
	public void init()
	{
		m_is_enabled = ABVariables.SPIN_WHEEL_ENABLED.Value;

		// Collects the rewards from this object and its active children.
		SpinRewards = GetComponentsInChildren<SpinWheelReward>();

		load();

		for (int i = 0; i < SpinRewards.Length; i++)
		{
			// Each reward reads its type, amount and weight from configuration here. An unknown
			// type sets its weight to 0.
			SpinRewards[i].init();
		}

		// Records IsEnabled as it is now. The IsEnabled setter does not update this named value
		// later.
		NamedValueRegistry.Root.set_bool("SpinWheel.IsEnabled", IsEnabled);
		m_can_watch_video_for_spins = NamedValueRegistry.Root.set_bool("SpinWheel.CanWatchVideoForSpins", false);
		m_spin_wheel_screen_button_visible = NamedValueRegistry.Root.set_bool("SpinWheel.SpinWheelScreenButtonVisible", IsEnabled && m_spin_wheel_screen_button_tutorial_shown);
		// Shows "Buy" until update_price replaces it with the offer price.
		m_spin_iap_price = NamedValueRegistry.Root.set_string("SpinWheel.SpinPrice", "Buy");
		NamedValueRegistry.Root.set_int("SpinWheel.UnlockLevel", ABVariables.SPIN_WHEEL_UNLOCK_LEVEL.Value);

		// Register callbacks that CANNOT be in prefabs
		DefaultCallbackRegistry.Instance.register_callback("SpinWheel.spin", on_spin_receiver);
		DefaultCallbackRegistry.Instance.register_callback("SpinWheel.on_show_spin_wheel_screen_receiver", on_show_spin_wheel_screen_receiver);
		DefaultCallbackRegistry.Instance.register_callback("SpinWheel.on_hide_screen_receiver", on_hide_screen_receiver);
		DefaultCallbackRegistry.Instance.register_callback("SpinWheel.on_watch_video_receiver", on_watch_video_receiver);
		DefaultCallbackRegistry.Instance.register_callback("SpinWheel.on_buy_spins_receiver", on_buy_spins_receiver);
		DefaultCallbackRegistry.Instance.register_callback("SpinWheel.on_watch_video_tutorial_receiver", on_watch_video_tutorial_receiver);

		// Listeners.
		IncentiveRewardSpinWheel.on_video_complete_event += on_video_complete_listener;
		PlayerResource.on_player_resource_changed_event += on_player_resource_changed_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		SpinWheel.on_spin_finished_event += on_spin_finished_listener;
		Main.on_before_save_event += on_before_save_listener;

		// The price is set now if IAP is ready. Otherwise it is set when IAP raises its
		// initialized event.
		if (IAPManager.Instance.Initialized)
		{
			update_price();
		}
		else
		{
			IAPManager.Instance.on_initialized_event += on_initialized_listener;
		}

		// Tutorial callback carousel.
		if (!m_spin_wheel_screen_button_tutorial_shown)
		{
			if (MonoBehaviourSingleton<HUDManager>.Instance.IsMenuScreenEnabled || Platforms.IsHaunted)
			{
				// For Haunted, buttons are always shown, that's why we need to show the tutorial notification 
				// when the toast button is displayed instead of waiting for the level up.
				BonusItemSlideInButtonsManager.on_bonus_button_shown_event += on_bonus_button_shown_listener;
			}
			else
			{
				Progression.on_level_change_event += on_level_change_listener;
			}
		}

		// Sets the first value of CanWatchVideoForSpins from the loaded count and date.
		update_video_status();
	}

	public void on_show_spin_wheel_screen_receiver(int index = 0, GameObject button = null)
	{
		if (!IsUnlocked)
		{
			return;
		}

		// The screen-button tutorial pauses the game with timeScale 0, so closing it here also
		// restores normal game speed.
		if (m_spin_wheel_screen_button_tutorial != null)
		{
			m_spin_wheel_screen_button_tutorial.unload();
			MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
		}

		// Hides the HUD, turns shake off and disables the banner. on_hide_screen_receiver reverses
		// all three.
		MonoBehaviourSingleton<HUDManager>.Instance.hide_hud();
		MonoBehaviourSingleton<ShakeSystem>.Instance.ShakeEnabled = false;
		MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.disable_banner();

		// Refreshes video availability so the screen opens showing the current state.
		update_video_status();

		GameObject spin_wheel_game_object = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_spin_wheel_screen_resource_id);
		m_spin_wheel = spin_wheel_game_object.GetComponent<SpinWheel>();
		// Starts the wheel at the rotation target of one of the rewards.
		m_spin_wheel.set_starting_rotation(SpinRewards.get_random_entry().RotationAdjustmentTarget);

		if (!m_spin_button_tutorial_shown)
		{
			// The flag is set before loading, so the spin button tutorial appears only on the
			// first opening.
			m_spin_button_tutorial_shown = true;
			m_spin_button_tutorial = ResourceLoader.get_loader_from_id(m_spin_button_tutorial_resource_id);
			m_spin_button_tutorial.load();
		}

		if (on_spin_wheel_screen_shown_event != null)
		{
			on_spin_wheel_screen_shown_event();
		}
	}

	public void on_hide_screen_receiver(int index = 0, GameObject button = null)
	{
		if (m_spin_wheel == null)
		{
			return;
		}

		// The screen cannot close while the wheel is busy, so a spin in progress always finishes
		// on screen.
		if (m_spin_wheel.IsBusy)
		{
			return;
		}

		MonoBehaviourSingleton<HUDManager>.Instance.show_hud();
		MonoBehaviourSingleton<ShakeSystem>.Instance.ShakeEnabled = true;
		MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.enable_banner(true);
		MonoBehaviourSingleton<DialogManager>.Instance.close(m_spin_wheel.gameObject);
		// Clearing the reference marks the screen as closed. on_spin_receiver and
		// on_video_complete_listener check for this.
		m_spin_wheel = null;
		
		if (m_spin_button_tutorial != null)
		{
			m_spin_button_tutorial.unload();
			MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
		}

		if (m_watch_video_tutorial != null)
		{
			m_watch_video_tutorial.unload();
		}

		if (on_spin_wheel_screen_dismiss_event != null)
		{
			on_spin_wheel_screen_dismiss_event();
		}
	}

	public void on_watch_video_receiver(int index = 0, GameObject button = null)
	{
		if (m_watch_video_tutorial != null)
		{
			m_watch_video_tutorial.unload();
		}

		// Without a connection a message is shown and no video is requested. The spin is granted
		// later by on_video_complete_listener.
		if (!NetworkStateManager.isConnected)
		{
			StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey);
			return;
		}

		MonoBehaviourSingleton<IncentiveManager>.Instance.show_incentivized(IncentiveRewardType.SpinWheel);
	}

	public void on_watch_video_tutorial_receiver(int index = 0, GameObject button = null)
	{
		if (m_watch_video_tutorial != null)
		{
			m_watch_video_tutorial.unload();
		}
	}

	public void on_buy_spins_receiver(int index = 0, GameObject button = null)
	{
		MonoBehaviourSingleton<IAPHelper>.Instance.attempt_purchase_by_name(m_spins_iap_offer_name, TOAST_ID);
	}

	public void on_spin_receiver(int index = 0, GameObject button = null)
	{
		// Spins are ignored while the screen is closed or a spin is running.
		if (m_spin_wheel == null || m_spin_wheel.IsBusy)
		{
			return;
		}

		if (m_spin_button_tutorial != null)
		{
			m_spin_button_tutorial.unload();
		}

		// A reward is chosen only when one spin can be removed. Otherwise the wheel shows its
		// not-enough-spins state.
		if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType.SpinWheelSpins, 1))
		{
			SpinWheelReward rewardToGive;
			if (m_ftue_rewards.is_index_valid(m_ftue_reward_index))
			{
				// Example: with two scripted rewards and index 0, the first spin gives entry 0 and
				// the index becomes 1, and the second spin gives entry 1. From the third spin on,
				// rewards are random. Because the index is saved, a restart continues the
				// sequence.
				rewardToGive = m_ftue_rewards[m_ftue_reward_index++];
			}
			else
			{
				rewardToGive = WeightedObjectHelper.get_random_weighted_entry(SpinRewards);
			}

			m_spin_wheel.spin(rewardToGive);
		}
		else
		{
			m_spin_wheel.not_enough_spins();
		}
	}

	private void on_video_complete_listener()
	{
		// If the wheel is closed when the video is available, we will fail out here, reopen spin wheel
		if (m_spin_wheel == null)
		{
			// If spin_wheel is null, we dont want to actually spin because user never got to see animation
			on_show_spin_wheel_screen_receiver();
		}

		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.Sell);

		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.SpinWheelSpins, 1);
		m_videos_watched++;

		// Only the first video of a window sets the date, so the window is timed from that video.
		if (DateTime.Equals(m_video_watched_date, DateTime.MinValue))
		{
			m_video_watched_date = DateTime.Now;
		}

		// With a limit of 1, the count is now 1, so CanWatchVideoForSpins turns false once the
		// watch video tutorial has been shown.
		update_video_status();
	}

	private void on_player_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta)
	{
		if (resource_type != PlayerResourceType.SpinWheelPrizes)
		{
			return;
		}

		// Only a positive prize count starts the drain. Spending prizes down to 0 is ignored.
		if (amount <= 0)
		{
			return;
		}

		StartCoroutine(reward_prizes_coroutine());
	}

	private IEnumerator reward_prizes_coroutine()
	{
		// Later calls exit at once while one drain is running, because the running loop already
		// picks up newly added prizes.
		if (m_reward_prizes_coroutine_active)
		{
			// A user may accumulate multiple spin prizes.
			// We don't want to call this multiple times.
			yield break;
		}

		m_reward_prizes_coroutine_active = true;
		while (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.SpinWheelPrizes) > 0)
		{
			// A prize is spent only on the main screen, with the screen unlocked and no dialog
			// open. Otherwise the loop waits and checks again.
			if (Menus.CurrentScreen == ScreenType.Main && !Menus.ScreenLocked && MonoBehaviourSingleton<DialogManager>.Instance.NumDialogs == 0 && MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType.SpinWheelPrizes, 1))
			{
				MonoBehaviourSingleton<CollectionsManager>.Instance.spawn_random_prize(MachineProxy.CurrentMachineIdentifier, CollectionsManager.PrizeSpawnType.SpinWheel);
				// WaitForSeconds uses scaled time, so this loop stalls while a tutorial holds
				// timeScale at 0.
				yield return new WaitForSeconds(m_prize_reward_interval);
			}
			else
			{
				yield return new WaitForSeconds(m_prize_reward_interval);
			}
		}

		m_reward_prizes_coroutine_active = false;
	}

	// Listener.	
	private void on_level_change_listener(int current_level, int previous_level)
	{
		// Called on every level change until the tutorial coroutine unsubscribes it. The update
		// lets video availability follow the unlock level.
		update_video_status();

		if (IsUnlocked)
		{
			StartCoroutine(show_screen_button_tutorial_coroutine());
		}
	}

	private IEnumerator show_screen_button_tutorial_coroutine()
	{
		// Polls once per SHOW_TUTORIAL_COROUTINE_INTERVAL until the tutorial popup reports the
		// player is ready.
		while (!MonoBehaviourSingleton<TutorialPopup>.Instance.IsPlayerReadyForTutorial)
		{
			// Wait until we are ready (i.e. coin is available)
			yield return new WaitForSeconds(SHOW_TUTORIAL_COROUTINE_INTERVAL);
		}

		SpinWheelScreenButtonVisible = true;

		// Pause the game. No sessions will be added here.
		Time.timeScale = 0;

		m_spin_wheel_screen_button_tutorial = ResourceLoader.get_loader_from_id(m_spin_wheel_screen_button_tutorial_resource_id);
		m_spin_wheel_screen_button_tutorial.load();

		// Only allow this to pop up ONCE
		Progression.on_level_change_event -= on_level_change_listener;

		m_spin_wheel_screen_button_tutorial_shown = true;

		if (on_spin_wheel_screen_button_tutorial_event != null)
		{
			on_spin_wheel_screen_button_tutorial_event();
		}
	}

	private void on_application_resume_listener(bool start_new_session)
	{
		update_video_status();
	}

	private void update_video_status()
	{
		// Check reset date.
		if (VideoResetDate <= DateTime.Now)
		{
			// Reset.
			m_video_watched_date = DateTime.MinValue;
			m_videos_watched = 0;
		}

		bool old_status = CanWatchVideoForSpins;

		if (m_watch_video_tutorial_shown)
		{
			// Once the watch video tutorial has been shown, a video needs the wheel unlocked, a
			// cached video and the count below the limit. Before that, being unlocked is enough,
			// so the first video can always be offered.
			CanWatchVideoForSpins = IsUnlocked && MonoBehaviourSingleton<IncentiveManager>.Instance.IsCachedVideoAvailable && m_videos_watched < VIDEO_WATCH_LIMIT;
		}
		else
		{
			CanWatchVideoForSpins = IsUnlocked;
		}

		// Status changed. Notify listeners.
		if (on_spin_wheel_video_status_changed_event != null && old_status != CanWatchVideoForSpins)
		{
			on_spin_wheel_video_status_changed_event();
		}
	}

	private void on_spin_finished_listener()
	{
		// Loads the watch video tutorial the first time any spin finishes. The saved flag keeps it
		// to once.
		if (!m_watch_video_tutorial_shown)
		{
			m_watch_video_tutorial_shown = true;
			m_watch_video_tutorial = ResourceLoader.get_loader_from_id(m_watch_video_tutorial_resource_id);
			m_watch_video_tutorial.load();
		}
	}

	public void on_bonus_button_shown_listener(string button_identifier)
	{
		// For Haunted buttons
		if (button_identifier != TOAST_ID)
		{
			return;
		}

		// Dont run tutorial if there is already a tutorial, dialog popup or nso popup is open
		if (MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
		{
			return;
		}

		// Unsubscribes and sets the flag before the delay, so a second button event during the
		// delay cannot queue a second tutorial.
		BonusItemSlideInButtonsManager.on_bonus_button_shown_event -= on_bonus_button_shown_listener;

		m_spin_wheel_screen_button_tutorial_shown = true; // Set to shown right away, so it does not run twice
		// Waits TOAST_TUTORIAL_SHOW_DELAY, then shows the button, pauses the game and loads the
		// tutorial, as the level-change path does.
		GameHelper.wait_to_call(this, () => 
		{
			// Unlike the other on_level_change tutorial, this one can be forced onto the screen any time, so 
			// left it here.

			SpinWheelScreenButtonVisible = true;

			// Pause the game. No sessions will be added here.
			Time.timeScale = 0;

			m_spin_wheel_screen_button_tutorial = ResourceLoader.get_loader_from_id(m_spin_wheel_screen_button_tutorial_resource_id);
			m_spin_wheel_screen_button_tutorial.load();

			if (on_spin_wheel_screen_button_tutorial_event != null)
			{
				on_spin_wheel_screen_button_tutorial_event();
			}
		}, TOAST_TUTORIAL_SHOW_DELAY);
	}

	private void on_initialized_listener()
	{
		// The price is updated only while the feature is enabled.
		if (m_is_enabled)
		{
			update_price();
		}
	}

	private void update_price()
	{
		var offer = IAPManager.Instance.get_offer_by_name(m_spins_iap_offer_name);
		// The editor shows a fixed price. Elsewhere the offer named by m_spins_iap_offer_name must
		// exist.
		m_spin_iap_price.Value = Application.isEditor ? "$0.00" : offer.Price;
	}

	private void on_before_save_listener()
	{
		save();
	}

	/// <summary>
	/// Writes the same keys that load reads, so the two methods must stay in step.
	/// </summary>
	private void save()
	{
		SaveSystemHelper.set_int(VIDEOS_WATCHED_SAVE_KEY, m_videos_watched);
		SaveSystemHelper.set_date(VIDEO_WATCHED_DATE_SAVE_KEY, m_video_watched_date);
		SaveSystemHelper.save_bool(SPIN_WHEEL_SCREEN_BUTTON_TUTORIAL_SHOWN_SAVE_KEY, m_spin_wheel_screen_button_tutorial_shown);
		SaveSystemHelper.save_bool(SPIN_BUTTON_TUTORIAL_SHOWN_SAVE_KEY, m_spin_button_tutorial_shown);
		SaveSystemHelper.save_bool(WATCH_VIDEO_TUTORIAL_SHOWN_SAVE_KEY, m_watch_video_tutorial_shown);
		SaveSystemHelper.set_int(FTUE_REWARD_INDEX_SAVE_KEY, m_ftue_reward_index);
	}

	private void load()
	{
		m_videos_watched = SaveSystemHelper.get_int(VIDEOS_WATCHED_SAVE_KEY);
		m_video_watched_date = SaveSystemHelper.get_date(VIDEO_WATCHED_DATE_SAVE_KEY);
		// Missing bool keys load as false, so a fresh save shows each tutorial once.
		m_spin_wheel_screen_button_tutorial_shown = SaveSystemHelper.load_bool(SPIN_WHEEL_SCREEN_BUTTON_TUTORIAL_SHOWN_SAVE_KEY, false);
		m_spin_button_tutorial_shown = SaveSystemHelper.load_bool(SPIN_BUTTON_TUTORIAL_SHOWN_SAVE_KEY, false);
		m_watch_video_tutorial_shown = SaveSystemHelper.load_bool(WATCH_VIDEO_TUTORIAL_SHOWN_SAVE_KEY, false);
		m_ftue_reward_index = SaveSystemHelper.get_int(FTUE_REWARD_INDEX_SAVE_KEY);
	}

	private void Awake()
	{	
		// Only registers the singleton instance. init must still be called before the wheel can be
		// used.
		MonoBehaviourSingleton<SpinWheelManager>.Instance = this;
	}
}

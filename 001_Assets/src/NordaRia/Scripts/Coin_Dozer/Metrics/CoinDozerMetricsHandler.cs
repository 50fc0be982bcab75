/*
 * Turns game events from many subsystems into analytics events. Each listener packs its fields,
 * such as Type, Source, Value or Button, into a string dictionary and wraps it with an event name
 * and up to three category strings in MetricEventData for track. Awake makes this object the
 * singleton and subscribes to static events that need no manager references, while init stores the
 * progression, coin and premium-currency managers and subscribes to the remaining events. track
 * refreshes global fields through update_global_data, which sends each global only when it
 * changed, then forwards the event unless the A/B test manager disables its name. Progression
 * events also carry a JSON snapshot of per-level and lifetime statistics from
 * build_progression_snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Registered as the singleton instance in Awake. The static helpers track_remove_ads_event and
/// track_machine_loaded_event reach this object only through MonoBehaviourSingleton, so they need
/// Awake to have run before they are called.
/// </summary>
public class CoinDozerMetricsHandler : MonoBehaviourSingleton<CoinDozerMetricsHandler>
{

	#region Type1 Metrics
	/// <summary>
	/// First-level categories, passed as the primary type of MetricEventData. Most events here use
	/// one of them, while on_activate_listener takes its first category from the caller.
	/// </summary>
	public const string TYPE1_MONETIZATION		= "Monetization";
	public const string TYPE1_NOTIFICATION		= "Notification";
	public const string TYPE1_PERFORMANCE		= "Performance";
	public const string TYPE1_GAMEPLAY			= "Gameplay";
	public const string TYPE1_PROGRESSION		= "Progression";
	public const string TYPE1_RESOURCES			= "Resources";
	public const string TYPE1_UI				= "UI";
	#endregion

	#region Type2 Metrics
	/// <summary>
	/// Second-level categories, each meant to be paired with a Type1 value.
	/// TYPE2_GAMEPLAY_SLOTMACHINE and TYPE2_UI_SLOTMACHINE hold the same string, so only the Type1
	/// value tells those two apart in the sent data.
	/// </summary>
	public const string TYPE2_ADS_INTERSTITIAL			= "Interstitial";
	public const string TYPE2_ADS_BANNER				= "Banner";
	public const string TYPE2_MONITIZATION_IAP			= "IAP";
	public const string TYPE2_MONITIZATION_VIDEO		= "Video";
	public const string TYPE2_MONITIZATION_OFFERWALL	= "Offerwall";
	public const string TYPE2_SOCIAL_FACEBOOK			= "Facebook";
	public const string TYPE2_PERFORMANCE_LOADING		= "Loading";
	public const string TYPE2_PERFORMANCE_PING			= "Ping";
	public const string TYPE2_GAMEPLAY_SLOTMACHINE		= "SlotMachine";
	public const string TYPE2_GAMEPLAY_GHOST_HUNT		= "GhostHunt";
	public const string TYPE2_GAMEPLAY_FULL_MOON		= "FullMoon";
	public const string TYPE2_GAMEPLAY_ITEMS			= "Items";
	public const string TYPE2_GAMEPLAY_TAPJOYGAMIFICATION = "TapjoyGamification";
	public const string TYPE2_GAMEPLAY_DAILYGIFT		= "DailyGift";
	public const string TYPE2_NOTIFICATION_LOCAL		= "Local";
	public const string TYPE2_PROGRESSION_PRIZELINES	= "PrizeLines";
	public const string TYPE2_PROGRESSION_PUZZLEBOARDS	= "PuzzleBoards";
	public const string TYPE2_PROGRESSION_FTUE			= "FTUE";
	public const string TYPE2_RESOURCES_PREMIUM			= "Premium";
	public const string TYPE2_RESOURCES_PRIMARY			= "Primary";
	public const string TYPE2_UI_DIALOGS				= "Dialogs";
	public const string TYPE2_UI_TOASTS					= "Toasts";
	public const string TYPE2_UI_PURCHASEABOOST			= "PurchaseABoost";
	public const string TYPE2_UI_HUD					= "HUD";
	public const string TYPE2_UI_SLOTMACHINE			= "SlotMachine";
	public const string TYPE2_UI_MACHINE_ENTRY			= "MachineEntry";
	#endregion

	#region Type3 Metrics
	/// <summary>
	/// Third-level categories, used as the tertiary type under Gameplay/SlotMachine and
	/// Gameplay/Items.
	/// </summary>
	public const string TYPE3_GAMEPLAY_SLOTMACHINE_BONUSSYTEM	= "BonusSystem";
	public const string TYPE3_GAMEPLAY_ITEMS_PRIZES				= "Prizes";
	public const string TYPE3_GAMEPLAY_ITEMS_PUZZLES			= "Puzzles";
	public const string TYPE3_GAMEPLAY_ITEMS_SPECIALCOINS		= "SpecialCoins";
	public const string TYPE3_GAMEPLAY_ITEMS_MYSTERYBOX			= "MysteryBox";
	public const string TYPE3_GAMEPLAY_ITEMS_JACKPOTLETTERS		= "JackpotLetters";
	public const string TYPE3_GAMEPLAY_ITEMS_DICE				= "Dice";
	#endregion

	#region Event Keys
	/// <summary>
	/// Event names, passed as the first argument of MetricEventData. The A/B test check in track
	/// looks events up by this string, so changing a value also changes the key that check uses.
	/// </summary>
	public const string EVENT_VARIABLES				= "Variables";
	public const string EVENT_FAILED_TO_LOAD		= "FailedtoLoad";
	public const string EVENT_DISPLAYED				= "Displayed";
	public const string EVENT_PRESSED				= "Pressed";
	public const string EVENT_DISMISSED				= "Dismissed";
	public const string EVENT_PURCHASE_FAILED		= "PurchaseFailed";
	public const string EVENT_PURCHASE_INITIATED	= "PurchaseInitiated";
	public const string EVENT_SLOTS_SPINNED			= "SlotsSpinned";
	public const string EVENT_REWARD_GRANTED		= "RewardGranted";
	public const string EVENT_REWARD_FAILED			= "RewardFailed";
	public const string EVENT_CONNECT				= "Connect";
	public const string EVENT_REQUEST_RECEIVED		= "RequestReceived";
	public const string EVENT_REQUEST_FAILED		= "RequestFailed";
	public const string EVENT_SHARE					= "Share";
	public const string EVENT_INVITE_SENT			= "InviteSent";
	public const string EVENT_INVITE_FAILED			= "InviteFailed";
	public const string EVENT_SENT					= "Sent";
	public const string EVENT_FIRST_TIME_DRAW		= "FirstTimeDraw";
	public const string EVENT_INIT_TIME				= "InitTime";
	public const string EVENT_LEANPLUM_DOWNLOAD_TIME = "LeanPlumDownloadTime";
	public const string EVENT_PING_FINISHED			= "PingFinished";
	public const string EVENT_PING_TIME_OUT			= "PingTimeOut";
	public const string EVENT_SPIN_RESULT			= "SpinResult";
	public const string EVENT_REWARD_SPAWNED		= "RewardsSpawned";
	public const string EVENT_DOUBLE_OR_NOTHING		= "DoubleOrNothing";
	public const string EVENT_BONUS_TRIGGERED		= "BonusTriggered";
	public const string EVENT_BONUS_RESULT			= "BonusResult";
	public const string EVENT_BONUS_FINAL_RESULT	= "BonusFinalResult";
	public const string EVENT_SPAWNED				= "Spawned";
	public const string EVENT_COLLECTED				= "Collected";
	public const string EVENT_GUTTERED				= "Guttered";
	public const string EVENT_SAVE_FROM_GUTTER		= "SaveFromGutter";
	public const string EVENT_GOBLET_CLAIMED		= "GobletClaimed";
	public const string EVENT_ENABLED				= "Enabled";
	public const string EVENT_DISABLED				= "Disabled";
	public const string EVENT_LEVEL_UP				= "LevelUp";
	public const string EVENT_SESSION_END			= "SessionEnd";
	public const string EVENT_TIERS_COMPLETED		= "TiersCompleted";
	public const string EVENT_PUZZLES_COMPLETED		= "PuzzlesCompleted";
	public const string EVENT_FTUE_STEP_COMPLETED	= "FTUEStepCompleted";
	public const string EVENT_FTUE_STEP_SKIPPED		= "FTUEStepSkipped";
	public const string EVENT_EARNED				= "Earned";
	public const string EVENT_SPENT					= "Spent";
	public const string EVENT_RESULT_UX				= "ResultUX";
	public const string EVENT_MACHINE_LOAD			= "MachineLoad";
	public const string EVENT_ACTIVATED				= "Activated";
	public const string EVENT_CLAIMED				= "Claimed";
	public const string EVENT_FULL_MOON_TIME_PURCHASED		= "FullMoonTimePurchased";
	#endregion

	// Member variables.
	private Progression m_progression = null;
	/// <summary>
	/// Set only in init, like m_progression. While they are null, update_global_data skips the
	/// player level and the coin and premium totals, so events sent before init carry none of those
	/// globals.
	/// </summary>
	private CoinManager m_coin_manager = null;
	private DozerDollarManager m_dozer_dollar_manager = null;
	/// <summary>
	/// Last machine identifier sent as the CurrentMachine global. It starts null, so the first
	/// loaded machine on the vanilla platform is always sent.
	/// </summary>
	private string m_old_machine_id = null;

	// Cached variables to prevent sending events on updates that don't add information.
	private int m_old_player_level = -1;
	/// <summary>
	/// A value of -1 means nothing has been sent yet. The first update_global_data call therefore
	/// sends each of these globals, unless the real value also happens to be -1.
	/// </summary>
	private int m_old_xp_total = -1;
	private int m_old_primary_currency_total = -1;
	private int m_old_premium_currency_total = -1;

	/// <summary>
	/// Stores the managers read for global data and subscribes to events on the passed puzzle
	/// manager, the KompuGacha singleton, the session, daily gift and mystery box events, and
	/// Main's startup timings. Events raised before init runs reach none of these listeners. Each
	/// call adds another set of subscriptions, so calling it twice sends each of these events
	/// twice. on_level_changed_listener reads m_progression, so init must run before the first
	/// level change.
	/// </summary>
	public void init( PuzzleManager puzzle_manager, Progression progression,
		CoinManager coin_manager, DozerDollarManager dozer_dollar_manager, BonusSystem bonus_system,
		RegenManager regen_manager )
	{
		m_progression = progression;
		m_coin_manager = coin_manager;
		m_dozer_dollar_manager = dozer_dollar_manager;

		// Listen for game events.
		puzzle_manager.on_puzzle_piece_collected_event += on_puzzle_piece_collected_listener;
		puzzle_manager.on_puzzle_piece_guttered_event += on_puzzle_piece_guttered_listener;
		puzzle_manager.on_puzzle_board_completed_event += on_puzzle_board_completed_listener;
		MonoBehaviourSingleton<KompuGacha>.Instance.on_treasure_collected_event += on_treasure_received_listener;
		SessionManager.OnApplicationPauseEvent	+= on_application_pause_listener;
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
		DailyGiftSystem.on_daily_gift_collected_event += on_daily_gift_collected_listener;
		MysteryBoxManager.on_mystery_box_spawned_event += on_mystery_box_spawned_listener;
		MysteryBoxManager.on_mystery_box_collected_event += on_mystery_box_collected_listener;
		MysteryBoxManager.on_mystery_box_guttered_event += on_mystery_box_guttered_listener;
		MysteryBoxManager.on_mystery_box_reward_claimed_event += on_mystery_box_reward_claimed_listener;

		// Since performance metrics can't be picked up until LeanPlum is loaded, we're just going to call our
		//	two functions that track those metrics to ensure that the data gets to us and isn't lost.
		Main.on_initialized_event += on_initialized_listener;
		// These Main events deliver load and ping timings as floats. Their listeners pass each
		// time on as the event value rather than as dictionary data.
		Main.on_first_draw_call_event += on_first_draw_call_listener;
		Main.on_ping_finished_event += on_ping_finished_listener;
		Main.on_ping_timed_out_event += on_ping_timed_out_listener;
	}

	/// <summary>
	/// Sets the singleton before any static helper can use it, then subscribes to static events.
	/// Because this runs in Awake, these listeners are active before init supplies the managers.
	/// The Full Moon purchase event is only subscribed on the haunted platform.
	/// </summary>
	void Awake()
	{
		MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance = this;

		// Register on global dispatchers - top throughput.
		OnClickRegisterMetrics.on_click_event += on_ui_button_click_event_listener;
		ActivatorMetrics.on_activate_event += on_activate_listener;
		Collection.on_prize_bonus_level_changed_event += on_prize_bonus_level_changed_listener;
		Statistics.on_level_changed_event += on_level_changed_listener;

		// Register on puzzle piece manager events.
		PuzzleManager.on_puzzle_piece_spawned_event += on_puzzle_piece_spawned_listener;

		// Register on collections manager events.
		CollectionsManager.on_prize_collected_event += on_prize_collected_listener;
		CollectionsManager.on_prize_guttered_event += on_prize_guttered_listener;
		CollectionsManager.on_prize_spawned_event += on_prize_spawned_listener;

		// Register on currency events.
		DozerDollarManager.on_dozer_dollar_earned_event += on_premium_currency_earned_listener;
		DozerDollarManager.on_dozer_dollar_spent_event += on_premium_currency_spent_listener;
		CoinManager.on_coins_added_event += on_primary_currency_earned_listener;

		// Register on special coin managers.
		Coin.on_special_coin_spawned_event += on_special_coin_spawned_listener;
		CoinManager.on_coin_collected_event += on_coin_collected_listener;
		CoinManager.on_coin_guttered_event += on_coin_guttered_listener;
		DiceManager.on_dice_collected_event += on_dice_collected_listener;
		DiceManager.on_dice_guttered_event += on_dice_guttered_listener;
		JackpotLetterManager.on_letter_spawned_event += on_jackpot_letter_spawned_listener;
		JackpotLetterManager.on_letter_collected_event += on_jackpot_letter_collected_listener;
		JackpotLetterManager.on_letter_guttered_event += on_jackpot_letter_guttered_listener;

		// Two spin sources share one listener, so a spin of either the mini-game slots or the
		// jackpot machine animation sends the same SlotsSpinned event.
		MiniGameSlots.on_reels_start_spinning_event += on_slot_machine_spinned_listener;
		// The mini-game payout event calls the shared result listener directly and supplies its
		// own name, result id and UX id. The jackpot machine instead goes through
		// on_jackpot_slot_machine_spin_result_listener, which derives these values from the
		// payout.
		MiniGameSlots.on_slots_payout_event += on_slot_machine_spin_result_listener;

		JackpotMachineAnimation.on_spin_started += on_slot_machine_spinned_listener;
		JackpotSlotMachine.on_spin_result += on_jackpot_slot_machine_spin_result_listener;
		JackpotSlotMachine.on_spin_result_double_or_nothing += on_slot_machine_double_or_nothing_listener;
		JackpotSlotMachine.on_free_spins_triggered += on_slot_machine_bonus_trigger_listener;
		JackpotSlotMachineUI.on_spin_bonus_final_result += on_slot_machine_bonus_final_result_listener;

		// Register on notification events.
		NotificationsManager.on_notifications_toggled_event += on_notifications_toggled_listener;

		// Register on the toast events.
		BonusItemSlideInButton.on_button_metrics_displayed_event += on_toaster_displayed_listener;

		// Register on notification events.
		Notification.on_notification_pressed_event += on_notification_pressed_listener;

		// Register global events for the FTUE managers.
		FTUESpawnManager.on_ftue_item_resolved_event += on_ftue_item_event_listener;
		HauntedTutorialManager.on_haunted_ftue_item_skipped_event += on_haunted_ftue_item_skipped_listener;

		// Register bonus game events.
		MiniGameGhostHunt.on_ghost_hunt_played_event += on_ghost_hunt_played_listener;
		MiniGameGhostHunt.on_ghost_hunt_chest_collected_event += on_ghost_hunt_chest_collected_listener;
		MiniGameGhostHunt.on_ghost_hunt_button_pressed_event += on_ghost_hunt_button_pressed_listener;

		// Register on full moon events
		if( Platforms.IsHaunted )
		{
			FullMoonMode.on_full_moon_time_purchased_event += on_full_moon_time_purchased_listener;
		}

		// Register on dialog box events.
		DialogBase.on_dialog_displayed_metrics_event	+= on_dialog_displayed_listener;
	}

	/// <summary>Track the metrics event data.</summary>
	/// <param name="event_data">Event data.</param>
	/// <param name="one_time_save_key">Save for one time key. Leave null to not use one time.</param>
	/// <param name="metrics_level">The level to perform the metric (global or only app specific).</param>
	private void track( MetricEventData event_data, string one_time_save_key = null, MetricsLevel metrics_level = MetricsLevel.GLOBAL_AND_APP )
	{
		// A non-empty key makes the event one-shot. Once the key is in PlayerPrefs, later calls
		// with that key return before any globals are refreshed or anything is sent.
		bool is_one_shot = !String.IsNullOrEmpty( one_time_save_key );

		if( is_one_shot && PlayerPrefs.HasKey( one_time_save_key ) )
		{
			return;
		}

		// Update the global data.
		update_global_data();

		// Build the additional data into a string.
		string additional_data_string = null;
		// Additional data is serialized only when present, so an empty dictionary and a null one
		// both appear as null in the formatted message.
		if( event_data.AdditionalData != null &&
				event_data.AdditionalData.Count > 0 )
		{
			additional_data_string = event_data.AdditionalData.to_json();
		}
		string message = String.Format(
				"track_event: [Name, {0}] [Primary, {1}] [Secondary, {2}] [Tertiary, {3}] [Value, {4}] [Additional, {5}]",
				event_data.EventName,
				event_data.PrimaryType,
				event_data.SecondaryType,
				event_data.TertiaryType,
				event_data.ValueToString,
				additional_data_string
			);

		// Only track the event if it hasn't been disabled.
		if( Singleton<ABTestManager>.Instance.is_event_enabled( event_data.EventName ) )
		{
			// Sent only when the A/B test manager allows this event name. metrics_level is passed
			// through unchanged and defaults to GLOBAL_AND_APP.
			Metrics.track_event( event_data, metrics_level );
		}
		else
		{
		}

		// The one-shot key is saved even when the A/B check blocked the send, so a disabled
		// one-shot event is never sent later either.
		if( is_one_shot )
		{
			PlayerPrefHelper.save_bool( one_time_save_key, true );
		}
	}

	/// <summary>Updates the global data.</summary>
	public void update_global_data()
	{
		// Each global goes to Metrics.add_global_event_data only when it differs from the cached
		// copy, and the cache is updated first. For example, coins going from 500 to 520 sends
		// "520" once, and later calls that still see 520 send nothing. track calls this before
		// every event it sends.
		if( m_progression != null &&
			m_old_player_level != m_progression.CurrentLevel )
		{
			m_old_player_level = m_progression.CurrentLevel;
			Metrics.add_global_event_data( "PlayerLevel", m_old_player_level.ToString() );
		}

		if( m_coin_manager != null &&
			m_old_primary_currency_total != m_coin_manager.PlayerCoins )
		{
			m_old_primary_currency_total = m_coin_manager.PlayerCoins;
			Metrics.add_global_event_data( "CurrentCoinTotal", m_old_primary_currency_total.ToString() );
		}

		if( m_dozer_dollar_manager != null &&
			m_old_premium_currency_total != m_dozer_dollar_manager.PlayerDozerDollars )
		{
			m_old_premium_currency_total = m_dozer_dollar_manager.PlayerDozerDollars;
			Metrics.add_global_event_data( "CurrentPremiumCurrencyTotal", m_old_premium_currency_total.ToString() );
		}

		// Lifetime XP needs no manager reference, so it is checked even before init.
		if( m_old_xp_total != Statistics.XpEarnedLifetime )
		{
			m_old_xp_total = Statistics.XpEarnedLifetime;
			Metrics.add_global_event_data( "XPEarnedLifetime", m_old_xp_total.ToString() );
		}

		// The current machine is tracked only on the vanilla platform and only while a machine is
		// loaded. The cache is left unchanged when no machine is loaded, so going back to the same
		// machine sends nothing.
		if( Platforms.IsVanilla &&
			m_old_machine_id != MachineProxy.CurrentMachineIdentifier &&
			MachineProxy.HasCurrentMachine )
		{
			m_old_machine_id = MachineProxy.CurrentMachineIdentifier;
			Metrics.add_global_event_data( "CurrentMachine", m_old_machine_id );
		}
	}

	/// <summary>
	/// Collects per-level and lifetime statistics into an inner dictionary, serializes it to JSON,
	/// and returns a new outer dictionary whose only key is ProgressionSnapshot. Callers add their
	/// own Type, Value or Source keys to that outer dictionary. A caller adding ProgressionSnapshot
	/// again would make Add throw.
	/// </summary>
	public Dictionary<string, string> build_progression_snapshot()
	{
		Dictionary<string, string> snapshot_result = new Dictionary<string, string>();

		Dictionary<string, string> snapshot_data = new Dictionary<string, string>();
		// Time on the current level is total game seconds minus the time of the last level change,
		// formatted by TimeSpan. For example, 3725 seconds becomes "01:02:05".
		snapshot_data[ "LevelTimeInApp" ] = TimeSpan.FromSeconds( (double)( SessionManager.TotalSecondsInGame - Statistics.TimeLastLevelChanged ) ).ToString();
		snapshot_data[ "LevelCoinsDropped" ] = Statistics.CoinsDroppedThisLevel.ToString();
		snapshot_data[ "CoinsEarned" ] = Statistics.CoinsEarnedThisLevel.ToString();
		snapshot_data[ "XPEarned" ] = Statistics.XpEarnedThisLevel.ToString();
		snapshot_data[ "PrizesCollected" ] = Statistics.PrizesCollectedThisLevel.ToString();
		snapshot_data[ "LevelPremiumCurrencySpent" ] = Statistics.DozerDollarsSpentThisLevel.ToString();
		snapshot_data[ "LevelPremiumCurrencyGained" ] = Statistics.DozerDollarsEarnedThisLevel.ToString();
		snapshot_data[ "LevelOfferwallsCompleted" ] = Statistics.OfferwallsCompletedThisLevel.ToString();
		snapshot_data[ "LevelOfferwallCoinsGained" ] = Statistics.CoinsEarnedOfferwallThisLevel.ToString();
		snapshot_data[ "LevelVideosCompleted" ] = Statistics.VideoAdsCompletedThisLevel.ToString();
		snapshot_data[ "PrizelineCompleted" ] = Statistics.PrizeLinesCompletedThisLevel.ToString();
		snapshot_data[ "ValidPurchases" ] = Statistics.PurchasesCompletedThisLevel.ToString();

		// The entries from here on are lifetime totals, unlike the per-level values above.
		snapshot_data[ "LifetimeSessionNumber" ] = SessionManager.get_num_sessions_played().ToString();
		snapshot_data[ "LifetimeCoinsDropped" ] = Statistics.CoinsDroppedLifetime.ToString();
		snapshot_data[ "CoinsEarnedLifetime" ] = Statistics.CoinsEarnedLifetime.ToString();
		snapshot_data[ "PrizesCollectedLifetime" ] = Statistics.PrizesCollectedLifetime.ToString();
		snapshot_data[ "LifetimePremiumCurrencySpent" ] = Statistics.DozerDollarsSpentLifetime.ToString();
		snapshot_data[ "LifetimePremiumCurrencyGained" ] = Statistics.DozerDollarsEarnedLifetime.ToString();
		snapshot_data[ "LifetimePurchasesCompleted" ] = Statistics.PurchasesCompletedLifetime.ToString();
		snapshot_data[ "LifetimeOfferwallsCompleted" ] = Statistics.OfferwallsCompletedLifetime.ToString();
		snapshot_data[ "LifetimeOfferwallCoinsGained" ] = Statistics.CoinsEarnedOfferwallLifetime.ToString();
		snapshot_data[ "LifetimeVideosCompleted" ] = Statistics.VideoAdsCompletedLifetime.ToString();
		snapshot_data[ "LifetimePuzzlesCompleted" ] = Statistics.PuzzleBoardsCompletedLifetime.ToString();
		snapshot_data[ "LifetimePrizlinesCompleted" ] = Statistics.PrizeLinesCompletedLifetime.ToString();
		snapshot_data[ "LifetimeFullMoonsActivated" ] = Statistics.FullMoonTimesBought.ToString();
		snapshot_data["LifetimeBonusGameStarts"] = Statistics.GhostHuntStarts.ToString();
		snapshot_data["LifetimeBonusGamePlayOns"] = Statistics.GhostHuntReplays.ToString();
		snapshot_data["LifetimeBonusGameChestsOpened"] = Statistics.GhostHuntChestsOpened.ToString();

		// The whole snapshot is stored as one JSON string, so it takes up a single entry in the
		// event's additional data.
		snapshot_result.Add( "ProgressionSnapshot", snapshot_data.to_json() );
		return snapshot_result;
	}

	#region Handle Application Pause
	/// <summary>
	/// Quitting always ends the session.
	/// </summary>
	private void on_application_quit_listener()
	{
		track_session_end_events();
	}

	/// <summary>
	/// A pause sends SessionEnd only when session_ending is true. Other pauses send nothing.
	/// </summary>
	private void on_application_pause_listener( bool session_ending )
	{
		if( session_ending )
		{
			track_session_end_events();
		}
	}

	/// <summary>
	/// SessionEnd carries the progression snapshot as its additional data and has no Type2
	/// category. If both a session-ending pause and a quit arrive, each one sends its own
	/// SessionEnd.
	/// </summary>
	private void track_session_end_events()
	{
		// NEW SESSION END METRICS
		Dictionary<string, string> session_end_data = build_progression_snapshot();
		track( new MetricEventData( EVENT_SESSION_END, TYPE1_PROGRESSION, session_end_data ) );
	}
	#endregion

	/// <summary>
	/// Reports the treasure's ToString value as Type, with GobletClaimed under
	/// Gameplay/TapjoyGamification.
	/// </summary>
	private void on_treasure_received_listener( KompuGacha.Treasure treasure )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", treasure.ToString() );
		track( new MetricEventData( EVENT_GOBLET_CLAIMED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_TAPJOYGAMIFICATION, dictionary ) );
	}

	#region Handle ActivatorMetrics
	/// <summary>
	/// A generic track event wrapper around the call to input custom events.
	/// </summary>
	/// <param name="event_name">Event name.</param>
	/// <param name="subtype_1">Subtype 1.</param>
	/// <param name="subtype_2">Subtype 2.</param>
	/// <param name="subtype_3">Subtype 3.</param>
	/// <param name="source">Source.</param>
	/// <param name="type">Type.</param>
	private void on_activate_listener( string event_name, string subtype_1, string subtype_2,
									  string subtype_3, string source, string type )
	{
		// Source and Type are added only when non-empty. The dictionary itself is always passed,
		// even when empty. The event name and all three categories come from the caller, so this
		// listener can send any event shape.
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		
		if( !String.IsNullOrEmpty( source ) )
		{
			additional_data.Add( "Source", source );
		}
		if( !String.IsNullOrEmpty( type ) )
		{
			additional_data.Add( "Type", type );
		}

		track( new MetricEventData( event_name, subtype_1, subtype_2, subtype_3, additional_data ) );
	}
	#endregion

	#region Handle Premium Currency Dialog
	/// <summary>
	/// Fixes Type to NoAdDDSaveDialog and uses the caller's item type as Source. The caller's event
	/// type becomes the event name, under UI/Dialogs.
	/// </summary>
	private void on_no_ad_dialog_event_listener( string event_type, string item_type )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", "NoAdDDSaveDialog" );
		dictionary.Add( "Source", item_type );
		track( new MetricEventData( event_type, TYPE1_UI, TYPE2_UI_DIALOGS, dictionary ) );
	}
	#endregion

	#region Handle Hud Button presses
	/// <summary>
	/// A generic track event wrapper around the call to input custom events.
	/// </summary>
	/// <param name="event_name">Event name.</param>
	/// <param name="subtype_2">Subtype 2.</param>
	/// <param name="subtype_3">Subtype 3.</param>
	/// <param name="type">Type.</param>
	/// <param name="button_id">Identifies what button was impressed</param>
	private void on_ui_button_click_event_listener( string event_name, string subtype_2, string subtype_3,
													   string type, string button_id )
	{
		// Builds up to three optional fields. ShakeSystem clicks also get the current shake level
		// as Source, read from the ShakeSystem singleton at the moment of the click.
		Dictionary<string, string> additional_data = new Dictionary<string, string>();

		if( !String.IsNullOrEmpty( type ) )
		{
			additional_data.Add( "Type", type );
		}

		if( type == "ShakeSystem" )
		{
			additional_data.Add( "Source", MonoBehaviourSingleton<ShakeSystem>.Instance.CurrentShakeLevel.ToString() );
		}

		if( !String.IsNullOrEmpty( button_id ) )
		{
			additional_data.Add( "Button", button_id );
		}
		
		// An empty dictionary is replaced by null here, unlike in on_activate_listener, which
		// always passes its dictionary. The first category is always UI, whatever the caller
		// sends.
		track( new MetricEventData( event_name, TYPE1_UI, subtype_2, subtype_3,
			( additional_data.Count == 0 ) ? null : additional_data ) );
	}
	#endregion

	#region Handle Toasters
	/// <summary>
	/// The toast identifier goes in as Type, with Displayed under UI/Toasts.
	/// </summary>
	private void on_toaster_displayed_listener( string identifier )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", identifier );
		track( new MetricEventData( EVENT_DISPLAYED, TYPE1_UI, TYPE2_UI_TOASTS, dictionary ) );
	}
	#endregion

	/// <summary>
	/// Static entry point for callers that hold no reference to this object. It sends through the
	/// singleton instance under UI/Dialogs, with RemoveAds as the third category and the caller's
	/// type as Type.
	/// </summary>
	public static void track_remove_ads_event( string event_name, string type )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", type );
		MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance.track( new MetricEventData( event_name, TYPE1_UI, TYPE2_UI_DIALOGS, "RemoveAds", dictionary ) );
	}

	#region Handle Machine Load
	/// <summary>
	/// Only the vanilla platform sends machine loads. On other platforms this call does nothing.
	/// </summary>
	public static void track_machine_loaded_event( string machine_name, string load_type )
	{
		if( Platforms.IsVanilla )
		{
			// Starts from the progression snapshot, so each machine entry also records the
			// player's statistics at load time.
			Dictionary<string, string> dictionary = MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance.build_progression_snapshot();
			dictionary.Add( "Type", machine_name );

			// Source records whether the casino is unlocked: RedbrickCasino if it is, RedbrickOnly
			// if not.
			bool is_casino_unlocked = MonoBehaviourSingleton<MachineUnlockEvents>.Instance.IsCasinoUnlocked;
			if( is_casino_unlocked )
			{
				dictionary.Add( "Source", "RedbrickCasino" );
			}
			else
			{
				dictionary.Add( "Source", "RedbrickOnly" );
			}

			MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance.track( new MetricEventData( EVENT_MACHINE_LOAD, TYPE1_UI, TYPE2_UI_MACHINE_ENTRY, dictionary ) );
		}
	}
	#endregion

	#region Prize Line Metrics
	private void on_prize_bonus_level_changed_listener( string prize_line_type, int bonus_level_before, int bonus_level_after )
	{
		// Only rises in bonus level are tracked. An equal or lower level returns without sending
		// anything.
		if( bonus_level_after <= bonus_level_before )
		{
			return;
		}

		Dictionary<string, string> dictionary = build_progression_snapshot();
		dictionary.Add( "Type", prize_line_type );
		// "D2" pads the level to two digits, so level 3 is sent as "03" while 12 stays "12".
		dictionary.Add( "Value", bonus_level_after.ToString( "D2" ) );

		track( new MetricEventData( EVENT_TIERS_COMPLETED, TYPE1_PROGRESSION, TYPE2_PROGRESSION_PRIZELINES, dictionary ) );
	}
	#endregion

	#region Handle Level Up
	/// <summary>
	/// Sends LevelUp with the snapshot and the new level as Value, then reports the level to
	/// AppsFlyer. It reads m_progression, so init must have run before Statistics raises a level
	/// change.
	/// </summary>
	private void on_level_changed_listener()
	{
		var session_end_data = build_progression_snapshot();
		session_end_data.Add( "Value", m_progression.CurrentLevel.ToString() );
		track( new MetricEventData( EVENT_LEVEL_UP, TYPE1_PROGRESSION, session_end_data ) );

		// APPSFLYER
		switch( m_progression.CurrentLevel )
		{
			// Only levels 4, 6 and 8 get a named AppsFlyer event; for example, level 6 sends
			// LevelReached6. Every level change still calls track_player_level below.
			case 4:
			case 6:
			case 8:
			AppsFlyer.track_event( string.Format( "LevelReached{0}", m_progression.CurrentLevel ) );
			break;
		}
		AppsFlyer.track_player_level( m_progression.CurrentLevel );
	}
	#endregion

	#region Puzzle Piece Metrics

	/// <summary>
	/// Maps the spawn type to a Source label. Cheat spawns and any type not listed return without
	/// sending. TimerDone is reported as TimerFinished, so the label does not always match the enum
	/// name.
	/// </summary>
	private void on_puzzle_piece_spawned_listener( string board_id, string puzzle_piece_name, string metrics_id,
		PuzzleManager.PuzzleSpawnType puzzle_spawn_type )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", metrics_id );

		String value_to_add = String.Empty;
		switch (puzzle_spawn_type)
		{
			case PuzzleManager.PuzzleSpawnType.Normal:			value_to_add = "Normal";			break;
			case PuzzleManager.PuzzleSpawnType.BoardUnlocked:	value_to_add = "BoardUnlocked";		break;
			case PuzzleManager.PuzzleSpawnType.SystemUnlocked:	value_to_add = "SystemUnlocked";	break;
			case PuzzleManager.PuzzleSpawnType.ImpulseSpawn:	value_to_add = "ImpulseSpawn";		break;
			case PuzzleManager.PuzzleSpawnType.TimerDone:		value_to_add = "TimerFinished";		break;
			case PuzzleManager.PuzzleSpawnType.TimerPaid:		value_to_add = "TimerPaid";			break;
			case PuzzleManager.PuzzleSpawnType.Reward:			value_to_add = "Reward";			break;
			case PuzzleManager.PuzzleSpawnType.Cheat:			return;
			default:											return;
		}
		
		if( !String.IsNullOrEmpty( value_to_add ) )
		{
			dictionary.Add( "Source", value_to_add );
		}

		track( new MetricEventData( EVENT_SPAWNED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_PUZZLES, dictionary ) );
	}

	/// <summary>
	/// Value holds the collected count only for ride pieces. Other pieces send Type alone.
	/// </summary>
	private void on_puzzle_piece_collected_listener( string puzzle_board_id, string puzzle_piece_id,
		int num_collected, bool is_ride_piece, string metrics_id )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", metrics_id );

		if( is_ride_piece )
		{
			dictionary.Add( "Value", num_collected.ToString() );
		}

		track( new MetricEventData( EVENT_COLLECTED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_PUZZLES, dictionary ) );
	}

	/// <summary>
	/// Reports the piece's metrics id as Type with Guttered under the Puzzles category.
	/// </summary>
	private void on_puzzle_piece_guttered_listener( string board_id, string puzzle_piece_name, string metrics_id )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", metrics_id );
		track( new MetricEventData( EVENT_GUTTERED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_PUZZLES, dictionary ) );
	}

	/// <summary>
	/// Puzzle completions are progression events, so they include the snapshot alongside the
	/// board's metrics id as Type.
	/// </summary>
	private void on_puzzle_board_completed_listener( string board_id, int reward_coins, int reward_xp, int reward_dozer_dollars, string metrics_id )
	{
		Dictionary<string, string> dictionary = build_progression_snapshot();
		dictionary.Add( "Type", metrics_id );
		track( new MetricEventData( EVENT_PUZZLES_COMPLETED, TYPE1_PROGRESSION, TYPE2_PROGRESSION_PUZZLEBOARDS, dictionary ) );
	}

	#endregion

	#region Prize Metrics

	/// <summary>On prize has been collected.</summary>
	/// <param name="prize">The prize that was collected.</param>
	/// <param name="xp_earned">The experience earned.</param>
	/// <param name="rescued_from_gutter">The prize was saved from the gutter.</param>
	private void on_prize_collected_listener( ItemCollectable prize, int xp_earned, bool rescued_from_gutter )
	{
		// A gutter rescue sends SaveFromGutter instead of Collected, never both. Type is the
		// prize's MetricsId in either case.
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", prize.MetricsId );

		if( rescued_from_gutter )
		{
			track( new MetricEventData( EVENT_SAVE_FROM_GUTTER, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_PRIZES, dictionary ) );
		}
		else
		{
			track( new MetricEventData( EVENT_COLLECTED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_PRIZES, dictionary ) );
		}
	}

	/// <summary>
	/// Uses the prize name as given for Type, whereas on_prize_spawned_listener removes spaces from
	/// its name first.
	/// </summary>
	private void on_prize_guttered_listener( string prize_name, int shake_points_earned, int ftue_index )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", prize_name );
		track( new MetricEventData( EVENT_GUTTERED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_PRIZES, dictionary ) );
	}

	private void on_prize_spawned_listener( string prize_name, CollectionsManager.PrizeSpawnType prize_spawn_type, int ftue_index )
	{
		// Spaces are removed before the name is used; for example, "Big Prize" becomes "BigPrize".
		prize_name = prize_name.Replace( " ", null );

		string source_type = null;
		
		// Debug spawns and any spawn type not listed return before a dictionary is built, so they
		// never reach track.
		switch (prize_spawn_type)
		{
			case CollectionsManager.PrizeSpawnType.Normal:						source_type = "Normal";						break;
			case CollectionsManager.PrizeSpawnType.GiantCoinPrizeLineBonus:		source_type = "PrizeLineEffect";			break;
			case CollectionsManager.PrizeSpawnType.BonusItemPrizeBox:			source_type = "PrizeBox";					break;
			case CollectionsManager.PrizeSpawnType.Debug:						return;
			case CollectionsManager.PrizeSpawnType.RewardPrizeSpawn:			source_type = "Reward";						break;
			case CollectionsManager.PrizeSpawnType.FullMoonTransform:			source_type = "FullMoonTransform";			break;
			case CollectionsManager.PrizeSpawnType.FullMoonTransformRevert:		source_type = "FullMoonTransformRevert";	break;
			case CollectionsManager.PrizeSpawnType.FullMoonTransformNearMiss:	source_type = "FullMoonTransformNearMiss";	break;
			case CollectionsManager.PrizeSpawnType.GhostHuntReward:				source_type = "GhostHuntReward"; break;
			default:															return;
		}

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", prize_name );
		dictionary.Add( "Source", source_type );
		
		track( new MetricEventData( EVENT_SPAWNED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_PRIZES, dictionary ) );
	}
	#endregion

	#region Handle Currency Events

	#region Primary Currency
	/// <summary>
	/// Only positive amounts from the listed sources are tracked. Any other source returns without
	/// sending.
	/// </summary>
	private void on_primary_currency_earned_listener( int player_coins, int amount,
		PlayerResourceChangeSource source )
	{
		// Ignore negative values.
		if( amount <= 0 )
		{
			return;
		}

		switch( source )
		{
			case PlayerResourceChangeSource.SellPrize:
			case PlayerResourceChangeSource.InAppPurchase:
			case PlayerResourceChangeSource.GameCenter:
			case PlayerResourceChangeSource.OfferWall:
			case PlayerResourceChangeSource.DailyGift:
			case PlayerResourceChangeSource.MysteryBox:
			case PlayerResourceChangeSource.JackpotDice:
			case PlayerResourceChangeSource.Puzzle:
			{
				break;
			}
			default:
			{
				return;
			}
		}

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		// Type is the enum name of the source, for example DailyGift. Value is the amount added,
		// not the new total held in player_coins.
		dictionary.Add( "Type", source.ToString() );
		dictionary.Add( "Value", amount.ToString() );
		track( new MetricEventData( EVENT_EARNED, TYPE1_RESOURCES, TYPE2_RESOURCES_PRIMARY, dictionary ) );
	}
	#endregion

	#region Slot Machine
	private void on_slot_machine_spinned_listener()
	{
		track( new MetricEventData( EVENT_SLOTS_SPINNED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_SLOTMACHINE ) );
	}

	/// <summary>
	/// Converts a jackpot machine result into the event name, ids and amount expected by
	/// on_slot_machine_spin_result_listener.
	/// </summary>
	private void on_jackpot_slot_machine_spin_result_listener( bool won, bool is_bonus,
		JackpotSlotMachinePayout payout, SlotMachineAnimationEndType end_type )
	{
		// Losses, and wins that come without a payout, keep the result id Loss and an amount of 0.
		String result_id = "Loss";

		int amount = 0;

		if( payout != null &&
			won )
		{
			result_id = payout.LeanplumID;
			amount = payout.PrimaryCurrency;

			// A premium win replaces the primary amount. A payout with 100 primary and 5 premium
			// reports 5, while one with 100 primary and 0 premium reports 100.
			if( payout.PremiumCurrency > 0 )
			{
				amount = payout.PremiumCurrency;
			}
		}

		// Bonus spins report BonusResult rather than SpinResult, with the same fields.
		String event_name = ( is_bonus ) ? EVENT_BONUS_RESULT : EVENT_SPIN_RESULT;

		// Generate the result UX id.
		String result_ux_id = "Loss";
		// Default endings report Normal. The two anticipation endings report AnticipationWin or
		// AnticipationLoss depending on won. Invalid or any other ending keeps Loss, even for a
		// win.
		switch( end_type )
		{
			case SlotMachineAnimationEndType.Default:
			result_ux_id = "Normal";
			break;
			case SlotMachineAnimationEndType.Anticipation01:
			case SlotMachineAnimationEndType.Anticipation02:
			result_ux_id = ( won ) ? "AnticipationWin" : "AnticipationLoss";
			break;
			case SlotMachineAnimationEndType.Invalid:
			default:
			break;
		}

		on_slot_machine_spin_result_listener( event_name, result_id, result_ux_id, amount );
	}

	/// <summary>
	/// Also subscribed directly to the mini-game payout event. Source is added only for a non-empty
	/// UX id. Value is added for any amount of zero or more, so the 0 from a loss is still sent,
	/// while a negative amount is left out.
	/// </summary>
	private void on_slot_machine_spin_result_listener( string event_name, string result_id, string result_ux_id, int win_amount )
	{
		Dictionary<string, string> dictionary = null;
		dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", result_id );

		if( !String.IsNullOrEmpty( result_ux_id ) )
		{
			dictionary.Add( "Source", result_ux_id );
		}

		if( win_amount >= 0 )
		{
			dictionary.Add( "Value", win_amount.ToString() );
		}
		track( new MetricEventData( event_name, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_SLOTMACHINE, dictionary ) );
	}

	/// <summary>
	/// A win reports twice the payout, using premium if it is above zero and primary otherwise; for
	/// example, primary 250 with premium 0 sends Value 500. A loss sends no Value. payout is read
	/// on every path, including for the Source id.
	/// </summary>
	private void on_slot_machine_double_or_nothing_listener( bool did_player_win, JackpotSlotMachinePayout payout )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		if( did_player_win )
		{
			// Player won the double or nothing, send the double the initial win amount.
			dictionary.Add( "Type", "Win" );
			int win_amount = payout.PrimaryCurrency * 2;
			if( payout.PremiumCurrency > 0 )
			{
				win_amount = payout.PremiumCurrency * 2;
			}
			dictionary.Add( "Value", win_amount.ToString() );
		}
		else
		{
			dictionary.Add( "Type", "Loss" );
		}
		dictionary.Add( "Source", payout.LeanplumID );
		track( new MetricEventData( EVENT_DOUBLE_OR_NOTHING, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_SLOTMACHINE, dictionary ) );
	}

	/// <summary>
	/// The trigger type from the jackpot machine goes into Type under the BonusSystem category.
	/// </summary>
	private void on_slot_machine_bonus_trigger_listener( string type )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", type );
		track( new MetricEventData( EVENT_BONUS_TRIGGERED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_SLOTMACHINE, TYPE3_GAMEPLAY_SLOTMACHINE_BONUSSYTEM, dictionary ) );
	}

	/// <summary>
	/// The final bonus total from the jackpot UI is sent as Value, with no Type.
	/// </summary>
	private void on_slot_machine_bonus_final_result_listener( int total_value )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Value", total_value.ToString() );
		track( new MetricEventData( EVENT_BONUS_FINAL_RESULT, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_SLOTMACHINE, TYPE3_GAMEPLAY_SLOTMACHINE_BONUSSYTEM, dictionary ) );
	}
	#endregion

	#region Dialog Box Metrics
	/// <summary>
	/// The dialog id goes in as Type, with Displayed under UI/Dialogs.
	/// </summary>
	private void on_dialog_displayed_listener( string dialog_id )
	{
		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", dialog_id );
		track( new MetricEventData( EVENT_DISPLAYED, TYPE1_UI, TYPE2_UI_DIALOGS, dictionary ) );
	}

	/// <summary>
	/// Uses the same categories as the displayed event, but with the Pressed name and the button id
	/// added as Button.
	/// </summary>
	private void on_dialog_pressed_listener( string dialog_id, string button_id )
	{
		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", dialog_id );
		dictionary.Add( "Button", button_id );
		track( new MetricEventData( EVENT_PRESSED, TYPE1_UI, TYPE2_UI_DIALOGS, dictionary ) );
	}
	#endregion

	#region Premium Currency
	/// <summary>
	/// Maps the earn type to a Type label; Debug and unlisted types return without sending. The
	/// amount goes in as the event value rather than as a Value key, unlike in the spent listener.
	/// </summary>
	private void on_premium_currency_earned_listener( int amount, DozerDollarEarnType earn_type,
		string metrics_id )
	{
		string additional_data_type = String.Empty;

		switch (earn_type)
		{
			// Several labels reuse category constants or differ from the enum name; for example,
			// VideoAd is reported as FreeGems and SpecialCoin as PremiumCoin.
			case DozerDollarEarnType.InAppPurchase:		additional_data_type = TYPE2_MONITIZATION_IAP;	break;
			case DozerDollarEarnType.PuzzleBoardReward:	additional_data_type = "PuzzleReward";			break;
			case DozerDollarEarnType.PuzzlePieceReward:	additional_data_type = "RidePieceReward";		break;
			case DozerDollarEarnType.Notification:		additional_data_type = "Notifications";			break;
			case DozerDollarEarnType.SpecialCoin:		additional_data_type = "PremiumCoin";			break;
			case DozerDollarEarnType.KompuGacha:		additional_data_type = "GachaClaimed";			break;
			case DozerDollarEarnType.VideoAd:			additional_data_type = "FreeGems";				break;
			case DozerDollarEarnType.MysteryBox:		additional_data_type = TYPE3_GAMEPLAY_ITEMS_MYSTERYBOX;	break;
			case DozerDollarEarnType.DailyGift:			additional_data_type = TYPE2_GAMEPLAY_DAILYGIFT;		break;
			case DozerDollarEarnType.Debug:				return;
			default:													return;
		}

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", additional_data_type );
		// Name is added only when a metrics id came with the earn.
		if( !String.IsNullOrEmpty( metrics_id ) )
		{
			dictionary.Add( "Name", metrics_id );
		}
		track( new MetricEventData( EVENT_EARNED, TYPE1_RESOURCES, TYPE2_RESOURCES_PREMIUM, dictionary, amount ) );
	}

	/// <summary>
	/// Maps the spend type to a Type label; Debug and unlisted types return without sending. Source
	/// and Name are added only when non-empty, and the amount is always added as a Value key.
	/// </summary>
	private void on_premium_currency_spent_listener( int amount, DozerDollarSpendType spend_type,
		string name, string source )
	{
		string additional_data_type = String.Empty;

		switch (spend_type)
		{
			case DozerDollarSpendType.UnlockPuzzleBoard:		additional_data_type = "UnlockPuzzle";					break;
			case DozerDollarSpendType.SpawnPuzzlePiece:			additional_data_type = "SpawnPuzzlePiece";				break;
			case DozerDollarSpendType.UnlockPrizeLineTier:		additional_data_type = "UnlockTierLimit";				break;
			case DozerDollarSpendType.ActivateBonusItem:		additional_data_type = "Boost";							break;
			// Mini-game spends are labelled with the item name on the haunted platform and as
			// SlotSpin elsewhere. On haunted, a non-empty name therefore appears as both Type and
			// Name.
			case DozerDollarSpendType.MiniGameConsumable:
			{
				if(Platforms.IsHaunted)
					additional_data_type = name;
				else
					additional_data_type = "SlotSpin";
			}
			break;
			case DozerDollarSpendType.FullMoonModeTime:			additional_data_type = "FullMoonTime";					break;
			case DozerDollarSpendType.ImpulseSpawnPuzzlePiece:	additional_data_type = "ImpulseSpawnPuzzlePiece";		break;
			case DozerDollarSpendType.ImpulseSavePuzzlePiece:	additional_data_type = "ImpulseSave";					break;
			case DozerDollarSpendType.Debug:					return;
			default:															return;
		}

		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", additional_data_type );

		if ( !String.IsNullOrEmpty( source ) )
		{
			dictionary.Add( "Source", source );
		}
		if( !String.IsNullOrEmpty( name ) )
		{
			dictionary.Add( "Name", name );
		}

		dictionary.Add( "Value", amount.ToString() );
		track( new MetricEventData( EVENT_SPENT, TYPE1_RESOURCES, TYPE2_RESOURCES_PREMIUM, dictionary ) );
	}
	#endregion

	#endregion

	#region Notifications
	/// <summary>
	/// Enabling and disabling map to two event names under Notification/Local, with no extra data.
	/// </summary>
	private void on_notifications_toggled_listener( bool enabled )
	{
		// Send off the metric.
		if( enabled )
		{
			track( new MetricEventData( EVENT_ENABLED, TYPE1_NOTIFICATION, TYPE2_NOTIFICATION_LOCAL ) );
		}
		else
		{
			track( new MetricEventData( EVENT_DISABLED, TYPE1_NOTIFICATION, TYPE2_NOTIFICATION_LOCAL ) );
		}
	}

	/// <summary>
	/// The notification type goes in as Type, with Pressed under Notification/Local.
	/// </summary>
	private void on_notification_pressed_listener( string type )
	{		
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", type );

		track( new MetricEventData( EVENT_PRESSED, TYPE1_NOTIFICATION, TYPE2_NOTIFICATION_LOCAL, dictionary ) );
	}
	#endregion

	#region Special Coins
	/// <summary>
	/// Special coins spawned by debug are skipped. Source is the enum name of the spawn type.
	/// </summary>
	private void on_special_coin_spawned_listener( Coin coin )
	{
		if( coin.SpawnType == Coin.CoinSpawnType.DEBUG )
		{
			return;
		}

		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", coin.MetricsId );
		dictionary.Add( "Source", coin.SpawnType.ToString());

		track( new MetricEventData( EVENT_SPAWNED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_SPECIALCOINS, dictionary ) );
	}

	/// <summary>
	/// Basic coins are skipped, so only special coins are reported. A gutter rescue is reported as
	/// SaveFromGutter instead of Collected.
	/// </summary>
	private void on_coin_collected_listener( Coin coin, int amt, bool rescued_from_gutter )
	{
		if( coin.IsCategoryBasicCoin )
		{
			return;
		}

		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", coin.MetricsId );

		var event_name = rescued_from_gutter ? EVENT_SAVE_FROM_GUTTER : EVENT_COLLECTED;

		track( new MetricEventData(event_name, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_SPECIALCOINS, dictionary ) );
	}

	/// <summary>
	/// Basic coins are skipped here too, matching the collected listener.
	/// </summary>
	private void on_coin_guttered_listener( Coin coin, int shake_points_earned )
	{
		if( coin.IsCategoryBasicCoin )
		{
			return;
		}

		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", coin.MetricsId );

		track( new MetricEventData( EVENT_GUTTERED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_SPECIALCOINS, dictionary ) );
	}

	#endregion

	#region Jackpot Letters
	/// <summary>
	/// The three jackpot letter listeners differ only in event name. Each sends the letter's
	/// metrics id as Type under the JackpotLetters category.
	/// </summary>
	private void on_jackpot_letter_spawned_listener( string metrics_id )
	{
		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", metrics_id );

		track( new MetricEventData( EVENT_SPAWNED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_JACKPOTLETTERS, dictionary ) );
	}

	private void on_jackpot_letter_collected_listener( string metrics_id )
	{
		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", metrics_id );
		track( new MetricEventData( EVENT_COLLECTED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_JACKPOTLETTERS, dictionary ) );
	}

	private void on_jackpot_letter_guttered_listener( string metrics_id )
	{
		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", metrics_id );

		track( new MetricEventData( EVENT_GUTTERED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_JACKPOTLETTERS, dictionary ) );
	}
	#endregion

	#region Dice Metrics
	/// <summary>
	/// Dice events carry no additional data, only the event name and the three categories.
	/// </summary>
	private void on_dice_collected_listener()
	{
		track( new MetricEventData( EVENT_COLLECTED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_DICE ) );
	}

	private void on_dice_guttered_listener()
	{
		track( new MetricEventData( EVENT_GUTTERED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_DICE ) );
	}
	#endregion

	#region DailyGift Metrics
	/// <summary>
	/// Reads DailyGiftSystem's collected count at the moment this listener runs. A count of exactly
	/// 1 adds Source FirstOccurance; any other count leaves Source out.
	/// </summary>
	private void on_daily_gift_collected_listener( string type )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", type );

		// If this is the player's first time collecting, add source:FirstOccurance
		if(MonoBehaviourSingleton<DailyGiftSystem>.Instance.TotalGiftsCollectedCount == 1)
			dictionary.Add( "Source", "FirstOccurance" );

		track( new MetricEventData( EVENT_REWARD_GRANTED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_DAILYGIFT, dictionary ) );
	}
	#endregion

	#region MysteryBox Metrics
	/// <summary>
	/// Spawn, collect and gutter send only the event name and categories under the MysteryBox
	/// category.
	/// </summary>
	private void on_mystery_box_spawned_listener()
	{
		track( new MetricEventData( EVENT_SPAWNED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_MYSTERYBOX ) );
	}

	private void on_mystery_box_collected_listener( RewardBase reward )
	{
		track( new MetricEventData( EVENT_COLLECTED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_MYSTERYBOX ) );
	}

	private void on_mystery_box_guttered_listener()
	{
		track( new MetricEventData( EVENT_GUTTERED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_MYSTERYBOX ) );
	}

	/// <summary>
	/// Unlike the other mystery box events, a reward claim carries its type, source and amount as
	/// Type, Source and Value, under RewardGranted.
	/// </summary>
	private void on_mystery_box_reward_claimed_listener( string type, string source, int amount )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", type );
		dictionary.Add( "Source", source );
		dictionary.Add( "Value", amount.ToString() );
		track( new MetricEventData( EVENT_REWARD_GRANTED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_ITEMS, TYPE3_GAMEPLAY_ITEMS_MYSTERYBOX, dictionary ) );
	}
	#endregion

	#region Performance
	/// <summary>
	/// Performance events pass no dictionary and put the timing in the event value, in whatever
	/// unit Main reports.
	/// </summary>
	private void on_initialized_listener( float time )
	{
		track( new MetricEventData( EVENT_INIT_TIME, TYPE1_PERFORMANCE, TYPE2_PERFORMANCE_LOADING, null, time ) );
	}

	private void on_first_draw_call_listener( float time )
	{
		track( new MetricEventData( EVENT_FIRST_TIME_DRAW, TYPE1_PERFORMANCE, TYPE2_PERFORMANCE_LOADING, null, time ) );

		// The LeanPlum variable download time is read from Loading as total seconds when the first
		// draw call arrives, so it is sent right after the first-draw event.
		track( new MetricEventData( EVENT_LEANPLUM_DOWNLOAD_TIME, TYPE1_PERFORMANCE, TYPE2_PERFORMANCE_LOADING, null, Loading.VariableDownloadTime.TotalSeconds ) );
	}

	/// <summary>
	/// Ping finished and ping timed out differ only in event name. Both send the time as the value
	/// under Performance/Ping.
	/// </summary>
	private void on_ping_finished_listener( float time )
	{
		track( new MetricEventData( EVENT_PING_FINISHED, TYPE1_PERFORMANCE, TYPE2_PERFORMANCE_PING, null, time ) );
	}

	private void on_ping_timed_out_listener( float time )
	{
		track( new MetricEventData( EVENT_PING_TIME_OUT, TYPE1_PERFORMANCE, TYPE2_PERFORMANCE_PING, null, time ) );
	}

	#endregion

	#region FTUE
	/// <summary>Hook up all the events for the FTUE manager.</summary>
	/// <param name="teriary_key">Teriary key which contains the name of the prize.</param>
	/// <param name="event_name">Event name.</param>
	/// <param name="type">Type and source rolled in one.</param>
	private void on_ftue_item_event_listener( string teriary_key, string event_name, string type )
	{
		// The FTUE spawn manager supplies both the event name and the third category, so this one
		// listener can send any FTUE step event under Progression/FTUE.
		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", type );

		track( new MetricEventData( event_name, TYPE1_PROGRESSION, TYPE2_PROGRESSION_FTUE, teriary_key, dictionary ) );
	}

	/// <summary>Hook up function for the FTUE manager to send haunt specific FTUE events.</summary>
	/// <param name="type">Type and source rolled in one.</param>
	private void on_haunted_ftue_item_event_listener( string type )
	{
		// Sends FTUEStepCompleted under Progression/FTUE, with the given type as Type and no third
		// category.
		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", type );

		track( new MetricEventData( EVENT_FTUE_STEP_COMPLETED, TYPE1_PROGRESSION, TYPE2_PROGRESSION_FTUE, dictionary ) );
	}

	/// <summary>Hook up function for the FTUE manager to send haunt specific FTUE events.</summary>
	/// <param name="type">Type and source rolled in one.</param>
	private void on_haunted_ftue_item_skipped_listener( string type )
	{
		// Same shape as the completed listener, but with FTUEStepSkipped.
		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", type );

		track( new MetricEventData( EVENT_FTUE_STEP_SKIPPED, TYPE1_PROGRESSION, TYPE2_PROGRESSION_FTUE, dictionary ) );
	}
	#endregion

	#region Bonus Game
	/// <summary>
	/// Every play, new game or not, sends the same Activated event under Gameplay/GhostHunt with no
	/// data.
	/// </summary>
	private void on_ghost_hunt_played_listener( bool new_game )
	{
		track( new MetricEventData( EVENT_ACTIVATED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_GHOST_HUNT ) );
	}
	private void on_ghost_hunt_chest_collected_listener( int tier )
	{
		var dictionary = new Dictionary<string, string>();
		// Type is built from the tier number; for example, tier 2 gives "Tier2".
		dictionary.Add( "Type", "Tier" + tier );
		track( new MetricEventData( EVENT_CLAIMED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_GHOST_HUNT, dictionary ) );
	}
	private void on_ghost_hunt_button_pressed_listener( string button_name, bool double_points_active, string last_score_type )
	{
		var dictionary = new Dictionary<string, string>();
		dictionary.Add( "Type", button_name );
		dictionary.Add( "Circumstance", last_score_type );
		// DoublePoints is the bool's ToString, so it arrives as "True" or "False". Circumstance
		// holds the last score type.
		dictionary.Add( "DoublePoints", double_points_active.ToString() );

		track( new MetricEventData( EVENT_PRESSED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_GHOST_HUNT, dictionary ) );
	}
	#endregion

	#region Full Moon Mode
	/// <summary>
	/// Subscribed only on the haunted platform. Records the time left before the purchase and the
	/// number of rare prizes on the field, both as strings.
	/// </summary>
	private void on_full_moon_time_purchased_listener(float time_before_purchase_made)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add( "TimeRemaining", time_before_purchase_made.ToString() );
		dictionary.Add( "RareOnField", MonoBehaviourSingleton<ItemStorage>.Instance.get_total_rare_prizes_on_field().ToString() );

		track( new MetricEventData( EVENT_FULL_MOON_TIME_PURCHASED, TYPE1_GAMEPLAY, TYPE2_GAMEPLAY_FULL_MOON, dictionary ) );
	}
	#endregion
}

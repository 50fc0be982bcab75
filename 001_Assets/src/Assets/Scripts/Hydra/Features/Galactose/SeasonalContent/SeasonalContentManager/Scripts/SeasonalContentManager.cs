/*
 * Coordinates the seasonal prize feature. init reads the theme, enabled flag and date window from
 * AB variables, and ActiveTheme exposes the theme only while the player is unlocked and within
 * that window. hook_up_events subscribes once to save, resume and SeasonalPrizeManager events when
 * conditions allow. A spawn dialog spawns a prize at most once per reset period, tracked through
 * LastSpawnDate. Collecting a prize selects the SeasonalContentBase matching the item's GroupId
 * and opens its reward game on the main screen, pausing the machine until that dialog is
 * destroyed. Saving persists LastSpawnDate and the current content's theme and hands the game
 * state to that content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SeasonalContentManager : MonoBehaviourSingleton<SeasonalContentManager>
{
	// Save keys
	private const string SEASONAL_CONTENT_DAILY_SPAWN_RESET_DATE_SAVE_KEY = "SeasonalContent.DailySpawnResetDate";
	private const string SEASONAL_CONTENT_CURRENT_GAME_THEME_TYPE_SAVE_KEY = "SeasonalContent.CurrentGameThemeType";

	[SerializeField] private GameObject m_dialog_seasonal_prize_spawn;

	/// <summary>
	/// Registry copy of ActiveTheme for the powerup timer dialog. It is refreshed only in init,
	/// show_seasonal_prize_spawn_dialog and update_active_theme, so it can lag ActiveTheme between
	/// those calls.
	/// </summary>
	private NamedValueInt m_seasonal_content_active_theme;
	private NamedValueBool m_can_acquire_via_boosts;

	// Event to propagate that the user should see the seasonal prompt to start the minigame
	public static event Action on_active_seasonal_theme_changed_event;
	public static event Action on_availability_updated_event;

	public bool IsEnabled { get; set; }

	public DateTime StartDate { get; set; }

	public DateTime EndDate { get; set; }

	public DateTime LastSpawnDate { get; set; }

	private bool m_is_game_showing = false;
	/// <summary>
	/// Content whose reward game is pending or open. It is set on prize collection or on load and
	/// cleared when the reward dialog is destroyed.
	/// </summary>
	private SeasonalContentBase m_current_seasonal_content;
	public SeasonalContentBase CurrentSeasonalContent
	{
		get { return m_current_seasonal_content; }
	}

	private GameObject m_spawn_dialog;
	public bool IsGameShowing
	{
		get { return m_is_game_showing; }
	}

	public bool IsSpawnDialogShowing
	{
		get { return m_spawn_dialog != null; }
	}

	public bool IsUnlocked
	{
		get { return IsEnabled && MonoBehaviourSingleton<Progression>.Instance.CurrentLevel >= ABVariables.SEASONAL_CONTENT_UNLOCK_LEVEL.Value; }
	}

	private SeasonalContentThemeType m_active_theme = SeasonalContentThemeType.Invalid;

	public SeasonalContentThemeType ActiveTheme
	{
		get
		{
			// The window is inclusive at both ends and rechecked on every read, so the theme reads
			// as Invalid once EndDate passes or while the player is below the unlock level.
			if (IsUnlocked && DateTime.Now >= StartDate && DateTime.Now <= EndDate)
			{
				return m_active_theme;
			}

			return SeasonalContentThemeType.Invalid;
		}

		set { m_active_theme = value; }
	}

	public bool CanSpawnDailySeasonalPrize
	{
		// For example, with a 24-hour reset and LastSpawnDate at 10:00, spawning is allowed again
		// only after 10:00 the next day.
		get { return ActiveTheme != SeasonalContentThemeType.Invalid && LastSpawnDate.AddHours(ABVariables.SEASONAL_CONTENT_PURCHASE_RESET_TIME_IN_HOURS.Value) < DateTime.Now; }
	}

	public bool CanAcquireViaBoosts
	{
		get
		{
			// Backed by the registry value created in init, so reading or writing before init
			// throws.
			return m_can_acquire_via_boosts.Value;
		}

		set
		{
			bool current_value = m_can_acquire_via_boosts.Value;
			m_can_acquire_via_boosts.Value = value;

			// Listeners are notified only on an actual change, not on every assignment.
			if ((current_value != value) && (on_availability_updated_event != null))
			{
				on_availability_updated_event();
			}
		}
	}

	public bool IsWaitingtoShowRewardGame
	{
		// True when content was chosen (collected, or restored from save) but its game is not
		// open, for example because show_reward_game found a screen other than Main.
		get { return m_current_seasonal_content != null && !m_is_game_showing; }
	}

	void Awake()
	{
		MonoBehaviourSingleton<SeasonalContentManager>.Instance = this;
	}

	public void init()
	{
		SeasonalContentThemeType theme_type = (SeasonalContentThemeType)ABVariables.SEASONAL_CONTENT_DETAILS_THEME.Value;
		// If the configured theme is not a defined enum value, IsEnabled keeps its default of
		// false and the theme stays Invalid.
		if (Enum.IsDefined(typeof(SeasonalContentThemeType), theme_type))
		{
			IsEnabled = ABVariables.SEASONAL_CONTENT_ENABLED.Value;
			ActiveTheme = (SeasonalContentThemeType)ABVariables.SEASONAL_CONTENT_DETAILS_THEME.Value;
		}

		// SeasonalPrizeManager must be initialised before load, which asks it for seasonal
		// content.
		MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.init();

		load();

		DateTime temp_start_date_string;
		// When parsing fails, TryParse yields DateTime.MinValue, which hook_up_events treats as
		// having no dates.
		DateTime.TryParse(ABVariables.SEASONAL_CONTENT_DETAILS_START_DATE.Value, out temp_start_date_string);

		DateTime temp_end_date_string;
		DateTime.TryParse(ABVariables.SEASONAL_CONTENT_DETAILS_END_DATE.Value, out temp_end_date_string);

		StartDate = temp_start_date_string;
		EndDate = temp_end_date_string;

		// Needs the dates just set. If the player is still locked, the later calls from
		// show_seasonal_prize_spawn_dialog and update_active_theme retry the hookup.
		hook_up_events();

		// Set which game is active (if any) so that the correct UI
		// can show up in the powerup timer dialog.
		m_seasonal_content_active_theme = NamedValueRegistry.Root.set_int("SeasonalContent.ActiveTheme", (int)ActiveTheme);

		// Allow the powerup timer dialog to show the popup acquisition option.
		m_can_acquire_via_boosts = NamedValueRegistry.Root.set_bool("SeasonalContent.CanAcquireViaBoosts", false);
	}

	/// <summary>
	/// Ensures handlers are added only once, since hook_up_events is called repeatedly.
	/// </summary>
	private bool m_hooked_up_events = false;

	private void hook_up_events()
	{
		// Don't re-hook anything up until the dates are set.
		if (!m_hooked_up_events && IsUnlocked && StartDate != DateTime.MinValue && EndDate != DateTime.MinValue && StartDate < EndDate)
		{
			SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
			Main.on_before_save_event += on_before_save_listener;
			DefaultCallbackRegistry.Instance.register_callback("SeasonalContent.SpawnDailyPrize", on_spawn_daily_seasonal_prize_clicked);

			SeasonalPrizeManager.on_seasonal_prize_collected_event += on_seasonal_prize_collected_listener;
			SeasonalPrizeManager.on_seasonal_prize_guttered_event += on_seasonal_prize_guttered_listener;
			SeasonalPrizeManager.on_seasonal_prize_spawned_event += on_seasonal_prize_spawned_listerner;

			m_hooked_up_events = true;
		}
	}

	public void update_prize_avilability()
	{
		// Acquisition via boosts is offered only while a theme is active and no prize is already
		// on the field.
		CanAcquireViaBoosts = ActiveTheme != SeasonalContentThemeType.Invalid && !MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.SeasonalPrizeOnField;
	}

	private void on_spawn_daily_seasonal_prize_clicked(int index, GameObject button)
	{
		MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.spawn_seasonal_prize();
		// Stamping the time restarts the CanSpawnDailySeasonalPrize cooldown.
		LastSpawnDate = DateTime.Now;
	}

	public bool show_seasonal_prize_spawn_dialog()
	{
		// Returns true only when the dialog actually opened: the cooldown has passed and content
		// with a valid ResourceID exists.
		if (CanSpawnDailySeasonalPrize)
		{
			SeasonalContentBase seasonal_content = MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.get_active_seasonal_content();
			if (seasonal_content != null && seasonal_content.ResourceID.IsValid)
			{
				hook_up_events();
				// Set which game is active (if any) so that the correct UI
				// can show up in the powerup timer dialog.
				m_seasonal_content_active_theme.Value = (int)ActiveTheme;

				m_spawn_dialog = MonoBehaviourSingleton<DialogManager>.Instance.open_from_prefab(m_dialog_seasonal_prize_spawn, new Dictionary<DialogParamType, object>
				{
					{ DialogParamType.DisplayObject, seasonal_content.ResourceID }
				});
				// Clearing m_spawn_dialog on destroy is what makes IsSpawnDialogShowing false
				// again.
				m_spawn_dialog.GetComponent<DialogBase>().on_destroy_event += on_spawn_dialog_destroyed_listener;
				return true;
			}
		}
		return false;
	}

	public void update_active_theme()
	{
		// If a theme was set previously, make sure that it gets removed immediately
		// so the UI doesn't show old data
		int old_active_theme = m_seasonal_content_active_theme.Value;

		hook_up_events();
		// Set which game is active (if any) so that the correct UI
		// can show up in the powerup timer dialog.
		m_seasonal_content_active_theme.Value = (int)ActiveTheme;

		// Compares against the value read before the overwrite, so the event fires only on a
		// change, e.g. when the date window closes and ActiveTheme becomes Invalid.
		if (on_active_seasonal_theme_changed_event != null && old_active_theme != m_seasonal_content_active_theme.Value)
		{
			on_active_seasonal_theme_changed_event();
		}
	}

	private void on_application_resume_listener(bool is_new_session)
	{
		if (is_new_session)
		{
			// If a theme was set previously, make sure that it gets removed immediately
			// so the UI doesn't show old data
			update_active_theme();
		}
	}

	private void on_seasonal_prize_spawned_listerner(string metric_id)
	{
		// A prize on the field blocks acquisition; the gutter and collection handlers re-enable it
		// while a theme is active.
		CanAcquireViaBoosts = false;
	}

	private void on_seasonal_prize_guttered_listener(string item)
	{
		CanAcquireViaBoosts = ActiveTheme != SeasonalContentThemeType.Invalid;
	}

	private void on_seasonal_prize_collected_listener(ItemCollectable item)
	{
		CanAcquireViaBoosts = ActiveTheme != SeasonalContentThemeType.Invalid;

		// GroupId must be the name of a SeasonalContentThemeType member, otherwise Enum.Parse
		// throws.
		SeasonalContentThemeType seasonal_content_type = (SeasonalContentThemeType)System.Enum.Parse(typeof(SeasonalContentThemeType), item.GroupId);
		m_current_seasonal_content = MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.get_specific_seasonal_content(seasonal_content_type);
		show_reward_game();
	}

	public void show_reward_game()
	{
		// Off the main screen nothing opens, but m_current_seasonal_content is kept, leaving
		// IsWaitingtoShowRewardGame true so the game can be shown later.
		if (Menus.CurrentScreen == ScreenType.Main && m_current_seasonal_content != null)
		{
			m_is_game_showing = true;
			GameObject dialog = m_current_seasonal_content.open_reward_game();
			dialog.GetComponent<DialogBase>().on_destroy_event += on_reward_dialog_destroyed_listener;
			// The sparkles and the machine pause are undone in
			// on_reward_dialog_destroyed_listener.
			MonoBehaviourSingleton<Menus>.Instance.DisableHUDSparkles = true;
			MachineProxy.CurrentMachine.pause(true);
		}
	}

	private void load()
	{
		LastSpawnDate = SaveSystemHelper.get_date(SEASONAL_CONTENT_DAILY_SPAWN_RESET_DATE_SAVE_KEY);

		// Save and load the state of the seasonal prize for the current game theme.
		SeasonalContentThemeType saved_theme_type = (SeasonalContentThemeType)SaveSystemHelper.get_int(SEASONAL_CONTENT_CURRENT_GAME_THEME_TYPE_SAVE_KEY, (int)SeasonalContentThemeType.Invalid);
		if (saved_theme_type != SeasonalContentThemeType.Invalid)
		{
			// A saved theme other than Invalid means a reward game had been chosen but not
			// finished, so its content reloads its own state.
			m_current_seasonal_content = MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.get_specific_seasonal_content(saved_theme_type);
			m_current_seasonal_content.load_game_state();
		}
	}

	private void save()
	{
		SaveSystemHelper.set_date(SEASONAL_CONTENT_DAILY_SPAWN_RESET_DATE_SAVE_KEY, LastSpawnDate);
		// Writes Invalid when no content is current, so the next load restores nothing.
		SaveSystemHelper.set_int(SEASONAL_CONTENT_CURRENT_GAME_THEME_TYPE_SAVE_KEY, (int)(m_current_seasonal_content != null ? m_current_seasonal_content.ThemeType : SeasonalContentThemeType.Invalid));
		// Save the state of the current seasonal prize.
		if (m_current_seasonal_content != null)
		{
			m_current_seasonal_content.save_game_state();
		}
	}

	private void on_before_save_listener()
	{
		save();
	}

	private void on_reward_dialog_destroyed_listener(DialogBase dialog)
	{
		// Clearing the content makes the next save store Invalid and turns
		// IsWaitingtoShowRewardGame false.
		m_current_seasonal_content = null;
		m_is_game_showing = false;
		MonoBehaviourSingleton<Menus>.Instance.DisableHUDSparkles = false;
		MachineProxy.CurrentMachine.pause(false);
	}

	private void on_spawn_dialog_destroyed_listener(DialogBase dialog)
	{
		m_spawn_dialog = null;
	}

	public void on_hardware_back_button_pressed()
	{
		if (IsSpawnDialogShowing)
		{
			MonoBehaviourSingleton<DialogManager>.Instance.close(m_spawn_dialog);
			// Dismissing with the back button still spawns the prize and restarts the cooldown,
			// exactly as the button would; the handler ignores the index and button it is passed.
			on_spawn_daily_seasonal_prize_clicked(0, null);
		}
	}
}

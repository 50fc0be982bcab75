/*
 * Shows one-time tutorial popups for the ghost hunt, the full moon mode and the daily gift button.
 * Each popup is gated by a saved PlayerPrefHelper flag, an ABVariables switch and the
 * TutorialPopup IgnorePlayerRedirects setting. init subscribes to coin, bonus-button and near-miss
 * events only while the matching flag is unsaved, and registers click handlers by string key;
 * Awake must have set the singleton first. A trigger waits a set delay, pauses the game with
 * Time.timeScale = 0 and creates the popup under this transform. Its click handler saves the flag,
 * removes the popup, resumes default game speed and detaches the listener that triggered it where
 * there is one.
 */
using UnityEngine;

public class HauntedTutorialManager : MonoBehaviourSingleton<HauntedTutorialManager>
{
	#region const
	/// <summary>
	/// Saved bool keys. Most are set to true when their tutorial is dismissed or skipped; the
	/// near-miss key is set by the first check_force_near_miss_tutorial call. init and the show
	/// methods read them to decide whether to go on.
	/// </summary>
	private const string GHOST_HUNT_COIN_BOX_TUTORIAL_SAVE_KEY	=	"Tutorial::GhostHuntCoinBox";
	private const string GHOST_HUNT_KEEP_PLAYING_TUTORIAL_SAVE_KEY		= "Tutorial::GhostHuntKeepPlaying";
	private const string FTUE_MOON_COIN_COLLECT_INDEX_SAVE_KEY	=	"Tutorial::MoonCoinCollectIndexKey";
	private const string FTUE_FULL_MOON_RARE_PRIZE_INDEX_SAVE_KEY	=	"Tutorial::FullMoonRarePrizeIndexKey";
	private const string FTUE_FULL_MOON_NEAR_MISS_TRIGGER_SAVE_KEY		=	"Tutorial::FullMoonNearMissTriggerKey";
	private const string FTUE_FULL_MOON_TIME_INDEX_SAVE_KEY		=	"Tutorial::FullMoonTimeIndexKey";
	private const string DAILY_GIFT_TUTORIAL_SAVE_KEY		=	"Tutorial::DailyGift";

	/// <summary>
	/// Metric ids passed to on_haunted_ftue_item_skipped_event when a full moon tutorial is marked
	/// done because full moon time was already bought.
	/// </summary>
	private const string FULL_MOON_COLLECTED_METRIC_ID			=	"FullMoonCollectedShown";
	private const string FULL_MOON_TRANSFORM_SHOWN_METRIC_ID		= "FullMoonTransformedShown";
	private const string FULL_MOON_ADD_TIME_SHOWN_METRIC_ID		= "FullMoonAddTimeShown";
	private const string GHOST_HUNT_COIN_BOX_METRIC_ID			= "GhostHuntGetCoinsShown";
	private const string GHOST_HUNT_KEEP_PLAYING_METRIC_ID		= "GhosthuntKeepPlayingShown";
	/// <summary>
	/// Coin GroupId values and button identifiers that the listeners compare against to pick out
	/// their own coin or button.
	/// </summary>
	private const string GHOST_COIN_GROUP_ID		=	"Ghost";
	private const string MOON_COIN_GROUP_ID			= "Moon";
	private const string DAILY_GIFT_BUTTON_ID		=	"DailyGift";
	private const string GHOST_COIN_BUTTON_ID		=	"GhostCoinBox";
	private const string GHOST_HUNT_REPLAY_BUTTON_ID		="Play";
	#endregion

	#region const
	/// <summary>
	/// Raised with a metric id when a full moon tutorial is marked done without being shown.
	/// </summary>
	public static event System.Action<string> on_haunted_ftue_item_skipped_event;


	#region serializable
	#region ghost hunt
	[SerializeField] ResourceID m_ghost_hunt_coin_box_tutorial_resource_id;
	/// <summary>
	/// Seconds between the trigger and the popup appearing, passed to GameHelper.wait_to_call.
	/// </summary>
	[SerializeField] float m_ghost_hunt_coin_box_tutorial_display_delay = 1.5f;
	[SerializeField] LeanplumResourceSelector m_ghost_hunt_keep_playing_tutorial;
	#endregion

	#region moon
	[SerializeField] ResourceID m_full_moon_coin_collect_tutorial_resource_id;
	[SerializeField] float m_full_moon_coin_collect_tutorial_display_delay = 1.5f;

	[SerializeField] ResourceID m_full_moon_rare_prize_tutorial_resource_id;
	[SerializeField] float m_full_moon_rare_prize_tutorial_display_delay = 1.5f;

	[SerializeField] ResourceID m_full_moon_more_time_tutorial_resource_id;
	/// <summary>
	/// No initializer, so this delay is 0 unless it is set in the inspector.
	/// </summary>
	[SerializeField] float m_full_moon_more_time_tutorial_display_delay;

	/// <summary>
	/// Seconds that the moon coin and rare prize popups ignore clicks after appearing; Update
	/// counts this down.
	/// </summary>
	[SerializeField] float m_tutorial_dismiss_delay = 1f;
	#endregion

	#region daily gift
	[SerializeField] ResourceID m_daily_gift_tutorial_resource_id;
	[SerializeField] float m_daily_gift_tutorial_display_delay = 1f;
	#endregion
	#endregion

	#region private
	/// <summary>
	/// Popup instances created through ResourceManager, kept so that the click handlers can destroy
	/// them.
	/// </summary>
	private GameObject m_ghost_hunt_coin_box_tutorial;

	private GameObject m_moon_coin_collect_tutorial;
	private GameObject m_full_moon_rare_prize_tutorial;
	private GameObject m_full_moon_more_time_tutorial;
	private GameObject m_daily_gift_tutorial;

	/// <summary>
	/// Remaining seconds before a moon coin or rare prize popup accepts a click; both popups share
	/// this value.
	/// </summary>
	private float m_time_to_dismissable;

	/// <summary>
	/// Guards against scheduling the matching coin popup a second time.
	/// </summary>
	private bool m_showing_ghost_coin_tutorial;
	private bool m_showing_moon_coin_tutorial;
	#endregion
	#endregion

	#region public
	/// <summary>
	/// Subscribes each one-time listener only while its saved flag is still false, so finished
	/// tutorials attach nothing on later launches. The click callbacks are registered under fixed
	/// string keys, which must match the keys used to invoke them through DefaultCallbackRegistry.
	/// </summary>
	public void init()
	{
		if(PlayerPrefHelper.load_bool(GHOST_HUNT_COIN_BOX_TUTORIAL_SAVE_KEY, false) == false)
		{
			CoinManager.on_coin_collected_event				+=	on_ghost_coin_collected_listener;
		}

		if(PlayerPrefHelper.load_bool(FTUE_MOON_COIN_COLLECT_INDEX_SAVE_KEY, false) == false)
		{
			CoinManager.on_coin_collected_event				+=	on_moon_coin_collected_listener;
		}

		if(PlayerPrefHelper.load_bool(DAILY_GIFT_TUTORIAL_SAVE_KEY, false) == false)
		{
			BonusItemSlideInButtonsManager.on_bonus_button_shown_event += on_bonus_button_shown_listener;
		}

		if(PlayerPrefHelper.load_bool(FTUE_FULL_MOON_RARE_PRIZE_INDEX_SAVE_KEY, false) == false)
		{
			FullMoonMode.on_near_miss_rare_prize_event		+=	on_near_miss_rare_prize_listener;
		}

		DefaultCallbackRegistry.Instance.register_callback("HauntedTutorialManager.OnGhostHuntKeepPlayingTutorialClicked", 			on_ghost_hunt_keep_playing_tutorial_clicked);
		DefaultCallbackRegistry.Instance.register_callback("HauntedTutorialManager.OnMoonCoinCollectTutorialClicked",	on_moon_coin_collect_tutorial_clicked);
		DefaultCallbackRegistry.Instance.register_callback("HauntedTutorialManager.OnFullMoonRarePrizeTutorialClicked",	on_full_moon_rare_prize_tutorial_clicked);
		DefaultCallbackRegistry.Instance.register_callback("HauntedTutorialManager.OnFullMoonTimeTutorialClicked",	on_full_moon_time_tutorial_clicked);
		
		// Publishes the A/B keep-playing text as a named string so it can be read by that key.
		NamedValueRegistry.Root.set_string("HauntedTutorialManager.KeeypPlayingText", ABVariables.GHOST_HUNT_KEEP_PLAYING_TUTORIAL_TEXT.Value);
	}
	#endregion

	#region unity
	private void Update()
	{
		// Counts down with unscaled time because the popups set Time.timeScale to 0, which would
		// leave scaled delta time at zero and freeze the countdown. Example: with the 1 s default
		// at 60 fps, about 60 frames pass before a click is accepted.
		if(m_time_to_dismissable > 0f)
		{
			m_time_to_dismissable	-=	Time.unscaledDeltaTime;
		}
	}
	#endregion

	#region listeners
	//Show ghost tutorial.
	private void on_ghost_coin_collected_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
	{
		if(m_showing_ghost_coin_tutorial == true)
			return;

		if(MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
			return;

		if(coin.GroupId != GHOST_COIN_GROUP_ID)
			return;
		
		if(ABVariables.GHOST_COIN_BOX_TUTORIAL_ENABLED.Value == false)
			return;

		// Requires at least one completed ghost hunt, so a coin collected before any hunt is
		// finished is ignored.
		if(MiniGameGhostHunt.Instance.TotalTimesCompleted < 1)
			return;

		// Rechecked here because the listener stays subscribed until the popup is dismissed.
		if(PlayerPrefHelper.load_bool(GHOST_HUNT_COIN_BOX_TUTORIAL_SAVE_KEY, false) == true)
			return;

		// Set before waiting, so coins collected during the delay return early instead of queueing
		// another popup.
		m_showing_ghost_coin_tutorial	=	true;

		GameHelper.wait_to_call(this, () =>
			{
				Time.timeScale = 0f;
				m_ghost_hunt_coin_box_tutorial = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_ghost_hunt_coin_box_tutorial_resource_id, transform);
				// The dismissal listener is attached only once the popup exists, so earlier
				// presses of the coin box do nothing here.
				BonusItemButton.s_on_button_pressed_event += on_ghost_coin_button_pressed;
			},
			m_ghost_hunt_coin_box_tutorial_display_delay);
	}

	//Dismissing GHOST tutorial.
	private void on_ghost_coin_button_pressed(string identifier, string source)
	{
		// Other bonus buttons pass through without dismissing the popup.
		if(identifier != GHOST_COIN_BUTTON_ID)
		{
			return;
		}
		
		// Detaching first keeps later presses from running the dismissal again.
		BonusItemButton.s_on_button_pressed_event -= on_ghost_coin_button_pressed;
		m_showing_ghost_coin_tutorial = false;
		
		PlayerPrefHelper.save_bool(GHOST_HUNT_COIN_BOX_TUTORIAL_SAVE_KEY, true);
		Destroy(m_ghost_hunt_coin_box_tutorial);
		MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
		// Drops the coin listener, since the saved flag would stop every later call anyway.
		CoinManager.on_coin_collected_event				-=	on_ghost_coin_collected_listener;
	}

	//Show Keep playing tutorial.
	public void try_show_ghost_hunt_keep_playing_tutorial()
	{
		if(MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
			return;

		if(ABVariables.GHOST_HUNT_KEEP_PLAYING_TUTORIAL_ENABLED.Value == false)
			return;

		if(PlayerPrefHelper.load_bool(GHOST_HUNT_KEEP_PLAYING_TUTORIAL_SAVE_KEY, false) == true)
			return;

		MiniGameGhostHunt.on_ghost_hunt_button_pressed_event += on_ghost_hunt_button_pressed_listener;
		Time.timeScale = 0f;
		m_ghost_hunt_keep_playing_tutorial.Loader.load();
	}
	private void on_ghost_hunt_button_pressed_listener(string button, bool double_points_active, string last_ghost_value)
	{
		// This is a substring match, so any button name that contains "Play", such as "PlayAgain",
		// resolves the tutorial.
		if(button.Contains(GHOST_HUNT_REPLAY_BUTTON_ID))
		{
			resolve_ghost_hunt_keep_playing_tutorial();
		}
	}


	private void on_ghost_hunt_keep_playing_tutorial_clicked(int index, GameObject button)
	{
		resolve_ghost_hunt_keep_playing_tutorial();
	}

	/// <summary>
	/// Shared by both dismissal paths; once it runs, ghost hunt button presses no longer reach this
	/// class.
	/// </summary>
	private void resolve_ghost_hunt_keep_playing_tutorial()
	{
		MiniGameGhostHunt.on_ghost_hunt_button_pressed_event -= on_ghost_hunt_button_pressed_listener;
		PlayerPrefHelper.save_bool(GHOST_HUNT_KEEP_PLAYING_TUTORIAL_SAVE_KEY, true);
		m_ghost_hunt_keep_playing_tutorial.Loader.unload();
		MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
	}

	private void on_moon_coin_collected_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
	{
		if(m_showing_moon_coin_tutorial == true)
			return;

		if(MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
			return;

		if(coin.GroupId != MOON_COIN_GROUP_ID)
			return;

		if(ABVariables.MOON_COIN_TUTORIAL_ENABLED.Value == false)
			return;

		if(PlayerPrefHelper.load_bool(FTUE_MOON_COIN_COLLECT_INDEX_SAVE_KEY, false) == true)
			return;
		
		// Players who already bought full moon time skip this tutorial: the flag is saved and the
		// skip event reports the metric, so later coins stop at the check above.
		if(MonoBehaviourSingleton<FullMoonMode>.Instance.HasPurchasedFullMoonTime)
		{
			PlayerPrefHelper.save_bool(FTUE_MOON_COIN_COLLECT_INDEX_SAVE_KEY, true);
			on_haunted_ftue_item_skipped_event(FULL_MOON_COLLECTED_METRIC_ID);
			return;
		}

		m_showing_moon_coin_tutorial = true;
		GameHelper.wait_to_call(this, () =>
			                        {
										// Starts the click lock at the moment the popup appears.
										m_time_to_dismissable				=	m_tutorial_dismiss_delay;
										Time.timeScale = 0f;
										m_moon_coin_collect_tutorial = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_full_moon_coin_collect_tutorial_resource_id, transform);

									},
									m_full_moon_coin_collect_tutorial_display_delay);
	}

	/// <summary>
	/// Public entry point with the same gates as the listeners. No event listener is involved, so
	/// dismissing it only saves the flag, destroys the popup and resumes.
	/// </summary>
	public void try_show_full_moon_more_time_tutorial()
	{
		if(MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
			return;

		if(ABVariables.FULL_MOON_TIME_TUTORIAL_ENABLED.Value == false)
			return;

		if(PlayerPrefHelper.load_bool(FTUE_FULL_MOON_TIME_INDEX_SAVE_KEY, false) == true)
			return;

		if(MonoBehaviourSingleton<FullMoonMode>.Instance.HasPurchasedFullMoonTime)
		{
			PlayerPrefHelper.save_bool(FTUE_FULL_MOON_TIME_INDEX_SAVE_KEY, true);
			on_haunted_ftue_item_skipped_event(FULL_MOON_ADD_TIME_SHOWN_METRIC_ID);
			return;
		}

		GameHelper.wait_to_call(this, () =>
			                        {
										Time.timeScale = 0f;
										m_full_moon_more_time_tutorial = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_full_moon_more_time_tutorial_resource_id, transform);

									},
									m_full_moon_more_time_tutorial_display_delay);
	}


	/// <summary>
	/// Returns the A/B force-rare switch only while the saved flag is unset, and writes the flag on
	/// that call, so every later call returns false. Example: with the switch on, the first call
	/// gives true and the next gives false.
	/// </summary>
	public bool check_force_near_miss_tutorial()
	{
		bool result	=	false;

		if(PlayerPrefHelper.load_bool(FTUE_FULL_MOON_NEAR_MISS_TRIGGER_SAVE_KEY, false) == false)
		{
			result =	ABVariables.FULL_MOON_TUTORIAL_FORCE_RARE_ENABLED.Value;
			PlayerPrefHelper.save_bool(FTUE_FULL_MOON_NEAR_MISS_TRIGGER_SAVE_KEY, true);
		}
		return result;
	}

	/// <summary>
	/// Subscribed by init. Shows the rare prize popup after its delay, unless the player already
	/// has full moon time, in which case the tutorial is marked skipped.
	/// </summary>
	public void on_near_miss_rare_prize_listener(ItemTypePrize the_new_prize)
	{
		if(MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
			return;

		if(ABVariables.FULL_MOON_RARE_PRIZE_TUTORIAL_ENABLED.Value == false)
			return;

		if(PlayerPrefHelper.load_bool(FTUE_FULL_MOON_RARE_PRIZE_INDEX_SAVE_KEY, false) == true)
			return;

		if(MonoBehaviourSingleton<FullMoonMode>.Instance.HasPurchasedFullMoonTime)
		{
			PlayerPrefHelper.save_bool(FTUE_FULL_MOON_RARE_PRIZE_INDEX_SAVE_KEY, true);
			on_haunted_ftue_item_skipped_event(FULL_MOON_TRANSFORM_SHOWN_METRIC_ID);
			return;
		}

		GameHelper.wait_to_call(this, () =>
			                        {
										Time.timeScale = 0f;
										m_time_to_dismissable				=	m_tutorial_dismiss_delay;
										m_full_moon_rare_prize_tutorial = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_full_moon_rare_prize_tutorial_resource_id, transform);
			                        },
			                        m_full_moon_rare_prize_tutorial_display_delay);
	}

	/// <summary>
	/// Ignores clicks while m_time_to_dismissable is still positive, so a tap just as the popup
	/// appears does not dismiss it.
	/// </summary>
	private void on_moon_coin_collect_tutorial_clicked(int index, GameObject button)
	{
		if(m_time_to_dismissable > 0f)
			return;

		PlayerPrefHelper.save_bool(FTUE_MOON_COIN_COLLECT_INDEX_SAVE_KEY, true);
		Destroy(m_moon_coin_collect_tutorial);
		MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
		CoinManager.on_coin_collected_event				-=	on_moon_coin_collected_listener;
	}

	/// <summary>
	/// Uses the same click lock as the moon coin popup. Once a click is accepted, it removes the
	/// near-miss listener so the popup cannot be scheduled again.
	/// </summary>
	private void on_full_moon_rare_prize_tutorial_clicked(int index, GameObject button)
	{
		if(m_time_to_dismissable > 0f)
			return;

		PlayerPrefHelper.save_bool(FTUE_FULL_MOON_RARE_PRIZE_INDEX_SAVE_KEY, true);
		Destroy(m_full_moon_rare_prize_tutorial);
		MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
		FullMoonMode.on_near_miss_rare_prize_event -= on_near_miss_rare_prize_listener;
	}

	/// <summary>
	/// Dismisses on the first click, with no m_time_to_dismissable check.
	/// </summary>
	private void on_full_moon_time_tutorial_clicked(int index, GameObject button)
	{
		PlayerPrefHelper.save_bool(FTUE_FULL_MOON_TIME_INDEX_SAVE_KEY, true);
		Destroy(m_full_moon_more_time_tutorial);
		MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
	}

	//Show daily gift tutorial
	public void on_bonus_button_shown_listener(string button_identifier)
	{
		if(button_identifier != DAILY_GIFT_BUTTON_ID)
			return;

		if(MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects)
			return;

		if(PlayerPrefHelper.load_bool(DAILY_GIFT_TUTORIAL_SAVE_KEY, false) == true)
			return;

		GameHelper.wait_to_call(this, () =>
			{
				Time.timeScale = 0f;
				m_daily_gift_tutorial = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_daily_gift_tutorial_resource_id, transform);
			},
			m_daily_gift_tutorial_display_delay);
		
		DailyGiftSystem.on_daily_gift_button_clicked_event += on_daily_gift_button_clicked_listener;
	}

	//Dismissing daily gift tutorial
	private void on_daily_gift_button_clicked_listener()
	{
		// Removing the bonus-button listener stops the popup from being scheduled again when the
		// button slides in later.
		BonusItemSlideInButtonsManager.on_bonus_button_shown_event -= on_bonus_button_shown_listener;
		PlayerPrefHelper.save_bool(DAILY_GIFT_TUTORIAL_SAVE_KEY, true);
		Destroy(m_daily_gift_tutorial);
		MonoBehaviourSingleton<Main>.Instance.GameSpeed.resume_default_game_speed();
	}
	#endregion

	#region unity
	/// <summary>
	/// Registers the singleton; init and the public show methods are reached through Instance after
	/// this.
	/// </summary>
	private void Awake()
	{		
		MonoBehaviourSingleton<HauntedTutorialManager>.Instance = this;
	}
	#endregion
}

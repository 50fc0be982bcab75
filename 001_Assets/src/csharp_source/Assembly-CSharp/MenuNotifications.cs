/*
 * Keeps one badge count for the menu button by summing per-feature notification flags and a shop
 * counter, all stored in the root named-value registry. init must run before anything counts: it
 * reads cooldown lengths from ABVariables, creates the registry values and timers, subscribes to
 * feature events and seeds every flag from current game state. Event listeners then update single
 * flags, and each change recomputes the total through refresh_menu_button_notification_counter.
 * Clicking the daily gift, shop or free-coins entry clears that badge and arms a one-shot cooldown
 * timer, ticked in Update, after which the badge is re-derived from live state.
 */
using UnityEngine;

public class MenuNotifications : MonoBehaviourSingleton<MenuNotifications> {

	/// <summary>
	/// Created in init with null arguments and armed on each click through init_one_shot_timer;
	/// Update skips them while they are still null before init.
	/// </summary>
	Timer m_daily_gift_notification_cooldown_timer; 
	Timer m_shop_notification_cooldown_timer; 
	Timer m_free_coins_notification_cooldown_timer; 

	/// <summary>
	/// These 300-second defaults only hold until init overwrites them from ABVariables.
	/// </summary>
	float m_daily_gift_notification_cooldown_in_seconds = 300f;
	float m_shop_notification_cooldown_in_seconds       = 300f;
	float m_free_coins_notification_cooldown_in_seconds = 300f;
	/// <summary>
	/// While false, the IsFreeCoinsNotificationVisible setter drops every write, so highlight
	/// events during the free-coins cooldown cannot bring the badge back.
	/// </summary>
	bool m_free_coins_cooldown_expired                  = true;

	
	/// <summary>
	/// Registry-backed values that stay null until init creates them, so the properties and
	/// listeners below must not run earlier.
	/// </summary>
	NamedValueInt   m_menu_notifications_Counter;
	NamedValueBool   m_is_machine_two_notification_visible;
	NamedValueBool   m_is_machine_one_notification_visible;
	NamedValueBool   m_is_treasure_notification_visible;
	NamedValueInt m_shop_notification_counter;

	NamedValueBool m_is_daily_gift_notification_visible;
	NamedValueBool m_is_free_coins_notification_visible;

	bool m_is_initialized;

	public bool IsMachineTwoNotificationVisible     { get {return m_is_machine_two_notification_visible.Value; } }

	/// <summary>
	/// Setting this also recomputes the total menu badge count.
	/// </summary>
	bool IsDailyGiftNotificationVisible
	{
		get
		{
			return m_is_daily_gift_notification_visible.Value;
		}

		set
		{
			m_is_daily_gift_notification_visible.Value = value;
			refresh_menu_button_notification_counter();
		}
	}

	bool IsFreeCoinsNotificationVisible
	{
		get
		{
			return m_is_free_coins_notification_visible.Value;
		}

		set
		{
			if (m_free_coins_cooldown_expired == true)
			{
				m_is_free_coins_notification_visible.Value = value;
				refresh_menu_button_notification_counter();
			}
		}
	}

	int ShopNotificationCounter
	{
		get
		{
			return m_shop_notification_counter.Value;
		}

		set
		{
			m_shop_notification_counter.Value = value;
			refresh_menu_button_notification_counter();
		}
	}

	/// <summary>
	/// Subscribes every listener with +=, so a second call would register each one again.
	/// </summary>
	public void init()
	{
		m_daily_gift_notification_cooldown_in_seconds = ABVariables.TOAST_NOTIFICATION_BADGE_DAILY_GIFT_COOLDOWN.Value;
		m_shop_notification_cooldown_in_seconds = ABVariables.TOAST_NOTIFICATION_BADGE_SHOP_COOLDOWN.Value;
		m_free_coins_notification_cooldown_in_seconds = ABVariables.TOAST_NOTIFICATION_BADGE_FREE_COINS_COOLDOWN.Value;
		
		m_menu_notifications_Counter = NamedValueRegistry.Root.set_int("HUD.MenuNotifications", 0);
		
		m_is_treasure_notification_visible = NamedValueRegistry.Root.set_bool("ScreenMenu.IsTreasureNotificationVisible", false);
		m_is_daily_gift_notification_visible = NamedValueRegistry.Root.set_bool("ScreenMenu.IsDailyGiftNotificationVisible", false);
		m_is_machine_two_notification_visible = NamedValueRegistry.Root.set_bool("ScreenMenu.IsMachineTwoNotificationVisible", false);
		m_is_machine_one_notification_visible = NamedValueRegistry.Root.set_bool("ScreenMenu.IsMachineOneNotificationVisible", false);
		m_shop_notification_counter = NamedValueRegistry.Root.set_int("ScreenMenu.ShopNotificationCounter", 0);
		m_is_free_coins_notification_visible = NamedValueRegistry.Root.set_bool("ScreenMenu.IsFreeCoinsNotificationVisible", false);
		
		m_daily_gift_notification_cooldown_timer = new Timer(null, null);
		m_shop_notification_cooldown_timer = new Timer(null, null);
		m_free_coins_notification_cooldown_timer = new Timer(null, null);

		Machine.on_machine_highlight_updated_event += on_machine_highlight_updated_listener;
		ShopManager.on_shop_status_updated_event += on_shop_status_updated_listener;
		DailyGiftSystem.on_daily_gift_button_clicked_event += on_daily_gift_button_clicked_listener;
		DialogShop.on_shop_opened_event += on_shop_opened_listener;
		Menus.on_free_coins_button_clicked_event += on_free_coins_button_clicked_listener;
		CoinManager.on_free_coins_button_highlight_updated_event += on_free_coins_button_highlight_updated_listener;
		DailyGiftSystem.on_daily_gift_status_updated_event += on_daily_gift_status_updated_listener;
		KompuGacha.on_treasure_highlight_status_updated_event += on_treasure_highlight_status_updated_listener;
		
		// Set before seeding because refresh_menu_button_notification_counter returns early while
		// this is false, and the seeded total would otherwise never be published.
		m_is_initialized = true;
		initialize_menu_button_notification_counter();
	}
	
	private void initialize_menu_button_notification_counter()
	{

		// Writes go straight to .Value instead of through the properties, so there is no recount
		// per flag; a single refresh at the end sums everything.
		m_is_daily_gift_notification_visible.Value = MonoBehaviourSingleton<DailyGiftSystem>.Instance.IsGiftAvailable;

		// Example: a sale enabled and an offer active give a shop count of 2; neither gives 0.
		m_shop_notification_counter.Value = (MonoBehaviourSingleton<ShopManager>.Instance.IsSaleEnabled ? 1 : 0)
		                          + (MonoBehaviourSingleton<OfferPackManager>.Instance.IsOfferActive ? 1 : 0);

		//FOR INITIAL LOAD
		m_is_machine_one_notification_visible.Value = m_is_machine_two_notification_visible.Value;
		// The badge shows when coins are at or below the threshold; with a threshold of 100, 100
		// coins shows it and 101 does not.
		m_is_free_coins_notification_visible.Value = MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins <= ABVariables.FREE_COINS_HIGHLIGHT_THRESHOLD.Value; 
		m_is_treasure_notification_visible.Value = MonoBehaviourSingleton<KompuGacha>.Instance.CanTradeIn;

		refresh_menu_button_notification_counter();
	}

	private void on_treasure_highlight_status_updated_listener(bool value)
	{
		m_is_treasure_notification_visible.Value = value;
		refresh_menu_button_notification_counter();
	}


	/// <summary>
	/// Both machine flags always take the same value here, and the total counts them as one badge.
	/// </summary>
	private void on_machine_highlight_updated_listener( bool value )
	{
		m_is_machine_one_notification_visible.Value = value;
		m_is_machine_two_notification_visible.Value = value;
		
		refresh_menu_button_notification_counter();
	}

	private void on_daily_gift_status_updated_listener(bool value)
	{
		IsDailyGiftNotificationVisible = value;
	}

	private void on_free_coins_button_highlight_updated_listener(bool value)
	{
		IsFreeCoinsNotificationVisible = value;
	}

	/// <summary>
	/// Returns without effect before init. The total is the gift flag (0 or 1), the shop counter,
	/// one for either machine flag, plus free coins and treasure; for example gift available, sale
	/// only and low coins give 1 + 1 + 1 = 3.
	/// </summary>
	public void refresh_menu_button_notification_counter()
	{
		if (m_is_initialized == false)
		{
			return;
		}

		int menu_notification_counter = 0;
		menu_notification_counter += m_is_daily_gift_notification_visible.Value ? 1 : 0;
		menu_notification_counter += m_shop_notification_counter.Value;

		//NOTIFICATION IS LUCK OR PLAYALL
		menu_notification_counter += (m_is_machine_two_notification_visible.Value || m_is_machine_one_notification_visible.Value) ? 1 : 0;
		menu_notification_counter += m_is_free_coins_notification_visible.Value ? 1 : 0;
		menu_notification_counter += m_is_treasure_notification_visible.Value ? 1 : 0;
		
		m_menu_notifications_Counter.Value = menu_notification_counter;
	}

	/// <summary>
	/// Rebuilds the shop count from live sale and offer state; it also serves as the shop cooldown
	/// callback.
	/// </summary>
	private void on_shop_status_updated_listener()
	{
		ShopNotificationCounter = (MonoBehaviourSingleton<ShopManager>.Instance.IsSaleEnabled ? 1 : 0)
		                          + (MonoBehaviourSingleton<OfferPackManager>.Instance.IsOfferActive ? 1 : 0);
	}

	/// <summary>
	/// Hides the gift badge and arms the cooldown; when it fires, the badge returns only if a gift
	/// is still available.
	/// </summary>
	private void on_daily_gift_button_clicked_listener()
	{
		IsDailyGiftNotificationVisible = false;
		m_daily_gift_notification_cooldown_timer.init_one_shot_timer(m_daily_gift_notification_cooldown_in_seconds, on_daily_gift_notification_cooldown_listener);
		m_daily_gift_notification_cooldown_timer.reset(0f);
	}
	
	private void on_daily_gift_notification_cooldown_listener()
	{
		IsDailyGiftNotificationVisible = MonoBehaviourSingleton<DailyGiftSystem>.Instance.IsGiftAvailable;
	}

	/// <summary>
	/// Opening the shop zeroes the shop count; after the cooldown it is rebuilt from current sale
	/// and offer state.
	/// </summary>
	private void on_shop_opened_listener()
	{
		ShopNotificationCounter = 0;
		
		m_shop_notification_cooldown_timer.init_one_shot_timer(m_shop_notification_cooldown_in_seconds, on_shop_notification_cooldown_listener);
		m_shop_notification_cooldown_timer.reset(0f);
	}

	private void on_shop_notification_cooldown_listener()
	{
		on_shop_status_updated_listener();
	}

	private void on_free_coins_button_clicked_listener()
	{
		// The badge is cleared before the expired flag goes false, because the setter ignores
		// writes once it is false.
		IsFreeCoinsNotificationVisible = false;
		m_free_coins_cooldown_expired = false;
		m_free_coins_notification_cooldown_timer.init_one_shot_timer(m_free_coins_notification_cooldown_in_seconds, on_free_coins_notification_cooldown_listener);
		m_free_coins_notification_cooldown_timer.reset(0f);
	}
	
	/// <summary>
	/// The expired flag must be set first so that the setter accepts the recomputed value.
	/// </summary>
	private void on_free_coins_notification_cooldown_listener()
	{
		m_free_coins_cooldown_expired = true;
		IsFreeCoinsNotificationVisible = MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins <= ABVariables.FREE_COINS_HIGHLIGHT_THRESHOLD.Value;
	}

	/// <summary>
	/// Cooldowns advance only here, so they progress only while this component receives Update.
	/// </summary>
	private void Update()
	{		
		if (m_daily_gift_notification_cooldown_timer != null)
		{
			m_daily_gift_notification_cooldown_timer.update();
		}

		if (m_shop_notification_cooldown_timer != null)
		{
			m_shop_notification_cooldown_timer.update();			
		}

		if (m_free_coins_notification_cooldown_timer != null)
		{
			m_free_coins_notification_cooldown_timer.update();			
		}
	}

	/// <summary>
	/// Registers this component as the singleton instance; init is separate and must still be
	/// called.
	/// </summary>
	private void Awake()
	{
		Instance = this;
	}
}

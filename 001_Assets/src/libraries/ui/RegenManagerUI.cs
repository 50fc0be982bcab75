/*
 * Publishes coin-regeneration status as named values for the UI to bind to. init creates the
 * values in NamedValueRegistry.Root, stores the managers and subscribes to regen-timer,
 * offline-regen and coins-added events. It also fills the expected-time text once, so the text is
 * set before any event arrives. Every later update comes from those events.
 */
using UnityEngine;

public class RegenManagerUI : MonoBehaviourSingleton<RegenManagerUI>
{
	private RegenManager m_regen_manager;
	private CoinManager m_coin_manager;

	private NamedValueString m_regen_limit_text;
	private NamedValueString m_offline_regen_rate_text;
	private NamedValueString m_expected_regen_time_text;
	private NamedValueInt m_coin_regen_seconds_remaining;
	private NamedValueString m_online_regen_rate_text;
	private NamedValueString m_coins_regenerated_text;

	public void init(RegenManager regen_manager, CoinManager coin_manager)
	{
		m_regen_manager = regen_manager;
		m_coin_manager = coin_manager;

		// Each value is registered with an empty or zero default, and the returned handle is kept
		// so later updates only assign Value.
		m_coin_regen_seconds_remaining = NamedValueRegistry.Root.set_int("RegenManagerUI.CoinRegenSecondsRemaining", 0);
		m_expected_regen_time_text = NamedValueRegistry.Root.set_string("RegenManagerUI.ExpectedRegenTimeText", string.Empty);
		m_regen_limit_text = NamedValueRegistry.Root.set_string("RegenManagerUI.RegenLimitText", string.Empty);
		m_offline_regen_rate_text = NamedValueRegistry.Root.set_string("RegenManagerUI.OfflineRegenRateText", string.Empty);
		m_online_regen_rate_text = NamedValueRegistry.Root.set_string("RegenManagerUI.OnlineRegenRateText", string.Empty);
		m_coins_regenerated_text = NamedValueRegistry.Root.set_string("RegenManagerUI.CoinsRegeneratedText", string.Empty);

		m_regen_manager.on_offline_regen_event += update_regen_while_offline_info;
		CoinManager.on_coins_added_event += on_coins_added_listener;
		m_regen_manager.on_regen_timer_update_event += update_regen_timer;
		// Filled now so the expected-time text is correct before the first coins-added event.
		update_offline_time_to_regen_info();
	}

	private void update_regen_timer(int time)
	{
		m_coin_regen_seconds_remaining.Value = time;
	}

	private void on_coins_added_listener(int playercoins, int delta, PlayerResourceChangeSource source)
	{
		update_offline_time_to_regen_info();
	}

	private void update_offline_time_to_regen_info()
	{
		// When fewer than one coin remains to reach the limit, the text is cleared instead of
		// showing a time.
		if (m_regen_manager.CoinsToMaxRegen < 1)
		{
			m_expected_regen_time_text.Value = string.Empty;
			return;
		}

		// The "h:mm tt" format gives a 12-hour clock time with an AM/PM marker, such as 3:05 PM.
		m_expected_regen_time_text.Value = "You will have\n" + m_regen_manager.RegenLimit.ToString() + " Coins\nat " + m_regen_manager.time_to_max_regen_offline().ToString("h:mm tt");
	}

	public void update_regen_while_offline_info(int regened_coins)
	{
		// Rates above Utility.SECONDS_PER_MINUTE are shown in minutes, and smaller rates in
		// seconds.
		if (m_regen_manager.OfflineRegenRate > Utility.SECONDS_PER_MINUTE)
		{
			m_offline_regen_rate_text.Value = (m_regen_manager.OfflineRegenRate / Utility.SECONDS_PER_MINUTE).ToString() + " Minutes";
		}
		else
		{
			m_offline_regen_rate_text.Value = m_regen_manager.OfflineRegenRate.ToString() + " Seconds";
		}

		m_online_regen_rate_text.Value = m_regen_manager.OnlineRegenRate.ToString() + " Seconds";
		// A limit of 1 reads "1 Coin"; any other value takes the plural.
		m_regen_limit_text.Value = m_regen_manager.RegenLimit.ToString() + (m_regen_manager.RegenLimit == 1 ? " Coin" : " Coins");

		// Zero coins gained while the player already holds at least the limit means regeneration
		// was capped, so the explanatory message is shown instead of "gained 0 Coins".
		if (regened_coins == 0 && m_coin_manager.PlayerCoins >= m_regen_manager.RegenLimit)
		{
			m_coins_regenerated_text.Value = "You already have\nmore coins than the Coin\nRegeneration Limit.";
		}
		else
		{
			m_coins_regenerated_text.Value = "While you were offline\nyou gained " + regened_coins.ToString();
			m_coins_regenerated_text.Value += (regened_coins == 1) ? " Coin." : " Coins.";
		}

		// Lastly, make sure to enter the Welcome Screen when getting some regen while offline.
		if (regened_coins > 0 && !Mathf.Approximately(Time.timeScale, 0.0f))
		{
			Menus.set_screen(ScreenType.Welcome, false);
		}
	}

	private void Awake()
	{
		Instance = this;
	}
}

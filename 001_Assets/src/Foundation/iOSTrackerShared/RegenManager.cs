/*
 * Hands out coins over time, up to a cap. Once init has run, a coroutine adds one coin per online
 * interval while the game runs. On each application resume, it grants the coins earned since the
 * logoff time in one lump. The intervals and the cap combine AB-variable base values with
 * BonusSystem modifiers, and the cap also adds the level bonus. RegenLimit reads the
 * LevelBonusManager passed to init, so init must run before anything uses the cap. Two events
 * report the countdown and the offline grant.
 */
using UnityEngine;
using System.Collections;

public class RegenManager : MonoBehaviourSingleton<RegenManager>
{
	public const int HIDE_TIMER_TEXT_DEFAULT = -1;

	private LevelBonusManager m_level_bonus_manager;
	
	/// <summary>
	/// This contains the int amount of coins that were 'granted' to the player while away from the game. Will be 0 when no coins have changed.
	/// </summary>
	public event System.Action<int /*coins_regenerated_offline*/> on_offline_regen_event;
    public event System.Action<int /*timer_countdown_text*/> on_regen_timer_update_event;
	
	public int OfflineRegenRate
	{
		get
		{
			// The bonus lowers the interval, and the floor of 1 keeps the later division and
			// modulo away from zero or a negative divisor.
			int delta = ABVariables.OFFLINE_REGEN_BASE_SECONDS.Value - MonoBehaviourSingleton<BonusSystem>.Instance.CoinRegenRateOfflineSeconds.Value;
			return Mathf.Max(delta, 1);
		}
	}

	public int OnlineRegenRate
	{
		get
		{
			return Mathf.Max(ABVariables.ONLINE_REGEN_BASE_SECONDS.Value - MonoBehaviourSingleton<BonusSystem>.Instance.CoinRegenRateOnlineSeconds.Value, 1);
		}
	}
	
	public int RegenLimit
	{
		get
		{ 
			return Mathf.Max(ABVariables.REGEN_LIMIT_BASE.Value + 
				MonoBehaviourSingleton<BonusSystem>.Instance.CoinRegenLimit.Value + 
				m_level_bonus_manager.RegenLimitBonus, 1);
		}
	}
	
	public int CoinsToMaxRegen
	{
		// The gap between the cap and the player's coins, never negative; for example, a cap of 10
		// with 12 coins gives 0.
		get { return Mathf.Max(0, RegenLimit - MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins); }
	}
	
	private void Awake()
	{
		Instance = this;
	}
	
	public void init(LevelBonusManager level_bonus_manager)
	{
		m_level_bonus_manager = level_bonus_manager;
		
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		
		StartCoroutine(regenerate_coins());
	}
	
	public System.DateTime time_to_max_regen_offline()
	{
		// The result is rounded up to whole minutes and counted from local time.
		float minutes = OfflineRegenRate / Utility.SECONDS_PER_MINUTE * CoinsToMaxRegen;
		return System.DateTime.Now.AddMinutes(Mathf.CeilToInt(minutes));
	}
	
	private void on_application_resume_listener(bool start_new_session)
	{
		handle_offline_item_regen();
	}
	
	public void handle_offline_item_regen()
	{
		int num_items_regenerated = 0;
		
		if (MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins < RegenLimit)
		{
			num_items_regenerated = num_items_regenerated_while_offline();

			if (num_items_regenerated > 0)
            {
                MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(num_items_regenerated,
                                                                                PlayerResourceChangeSource.RegenOffline);
			}
		}
		
		// Fires even when nothing was granted, passing 0.
		if(on_offline_regen_event != null)
		{
			on_offline_regen_event(num_items_regenerated);
		}
	}

    public int num_items_regenerated_while_offline()
    {
        if (OfflineRegenRate == 0)
        {
            return 0;
        }
        
        int current_coins = MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins;
		if (current_coins >= RegenLimit)
		{
			return 0;
		}
		
        // Need to know what the logged off time for the last session was.
		System.DateTime logoff_time = Singleton<LogoffTimeTracking>.Instance.LogoffTime;
        float seconds_offline = (float) System.DateTime.Now.Subtract(logoff_time).TotalSeconds;

        // Whole intervals elapsed, truncated; for example, a 300 s interval over 1000 s offline
        // gives 3 coins. A negative span, such as a logoff time in the future, gives 0.
        int items_regenerated = (int)Mathf.Max((seconds_offline / OfflineRegenRate), 0);
        
		// Stops at the cap; for example, a cap of 10, 8 coins and 3 earned gives 2.
		if (current_coins + items_regenerated > RegenLimit)
		{
			items_regenerated = RegenLimit - current_coins;
		}
        
        return items_regenerated;
    }
	
	private IEnumerator regenerate_coins()
	{
		while (true)
		{
			yield return new WaitForSeconds(1);

			// At the cap without unlimited online regen, the timer is hidden with
			// HIDE_TIMER_TEXT_DEFAULT and nothing is granted.
			if (MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins >= RegenLimit
				&& !MonoBehaviourSingleton<BonusSystem>.Instance.UnlimitedOnlineRegenAchieved)
			{
				if(on_regen_timer_update_event != null)
				{
					on_regen_timer_update_event(HIDE_TIMER_TEXT_DEFAULT);
				}
			}
			else 
			{
				int seconds_since_startup = (int)(Time.time);
				int coin_regen_seconds = OnlineRegenRate;
				// Ticks line up with multiples of the interval since startup; for example, an
				// interval of 60 at 125 s gives 55, and at 120 s it gives 60, which the next step
				// turns into 0 so the coin is granted.
				int seconds_until_next_regen = coin_regen_seconds - (seconds_since_startup % coin_regen_seconds);
				
				if (seconds_until_next_regen == coin_regen_seconds)
				{
					seconds_until_next_regen = 0;
				}
				if(on_regen_timer_update_event != null)
                {
					on_regen_timer_update_event(seconds_until_next_regen);
                }
				if (seconds_until_next_regen == 0)
				{
                    MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(1, PlayerResourceChangeSource.RegenOnline);
					MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.CoinRegenerating, 0.0f, 1.0f);
				}
			}
		}
	}

	#region Debug

    [System.Diagnostics.Conditional("DEBUG")]
	public void debug_regen()
	{
		// Fills the player straight to the cap and reports it as an offline grant.
		int regen_coins_to_give = CoinsToMaxRegen;
		
		if (regen_coins_to_give > 0)
		{
            MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(regen_coins_to_give,
                                                                            PlayerResourceChangeSource.Debug);
		}

		if(on_offline_regen_event != null)
        {
			on_offline_regen_event(regen_coins_to_give);
        }
	}

    #endregion Debug
}

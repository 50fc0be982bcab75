/*
 * Publishes coin-popup state as named values in the root registry and drives them from coin
 * events. Awake creates the values and must run before any static property is used, because the
 * properties dereference the handles it stores. After init subscribes to CoinManager, each
 * collected coin and each JackpotDice coin addition adds its amount to CoinIncome and turns the
 * income particles on for three seconds.
 */
using UnityEngine;
using System.Collections;

public class CoinManagerUI : MonoBehaviour
{
	private const float COIN_INCOME_PARTICLES_DURATION_IN_SEC = 3.0f;

	private static NamedValueInt s_coin_income = null;
	private static NamedValueInt s_gift_coin_amount;
	private static NamedValueBool s_coin_income_particles_active;
	private static NamedValueBool s_dozer_dollar_shop_button_particles_active;

	/// <summary>
	/// Counts popups still waiting out their duration, so overlapping popups share one running
	/// total.
	/// </summary>
	private int m_display_coin_income_counter;
	
	public static int CoinIncome 
	{ 
		get
		{ 
			return s_coin_income.Value;
		} 
		set
		{
			s_coin_income.Value = value;
		}
	}
	
	public static int GiftCoinAmount
	{
		get
		{
			return s_gift_coin_amount.Value;
		}
		set
		{
			s_gift_coin_amount.Value = value;
		}
	}

	public static bool CoinIncomeParticlesActive
	{
		get
		{
			return s_coin_income_particles_active.Value;
		}
		set
		{
			s_coin_income_particles_active.Value = value;
		}
	}
	
	public static bool DozerDollarShopButtonParticlesActive
	{
		get
		{
			return s_dozer_dollar_shop_button_particles_active.Value;
		}
		set
		{
			s_dozer_dollar_shop_button_particles_active.Value = value;
		}
	}

	void Awake()
	{
		s_coin_income = NamedValueRegistry.Root.set_int("CoinManagerUI.CoinIncome", 0);
		s_gift_coin_amount = NamedValueRegistry.Root.set_int("CoinManagerUI.GiftCoinAmount", 0);
		s_coin_income_particles_active = NamedValueRegistry.Root.set_bool("CoinManagerUI.CoinIncomeParticlesActive", false);
		s_dozer_dollar_shop_button_particles_active = NamedValueRegistry.Root.set_bool("CoinManagerUI.DozerDollarShopButtonParticlesActive", false);
	}

	public void init()
	{
		CoinManager.on_coin_collected_event += on_coin_collected_listener;
		CoinManager.on_coins_added_event += on_coin_added_listener;
	}

	private void on_coin_collected_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
	{
		pop_up_coin_income(coins_earned);
	}

	private void on_coin_added_listener(int current_coins, int delta, PlayerResourceChangeSource source)
	{
		if (source == PlayerResourceChangeSource.JackpotDice)
		{
			pop_up_coin_income(delta);
		}
	}

	private void pop_up_coin_income(int amount)
	{
		StartCoroutine(pop_up_coin_income_coroutine(amount));
	}

	private IEnumerator pop_up_coin_income_coroutine(int amount)
	{
		GiftManager gift_manager = GiftManager.get_instance();
		// No popup is shown while any friend-coin gift is pending.
		if (gift_manager != null && gift_manager.get_gift_count_by_type(GiftManager.GiftType.FriendCoin) > 0) 
		{
			yield break;
		}
		
		m_display_coin_income_counter++;
		CoinIncome += amount;
		CoinIncomeParticlesActive = true;
		yield return new WaitForSeconds(COIN_INCOME_PARTICLES_DURATION_IN_SEC);
		m_display_coin_income_counter--;

		// Only the last outstanding popup clears the total: coins of 5 at 0 s and 3 at 1 s show 8
		// until 4 s, when the count reaches zero and CoinIncome returns to 0.
		if (m_display_coin_income_counter <= 0)
		{
			CoinIncome = 0;
			CoinIncomeParticlesActive = false;
		}
	}
}

/*
 * Turns coin and premium-currency gains into a status message and a sound. It also holds two
 * shared boolean flags in NamedValueRegistry that drive out-of-coins visuals. Awake creates both
 * flags as false, and init subscribes to the static gain events. play_no_coins_effect sets both
 * flags, and any later coin addition clears them.
 */
using UnityEngine;

public class ItemHandlerUI : MonoBehaviour
{
	
	private const float COINS_ADDED_MESSAGE_DURATION		= 5.0f;
	private const float DOZER_DOLLARS_ADDED_MESSAGE_DURATION		= 5.0f;
	
	/// <summary>
	/// These static properties read and write the registry entries, so they are usable only after
	/// Awake has stored them.
	/// </summary>
	public static bool CoinShopButtonParticlesActive { get { return s_coin_shop_button_particles_active.Value; } private set { s_coin_shop_button_particles_active.Value = value; } }
	private static NamedValueBool s_coin_shop_button_particles_active = null;
	public static bool OutOfCoinsEffectActive { get { return s_out_of_coins_effect_active.Value; } private set { s_out_of_coins_effect_active.Value = value; } }
	private static NamedValueBool s_out_of_coins_effect_active = null;
	
	// ========================================
	// UNITY EVENTS
	
	void Awake()
	{
		s_coin_shop_button_particles_active = NamedValueRegistry.Root.set_bool("ItemHandlerUI.CoinShopButtonParticlesActive", false);
		s_out_of_coins_effect_active = NamedValueRegistry.Root.set_bool("ItemHandlerUI.OutOfCoinsEffectActive", false);
	}
	
	// ========================================
	// PUBLIC
	
	public void init()
	{
		// The events are static, and each call adds another subscription, so calling init twice
		// would show every message twice.
		CoinManager.on_coins_added_event += on_coins_added_listener;
		DozerDollarManager.on_dozer_dollar_earned_event += on_dozer_dollar_earned_listener;
	}
	
	// ========================================
	// PRIVATE
	private void apply_coin_award(string message, int amount)
	{
	}
	
	private void on_coins_added_listener(int amount, int delta, PlayerResourceChangeSource source)
	{
		// The flags clear on every coin addition, including sources that produce no message.
		CoinShopButtonParticlesActive = false;
		OutOfCoinsEffectActive = false;
		
		string message = string.Empty;
		// Any source not listed leaves the message empty, so the method returns with no message or
		// sound. The text uses delta, the amount gained. For example, a mystery box adding 100
		// shows "+100 Coins!".
		switch (source)
		{
			case PlayerResourceChangeSource.InAppPurchase:
			case PlayerResourceChangeSource.DailyGift:
			case PlayerResourceChangeSource.MysteryBox:
				message = string.Format("+{0} Coins!", delta);
				break;
			case PlayerResourceChangeSource.GameCenter:
			case PlayerResourceChangeSource.OfferWall:
			case PlayerResourceChangeSource.IncentiveAd:
				message = string.Format("+{0} Free Coins!", delta);
				break;
			case PlayerResourceChangeSource.Debug:
				message = string.Format("+{0} Free Coins!(DEBUG)", delta);
				break;
		}
		
		// The empty check is what silences unlisted sources.
		if (string.IsNullOrEmpty(message))
		{
			return;
		}
		
		StatusMessage.show_message(message, COINS_ADDED_MESSAGE_DURATION);
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.Sell);
	}
	
	private void on_dozer_dollar_earned_listener(int delta, DozerDollarEarnType earn_type, string metrics_id)
	{
		string message = string.Empty;
		
		// Only these three earn types plus Debug produce a message. Every other earn type is
		// silent.
		if (earn_type == DozerDollarEarnType.InAppPurchase ||
			earn_type == DozerDollarEarnType.DailyGift ||
			earn_type == DozerDollarEarnType.MysteryBox)
		{
			// The plural currency name is read from the manager singleton each time a message is
			// built.
			message = string.Format("+{0} {1}!", delta, MonoBehaviourSingleton<DozerDollarManager>.Instance.PremiumCurrencyNamePlural);
		}
		else if (earn_type == DozerDollarEarnType.Debug)
		{
			message = string.Format("+{0} {1}!(DEBUG)", delta, MonoBehaviourSingleton<DozerDollarManager>.Instance.PremiumCurrencyNamePlural);
		}
		
		if (string.IsNullOrEmpty(message))
		{
			return;
		}
		
		StatusMessage.show_message(message, DOZER_DOLLARS_ADDED_MESSAGE_DURATION);
		MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.Sell);
	}
	
	public void play_no_coins_effect()
	{
		// Both flags stay true until on_coins_added_listener clears them.
		CoinShopButtonParticlesActive = true;
		OutOfCoinsEffectActive = true;
	}
}

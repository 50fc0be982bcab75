/*
 * Fills the welcome screen's two labels once, in Awake. A player with no saved coin count gets the
 * new-player greeting. Otherwise a BonusSystem set up for the welcome screen reduces the base
 * offline and online regeneration periods and raises the coin cap, and these three values are
 * listed in one label. The other label reports the coins earned since logoff, capped so the total
 * stays at the limit.
 */
using UnityEngine;
using System;

public class WelcomeScreenDisplay : MonoBehaviour {
	[SerializeField]
	private UILabel m_welcome_screen_label, m_regen_rates_label;
	[SerializeField]
	private string m_over_regen_limit_string = "You already have more coins\nthan the Coin Regeneration Limit.", 
		m_under_regen_limit_string = "While you were offline\nyou gained {coins} {coin_word}.", 
		m_new_player_string = "Welcome to Coin Dozer!";

	private BonusSystem m_bonus_system;
	/// <summary>
	/// -1 marks the limit as not yet computed; RegenLimit fills it on the first read and returns
	/// the cached value after that.
	/// </summary>
	private int m_regen_limit = -1;

	private int OfflineRegenRate {
		get{ 
			return ABVariables.OFFLINE_REGEN_BASE_SECONDS.Value - m_bonus_system.CoinRegenRateOfflineSeconds.Value;
		}
	}

	private int OnlineRegenRate {
		get {
			return ABVariables.ONLINE_REGEN_BASE_SECONDS.Value - m_bonus_system.CoinRegenRateOnlineSeconds.Value;
		}
	}

	private int RegenLimit {
		get {
			if (m_regen_limit < 0) {
				// The saved level bonus defaults to 40 when its key is absent.
				m_regen_limit = ABVariables.REGEN_LIMIT_BASE.Value + m_bonus_system.CoinRegenLimit.Value + PlayerPrefs.GetInt ("LevelBonusManager.RegenLimitBonus", 40);
			}

			return m_regen_limit;
		}
	}

	public void Awake () {
		if (PlayerPrefs.HasKey (GameSaveKeys.get_save_key (GameSaveKeys.Ids.PlayerCoins))) {
			m_bonus_system = new BonusSystem ();
			m_bonus_system.init_welcome_screen ();

			string offline_regen_rate;
			// Periods longer than a minute show as whole minutes by integer division, so 150 s
			// reads "2 Minutes" while exactly 60 s reads "60 Seconds".
			if (OfflineRegenRate > Utility.SECONDS_PER_MINUTE) {
				offline_regen_rate = (OfflineRegenRate / Utility.SECONDS_PER_MINUTE).ToString () + " Minutes";
			} else {
				offline_regen_rate = OfflineRegenRate.ToString () + " Seconds";
			}

			string online_regen_rate = OnlineRegenRate.ToString () + " Seconds";
			string regen_limit = RegenLimit.ToString () + " Coins";

			m_regen_rates_label.text = offline_regen_rate + "\n" + online_regen_rate + "\n" + regen_limit;

			int coins = PlayerPrefs.GetInt (GameSaveKeys.get_save_key (GameSaveKeys.Ids.PlayerCoins));
			DateTime logoff_time = LogoffTimeTracking.Instance.LogoffTime;
			float logged_off_seconds = (float)DateTime.Now.Subtract (logoff_time).TotalSeconds;
			// One coin is earned per full offline period: 610 s offline with a 60 s period gives
			// 10. Max turns a negative span, from a logoff time later than now, into 0.
			int bonus_coins = (int)Mathf.Max (logged_off_seconds/OfflineRegenRate, 0);
			// The bonus is trimmed so that coins plus bonus equals the limit: 95 coins, a limit of
			// 100 and 10 earned gives 5. With coins already above the limit the bonus goes
			// negative, so 120 coins gives -20.
			if (coins + bonus_coins > RegenLimit) {
				bonus_coins = RegenLimit - coins;
			}
			// Worked cases with a limit of 100: 120 coins gives 140, and 100 coins gives a bonus
			// of 0 and a total of 100, both showing the over-limit text; 95 coins with a bonus of
			// 5 gives 90 and shows the gain message.
			if (coins - bonus_coins >= RegenLimit) {
				m_welcome_screen_label.text = m_over_regen_limit_string;
			}
			else {
				string replaced_string = m_under_regen_limit_string.Replace ("{coins}", bonus_coins.ToString ());
				// The singular word is used only for exactly one coin.
				replaced_string = replaced_string.Replace ("{coin_word}", bonus_coins == 1 ? "coin" : "coins");
				m_welcome_screen_label.text = replaced_string;
			}
		}
		else {
			m_welcome_screen_label.text = m_new_player_string;
		}
	}
}

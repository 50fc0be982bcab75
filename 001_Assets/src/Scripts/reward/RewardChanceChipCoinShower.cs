/*
 * Grants a coin shower reward from a casino chance chip. It starts a coin effect and then requests
 * a center popup; the jackpot variant uses a different popup and passes a giant-coin callback to
 * the effect. The amount is read from the shared bonus system's chance chip level, and the static
 * init call must have supplied that bonus system and the popup manager first.
 */
using UnityEngine;

public class RewardChanceChipCoinShower : RewardBase 
{
	// -------------------------------------------------------------------------------
	// Data
	// -------------------------------------------------------------------------------
	private const string 		POPUP_SHOWER 			= "ChanceChipCoinShower";
	private const string		POPUP_JACKPOT 			= "ChanceChipJackpot";
	
	/// <summary>
	/// Shared by every instance and set only by init; CurrentRewardAmount and give_reward
	/// dereference these fields.
	/// </summary>
	private static BonusSystem	s_bonus_system 			= null;
	private static PopupManager s_popup_manager			= null;
	
	[SerializeField]
	private bool				m_is_jackpot 			= false;
		
	// -------------------------------------------------------------------------------
	// Properties
	// -------------------------------------------------------------------------------
	public bool IsJackpot { get { return this.m_is_jackpot; } }
	public int CurrentRewardAmount
	{
		get
		{
			// The level comes from the bonus system's ChanceChipReward, not from the reward_level
			// argument passed to give_reward.
			return this.get_reward_amount(s_bonus_system.ChanceChipReward.Level);
		}
	}
	
	// -------------------------------------------------------------------------------
	// Methods
	// -------------------------------------------------------------------------------
	public static void init(BonusSystem bonus_system, PopupManager popup_manager)
	{
		s_bonus_system = bonus_system;
		s_popup_manager = popup_manager;
	}
	
	public override void give_reward(int reward_level = 0)
	{
		// A zero or negative amount skips both the effect and the popup.
		if (this.CurrentRewardAmount <= 0)
			return;
			
		// apply fx
		if (this.m_is_jackpot)
		{
			// Jackpots hand the giant coin drop's apply_immediately to the shower as a callback,
			// along with the count 6.
			Singleton<CoinEffectShower>.Instance.apply(this.CurrentRewardAmount, Singleton<CoinEffectDropGiant>.Instance.apply_immediately, 6);
		}
		else
		{
			Singleton<CoinEffectShower>.Instance.apply(this.CurrentRewardAmount, null, 0);
		}
		
		// spawn popup
		if (this.m_is_jackpot)
		{
			// The jackpot popup is requested without a returned object, so none of its labels are
			// filled in.
			s_popup_manager.request_popup(	true,
											PopupManager.PopupLocations.Center,
											POPUP_JACKPOT,
											"CasinoMachine" );
		}
		else
		{
			GameObject popup_object = s_popup_manager.request_popup(	true,
																		PopupManager.PopupLocations.Center,
																		POPUP_SHOWER,
																		"CasinoMachine" );
			// The popup or its PopupChanceChip component may be missing; in that case the amount
			// labels are left unchanged.
			if (popup_object != null)
			{
				PopupChanceChip popup = popup_object.GetComponent<PopupChanceChip>();
				if (popup != null)
				{
					// The main label and its shadow get the same text so the two stay in step.
					popup.RewardAmountLabel.text = this.CurrentRewardAmount.ToString();
					popup.RewardAmountLabelShadow.text = this.CurrentRewardAmount.ToString();
				}
			}
		}
	} // give_reward
} // RewardChanceChipCoinShower

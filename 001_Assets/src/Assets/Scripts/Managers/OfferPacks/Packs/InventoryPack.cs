/*
 * Offer pack that qualifies when the base requirements pass and the player is low on either
 * currency. Coins must be under one threshold, or PlayerDozerDollars under the other. The debug
 * info reports each comparison separately as T or F.
 */
using UnityEngine;

public class InventoryPack : OfferPackBase
{
	[SerializeField] private int m_primary_currency_threshold = 10;
	[SerializeField] private int m_premium_currency_threshold = 2;


	public override bool IsActivationRequirementMet
	{
		get
		{
			// One low currency is enough. With the defaults, 9 coins and 50 dozer dollars pass,
			// because 9 < 10.
			return base.IsActivationRequirementMet &&
						 (MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins < m_primary_currency_threshold ||
						  MonoBehaviourSingleton<DozerDollarManager>.Instance.PlayerDozerDollars < m_premium_currency_threshold);
		}
	}

	public override string[] RequirementsDebugInfo
	{
		get
		{
			return new string[]
			{
				string.Format("< CoinThreshold ({0}): {1}",
												m_primary_currency_threshold,
												MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins < m_primary_currency_threshold ? "T":"F"),
				string.Format("< DD  Threshold ({0}): {1}",
												m_premium_currency_threshold,
												MonoBehaviourSingleton<DozerDollarManager>.Instance.PlayerDozerDollars < m_premium_currency_threshold ? "T":"F")
			};
		}
	}


	public override void init()
	{
		base.init();

		// The pack has been previously purchased
		if (!IsWaitingForActivation && IsTimerExpired)
		{
			reset();
		}
	}

	public override void deactivate()
	{
		base.deactivate();

		reset();
	}
}

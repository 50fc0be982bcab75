/*
 * Offer pack that mirrors the themed sale rather than having rules of its own. Its title, enabled
 * flag and activation requirement come from ShopSaleManager, and its remaining-time text comes
 * from ProductSaleManager. Its duration is the sale time left from StartDate, captured at init and
 * at activate, and clamped at zero by the manager.
 */
using UnityEngine;
using System;

public class SeasonalSalePack : OfferPackBase
{
	private TimeSpan m_time_left_in_seasonal_sale = TimeSpan.Zero;


	public override string Title { get { return MonoBehaviourSingleton<ShopSaleManager>.Instance.ThemedSaleDisplayName + " Sale Pack"; } }

	public override bool IsActivationRequirementMet
	{
		// base.IsActivationRequirementMet is not combined here, unlike the other packs. Only the
		// themed sale flag counts.
		get { return MonoBehaviourSingleton<ShopSaleManager>.Instance.IsThemedSaleActive; }
	}

	public override string[] RequirementsDebugInfo
	{
		get
		{
			return new string[]
			{
				string.Format("ThemedSaleActive: {0}", MonoBehaviourSingleton<ShopSaleManager>.Instance.IsThemedSaleActive ? "T":"F")
			};
		}
	}

	public override TimeSpan DefaultDuration
	{
		get
		{
			if (IsWaitingForActivation)
			{
				return TimeSpan.Zero;
			}

			return m_time_left_in_seasonal_sale;
		}
	}

	public override string TimeRemainingText { get { return MonoBehaviourSingleton<ProductSaleManager>.Instance.SaleTimeRemaining; } }

	public override bool IsEnabled { get { return MonoBehaviourSingleton<ShopSaleManager>.Instance.IsThemedSaleEnabled; } }


	public override void init()
	{
		base.init();

		// The pack has been previously purchased
		if (!IsWaitingForActivation && IsTimerExpired)
		{
			reset();
		}

		m_time_left_in_seasonal_sale = MonoBehaviourSingleton<ShopSaleManager>.Instance.get_time_left_in_seasonal_sale(StartDate);
	}

	public override void activate()
	{
		base.activate();

		m_time_left_in_seasonal_sale = MonoBehaviourSingleton<ShopSaleManager>.Instance.get_time_left_in_seasonal_sale(StartDate);
	}

	public override void deactivate()
	{
		base.deactivate();

		reset();
	}
}

/*
 * Offer pack for a month's first weekend, where a weekend runs from the Friday minimum hour to the
 * Monday maximum hour. It qualifies only when is_first_weekend_of_month holds and the weekend does
 * not touch the themed sale, as judged by ShopSaleManager.is_during_seasonal_sale. The time left
 * in the weekend is captured from StartDate at init and at activate, and serves as the duration
 * once the pack is running. NextActivationDate gives the next Friday start, or a default DateTime
 * when that weekend would not qualify.
 */
using UnityEngine;
using System;

public class MegaWeekendPack : OfferPackBase
{
	[SerializeField] private float m_requirement_friday_minimum_hour = 17f;
	[SerializeField] private float m_requirement_monday_maximum_hour = 6f;

	private TimeSpan m_time_left_in_weekend = TimeSpan.Zero;


	public override bool IsActivationRequirementMet
	{
		get
		{
			// The sale check needs a range. is_during_seasonal_sale matches if either now or this
			// end falls inside the sale window.
			DateTime end_date = get_end_of_current_or_next_weekend(DateTime.Now, m_requirement_monday_maximum_hour);

			return base.IsActivationRequirementMet &&
						 !MonoBehaviourSingleton<ShopSaleManager>.Instance.is_during_seasonal_sale(System.DateTime.Now, end_date) &&
						 is_first_weekend_of_month(DateTime.Now, m_requirement_friday_minimum_hour, m_requirement_monday_maximum_hour);
		}
	}

	public override string[] RequirementsDebugInfo
	{
		get
		{
			DateTime end_date = get_end_of_current_or_next_weekend(DateTime.Now, m_requirement_monday_maximum_hour);

			return new string[]
			{
				string.Format("NoThemeSale: {0}", !MonoBehaviourSingleton<ShopSaleManager>.Instance.is_during_seasonal_sale(System.DateTime.Now, end_date) ? "T":"F"),
				string.Format("1st Weekend: {0}", is_first_weekend_of_month(DateTime.Now, m_requirement_friday_minimum_hour, m_requirement_monday_maximum_hour) ? "T":"F")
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

		// This runs after the reset check, so it uses whatever StartDate is left after it.
		m_time_left_in_weekend = get_time_left_in_weekend(StartDate, m_requirement_friday_minimum_hour, m_requirement_monday_maximum_hour);
	}

	public override TimeSpan DefaultDuration
	{
		get
		{
			// No weekend window is running while the pack waits for activation, so the duration is
			// zero.
			if (IsWaitingForActivation)
			{
				return TimeSpan.Zero;
			}

			return m_time_left_in_weekend;
		}
	}

	/// The date when the next mega weekend will begin and the pack should activate
	public override DateTime NextActivationDate
	{
		get
		{
			DateTime start_date = get_start_of_next_weekend(DateTime.Now, m_requirement_friday_minimum_hour);
			DateTime end_date = get_end_of_current_or_next_weekend(start_date, m_requirement_monday_maximum_hour);

			if (!IsReadyRequirementMet ||
					MonoBehaviourSingleton<ShopSaleManager>.Instance.is_during_seasonal_sale(start_date, end_date) ||
					!is_first_weekend_of_month(start_date, m_requirement_friday_minimum_hour, m_requirement_monday_maximum_hour))
			{
				// A default DateTime signals that no activation is coming. is_during_seasonal_sale
				// also treats that value as "no date" and returns false.
				return new DateTime();
			}

			return start_date;
		}
	}

	public override void activate()
	{
		base.activate();

		m_time_left_in_weekend = get_time_left_in_weekend(StartDate, m_requirement_friday_minimum_hour, m_requirement_monday_maximum_hour);
	}

	public override void deactivate()
	{
		base.deactivate();

		reset();
	}
}

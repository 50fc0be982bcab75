using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Owns the themed sale. Its dates and theme come from AB variables in init. It activates the sale
/// once the start date passes and records the applied state in named registry values.
/// </summary>
public class ShopSaleManager : MonoBehaviourSingleton<ShopSaleManager>
{
	#region Shop Theme

	public enum ShopThemeType
	{
		Normal,
		January,
		February,
		March,
		April,
		May,
		June,
		July,
		August,
		September,
		October,
		November,
		December
	}


	[Serializable]
	public class ShopThemeData
	{
		public ShopThemeType ShopThemeType;
		public string DisplayName;
	}

	#endregion

	#region

	/// <summary>
	/// Seconds between activation attempts in themed_sale_check_coroutine.
	/// </summary>
	private const float SALE_START_CHECK_INTERVAL = 10f;


	[SerializeField] private List<ShopThemeData> m_shop_theme_data;


	private NamedValueBool m_is_themed_sale_active;
	private NamedValueInt m_shop_theme;


	public bool IsThemedSaleEnabled { get; set; }

	public ShopThemeType ThemedSaleShopType { get; set; }

	public DateTime ThemedSaleStartDate { get; set; }

	public DateTime ThemedSaleEndDate { get; set; }

	/// The current promotional sale state
	/// InUse	 True if the sale is enabled
	///								and the start date has passed
	///								and the current date is before the end date
	/// Disabled Otherwise
	public bool IsThemedSaleActive { get { return m_is_themed_sale_active.Value; } }

	/// The amount of time remaining in the current themed sale
	public TimeSpan SaleTimeRemaining { get { return get_time_left_in_seasonal_sale(DateTime.Now); } }

	/// The data associated with the active theme
	public ShopThemeData CurrentThemeData { get { return m_shop_theme_data.FirstOrDefault(x => (ShopThemeType)x.ShopThemeType == (ShopThemeType)m_shop_theme.Value); } }

	/// Returns the name of the current sale theme
	public string ThemedSaleDisplayName
	{
		get
		{
			var themed_sale_data = m_shop_theme_data.FirstOrDefault(x => x.ShopThemeType == ThemedSaleShopType);
			return themed_sale_data != null ? themed_sale_data.DisplayName : "None";
		}
	}


	/// The data for the current themed sale defined in prefs
	private ShopThemeData CurrentThemedSaleData
	{
		get
		{
			var shop_theme = m_shop_theme_data.FirstOrDefault(x => x.ShopThemeType == ThemedSaleShopType);

			return shop_theme;
		}
	}


	/// Fired when the sale is activated
	public static event Action on_sale_enabled_event;

	#endregion


	#region Pack Activation

	/// Initializes the ShopSaleManager singleton
	public void init()
	{
		IsThemedSaleEnabled = ABVariables.THEMED_SALES_ENABLED.Value;
		// The registry values start as inactive and Normal on every init. Only
		// try_to_activate_theme_sale changes them.
		m_is_themed_sale_active = NamedValueRegistry.Root.set_bool("Shop.Sale.IsThemedSaleActive", false);
		m_shop_theme = NamedValueRegistry.Root.set_int("Shop.ThemeType", (int)ShopThemeType.Normal);
		ThemedSaleShopType = (ShopThemeType)ABVariables.THEMED_SALES_THEME.Value;

		var start_date = DateTime.MinValue;
		// On a failed parse, TryParse sets start_date to DateTime.MinValue. That value later
		// blocks activation and is treated as no date.
		if (!DateTime.TryParse(ABVariables.THEMED_SALES_START_DATE.Value, out start_date))
		{
		}

		ThemedSaleStartDate = start_date;

		var end_date = DateTime.MinValue;
		// A failed parse leaves DateTime.MinValue, so ThemedSaleEndDate > Now is false and the
		// sale never activates.
		if (!DateTime.TryParse(ABVariables.THEMED_SALES_END_DATE.Value, out end_date))
		{
		}

		ThemedSaleEndDate = end_date;

		// If the sale is available, wait for its start time
		if (is_themed_sale_available())
		{
			StartCoroutine(themed_sale_check_coroutine());
		}
	}

	/// Returns true if the passed dates span the themed sale
	public bool is_during_seasonal_sale(DateTime start_date, DateTime end_date)
	{
		// new DateTime() equals DateTime.MinValue, so unset or unparsed dates never count as
		// overlapping.
		if (!MonoBehaviourSingleton<ShopSaleManager>.Instance.IsThemedSaleEnabled ||
			 start_date == new DateTime() ||
			 end_date == new DateTime())
		{
			return false;
		}

		// Prevent passing incorrect dates
		if (end_date < start_date)
		{
			return false;
		}

		// True only when an endpoint lies inside the sale. A window that contains the whole sale
		// returns false. For example, a sale from the 10th to the 12th checked against the 9th to
		// the 13th gives false.
		return (start_date >= ThemedSaleStartDate && start_date <= ThemedSaleEndDate)
					 || (end_date >= ThemedSaleStartDate && end_date <= ThemedSaleEndDate);
	}

	/// Returns the time left in the seasonal sale from the start time passed
	public TimeSpan get_time_left_in_seasonal_sale(DateTime date_to_compare)
	{
		var time_left = ThemedSaleEndDate - date_to_compare;
		// Clamped so a date past the end gives zero, never a negative span. Example: end 18:00,
		// compared at 16:30, gives 1h30m.
		return time_left > TimeSpan.Zero ? time_left : TimeSpan.Zero;
	}

	/// Returns false if the themed sale is disabled or if the variables
	///		to define the themed sale are incorrect
	private bool is_themed_sale_available()
	{
		// Check if the theme is enabled
		if (!MonoBehaviourSingleton<ShopSaleManager>.Instance.IsThemedSaleEnabled)
		{
			return false;
		}

		return CurrentThemedSaleData != null;
	}

	/// Attempts to activate the themed sale for this event and returns true
	///		if successful
	public bool try_to_activate_theme_sale()
	{
		// Sale packs rely on our preference values to determine whether they are available
		//	Update the offer packs to reflect the newest data
		MonoBehaviourSingleton<OfferPackManager>.Instance.update_current_pack();

		// First check if the theme is enabled
		if (!IsThemedSaleEnabled)
		{
			// A disabled sale forces the applied state back to inactive and Normal.
			m_is_themed_sale_active.Value = false;
			ThemedSaleShopType = ShopThemeType.Normal;
			m_shop_theme.Value = (int)ThemedSaleShopType;
			return false;
		}

		// Check the dates to activate the sale
		if (ThemedSaleStartDate != DateTime.MinValue &&
				ThemedSaleStartDate < DateTime.Now &&
				ThemedSaleEndDate > DateTime.Now)
		{
			bool old_state = m_is_themed_sale_active.Value;
			m_is_themed_sale_active.Value = true;
			int old_theme = m_shop_theme.Value;
			m_shop_theme.Value = (int)ThemedSaleShopType;

			if (on_sale_enabled_event != null)
			{
				// Fires only when the sale turns on or the theme changes, so repeated successful
				// calls do not refire.
				if (!old_state || old_theme != m_shop_theme.Value)
				{
					on_sale_enabled_event();
				}
			}

			return true;
		}

		return false;
	}

	/// Checks the promotional start time state and activates it when the game hits the start time
	/// NOTE: This is called once saves are loaded and after that the game should only restart at the beginning of the promotion
	///			so there is no need to run this check after activation
	private IEnumerator themed_sale_check_coroutine()
	{
		// Check every interval
		while (!try_to_activate_theme_sale())
		{
			// Retries every SALE_START_CHECK_INTERVAL seconds until activation succeeds. Nothing
			// else ends the loop.
			yield return new WaitForSeconds(SALE_START_CHECK_INTERVAL);
		}
	}

	#endregion


	#region MonoBehaviour

	private void Awake()
	{
		// Assigned in Awake so Instance exists before init or any pack reads it.
		MonoBehaviourSingleton<ShopSaleManager>.Instance = this;
	}
	#endregion
}

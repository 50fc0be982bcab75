/// <summary>
/// A sale on boost items.
/// </summary>
public class BonusItemsSale : MonoBehaviourSingleton<BonusItemsSale>
{
	private NamedValueBool m_boost_sale_active;
	private bool m_boost_sale_enabled;
	private bool m_is_hooked_up;

	/// <summary>
	/// Start and end dates for the sale.
	/// </summary>
	public System.DateTime StartDate { get; set; }
	public System.DateTime EndDate { get; set; }
	
	/// <summary>
	/// Percentage off for the item.
	/// </summary>
	public float BoostSalePercentage
	{
		get
		{
			return ABVariables.BOOST_SALE_PERCENTAGE_VALUE.Value;
		}
	}
	
	/// <summary>
	/// Returns whether this event is active based on the current time. It must be turned
	/// on for this to be true.
	/// </summary>
	public bool IsBoostSaleActive
	{
		get
		{
			if(!m_boost_sale_enabled)
			{
				return false;
			}
		
			return System.DateTime.Now >= StartDate &&
				   System.DateTime.Now <= EndDate;
		}
	}
	
	/// <summary>
	/// Returns whether the sale is setup to be enabled whether it is dependent
	/// on whether it is active via IsBoostSaleActive.
	/// </summary>
	public bool IsEnabled
	{
		get
		{
			return m_boost_sale_enabled;
		}
		set
		{
			m_boost_sale_enabled = value;
			if(value)
			{
				try_to_activate();
			}
			
			update_boost_sale();
		}
	}
	
	/// <summary>
	/// Event called when the status of the sale changes.
	/// </summary>
	public static event System.Action on_boost_sale_changed_event;
	
	/// <summary>
	/// Init the sale.
	/// </summary>
	public void init()
	{
		m_boost_sale_enabled = ABVariables.BOOST_SALE_ENABLED.Value;
		NamedValueRegistry.Root.set_int("Boost.SalePercentage", UnityEngine.Mathf.RoundToInt(ABVariables.BOOST_SALE_PERCENTAGE_VALUE.Value * 100.0f));

        // Get dates from AB Variables and parse as DateTime
        System.DateTime start_date;
        if(!System.DateTime.TryParse(ABVariables.BOOST_SALE_START_DATE.Value, out start_date))
        {
        }
        System.DateTime end_date;
        if(!System.DateTime.TryParse(ABVariables.BOOST_SALE_END_DATE.Value, out end_date))
        {
        }
		
		StartDate = start_date;
		EndDate = end_date;
		
		// Check whether the sale should be initially activated
		try_to_activate();
		
		m_boost_sale_active = NamedValueRegistry.Root.set_bool("Boost.SaleActive", IsBoostSaleActive);
	}
	
	/// <summary>
	/// Attempts to activate the sale based on whether it is enabled and
	/// configured properly.
	/// </summary>
	public void try_to_activate()
	{
		// confirm the parameters are configured properly for the sale
		if(!m_boost_sale_enabled || 
			StartDate == System.DateTime.MinValue ||
		   	EndDate == System.DateTime.MinValue ||
		   	StartDate >= EndDate)
		{
			return;
		}
		
		// setup session listener
		if(!m_is_hooked_up)
		{
			SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
			
			m_is_hooked_up = true;
		}
	}
	
	/// <summary>
	/// Updates the boost sale based on whether it is active.
	/// </summary>
	private void update_boost_sale()
	{
		// check whether the active status has actually changed
		bool old_active = m_boost_sale_active.Value;
		m_boost_sale_active.Value = IsBoostSaleActive;
		
		if(on_boost_sale_changed_event != null &&
		   old_active != m_boost_sale_active.Value)
		{
			on_boost_sale_changed_event();
		}
	}
	
	/// <summary>
	/// Update the sale when resuming a session.
	/// </summary>
	private void on_application_resume_listener(bool is_new_session)
	{
		if(is_new_session)
		{
			update_boost_sale();
		}
	}
	
	/// <summary>
	/// Setup singleton instance.
	/// </summary>
	private void Awake()
	{
		MonoBehaviourSingleton<BonusItemsSale>.Instance = this;
	}
}

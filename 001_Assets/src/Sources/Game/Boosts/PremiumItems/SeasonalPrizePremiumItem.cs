/// <summary>
/// Premium Item for the seasonal prize product type. Operates on nearly the exact same
/// logic as the puzzle item purchases, which requires a confirmation and has a
/// progression.
/// </summary>
public class SeasonalPrizePremiumItem : PremiumItem
{
    /// <summary>
    /// The identifier of this item.
    /// </summary>
    public const string IDENTIFIER = "SeasonalPrize";
	
	/// <summary>
	/// Save keys for the seasonal prize purchase counter and its reset date.
	/// </summary>
	private const string BOOSTS_SEASONAL_PRIZE_PURCHASE_COUNTER_SAVE_KEY = "Boosts.SeasonalPrizePurchaseCounter";
	private const string BOOSTS_SEASONAL_PRIZE_PURCHASE_RESET_DATE_SAVE_KEY = "Boosts.SeasonalPrizePurchaseResetDate";
	
    /// <summary>
    /// Counter variables for the progression.
    /// </summary>
    private int m_purchase_counter;
	private System.DateTime m_last_purchase_reset_date = new System.DateTime();
    
    /// <summary>
    /// Get the starting cost of this item.
    /// </summary>
    public override int DozerDollarBaseCost
    {
        get
        {
			// check if we have passed the reset threshold since the last purchase, if
			// so set progression back to base
			if(m_last_purchase_reset_date.AddHours(ABVariables.SEASONAL_CONTENT_PURCHASE_RESET_TIME_IN_HOURS.Value) < System.DateTime.Now)
			{
				m_purchase_counter = 0;
			}
			
            int cost = ABVariables.SEASONAL_CONTENT_PURCHASE_PREMIUM_COST_BASE.Value +
					   m_purchase_counter * ABVariables.SEASONAL_CONTENT_PURCHASE_INCREMENT.Value;
			
            return cost;
        }
    }

    /// <summary>
    /// Init hooks up the purchase proces and activates the base logic.
    /// </summary>
    public override void init()
	{
        base.init();
		
		// hook up Seasonal Prize specific events
        IncentiveRewardSeasonalPrize.on_video_complete_event += on_video_complete_listener;
        IncentiveRewardSeasonalPrize.on_video_failed_event += on_video_failed_listener;
		
		load();
		
		// setup save listener
		Main.on_before_save_event += on_before_save_listener;
		
		update_cost();
    }

	/// <summary>
	/// Increment the purchase counter.
	/// </summary>
	public override void purchase_completed()
    {
		// check to see if this is the first premium purchase
		if(m_purchase_counter == 0)
		{
			m_last_purchase_reset_date = System.DateTime.Now;
		}
		
        m_purchase_counter++;

        update_cost();
    }

    /// <summary>
	/// Override base function so we can spawn a seasonal prize.
    /// </summary>
    public override void apply_effects()
    {
		MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.spawn_seasonal_prize();
		ActivationsLifetime++;
    }
	
	/// <summary>
	/// Loads any persisted data.
	/// </summary>
	private void load()
	{
		m_purchase_counter = SaveSystemHelper.get_int(BOOSTS_SEASONAL_PRIZE_PURCHASE_COUNTER_SAVE_KEY, 0);
		m_last_purchase_reset_date = SaveSystemHelper.get_date(BOOSTS_SEASONAL_PRIZE_PURCHASE_RESET_DATE_SAVE_KEY, new System.DateTime());
	}
	
	/// <summary>
	/// Persists data.
	/// </summary>
	private void save()
	{
		SaveSystemHelper.set_int(BOOSTS_SEASONAL_PRIZE_PURCHASE_COUNTER_SAVE_KEY, m_purchase_counter);
		SaveSystemHelper.set_date(BOOSTS_SEASONAL_PRIZE_PURCHASE_RESET_DATE_SAVE_KEY, m_last_purchase_reset_date);
	}
	
	/// <summary>
	/// Saves data before save state change.
	/// </summary>
	private void on_before_save_listener()
	{
		save();
	}
	
	/// <summary>
	/// Get whether the video is available.
	/// </summary>
	public override bool IsVideoAvailable
	{
		get
		{
			return MonoBehaviourSingleton<IncentiveManager>.Instance.IsCachedVideoAvailable;
		}
	}
}

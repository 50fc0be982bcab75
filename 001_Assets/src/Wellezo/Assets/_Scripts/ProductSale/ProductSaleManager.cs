using UnityEngine;
using System;

// Handles tracking if a sale is active, its activation date and signal IAPManager to process appropriate sales
// Automatically activates sales based on player's progress in the game and also includes manual debug flags
public class ProductSaleManager : MonoBehaviourSingleton<ProductSaleManager>
{
    #region Public Data Members

    public static bool IsFirstSaleActive    { get; private set; }
    public static bool IsSecondSaleActive   { get; private set; }

    public static bool IsAnySaleActive
    {
        get
        {
            // A null debug flag counts as false. Because it is ORed here, forcing it to false does
            // not hide real sales from this property.
            return IsFirstSaleActive || IsSecondSaleActive || (m_is_debug_sale_active ?? false);
        }
    }

    public static DateTime CurrSaleActivationDate
    {
        get
        {
            return m_curr_sale_activation_date;
        }
        private set
        {
            m_curr_sale_activation_date = value;
        }
    }

    public static string SaleTimeRemaining 
    {
        get
        {
            // Reading this property refreshes the text, and once the sale has expired it also
            // calls process_sales.
            update_time_remaining_on_sale();
            // Read only after init(): s_sale_time_remaining is null until then.
            return s_sale_time_remaining.Value;
        }
        private set
        {
            s_sale_time_remaining.Value = value;
        }
    }

    #endregion // ProductSaleManager's Public Data Members

    /// <summary>
    /// Both the first and the second sale last this long from their activation time.
    /// </summary>
    private const int SALE_DURATION_IN_DAYS = 1;

    private const string ACTIVIATION_DATE_SAVE_KEY_SUFFIX = "::ActivationDate";
    private const string START_DATE_SAVE_KEY_SUFFIX = "::StartDate";

    // A/B tests decide how many days pass before each coin sale starts
    #region A/B Test Values For Determining When To Start And End Sales

    private static int s_days_until_first_sale_start    = 0;
    private static int s_days_until_second_sale_start   = 0;

    #endregion // ProductSaleManager's A/B Test Values

    #region NamedValues For Customers To View In Game Settings
    
    private static NamedValueString s_sale_time_remaining   = null;

    #endregion // ProductSaleManager's Public NamedValue Data Members

    #region Debug Values To Manually Toggle State Of Sale (By Pressing A Button)

    /// <summary>
    /// null means no override. When it is true or false, calculate_is_sale_active returns it
    /// directly and skips all saved dates.
    /// </summary>
    private static bool?  m_is_debug_sale_active          = null;
    #endregion // Debug Values To Manually Toggle State Of Sale (By Pressing A Button)

    // Time the current sale became active
    private static DateTime m_curr_sale_activation_date   = DateTime.MaxValue;

    private void Awake()
    {
        MonoBehaviourSingleton<ProductSaleManager>.Instance = this;
    }

    public void init()
    {
        // Must run before SaleTimeRemaining is read.
        s_sale_time_remaining   = NamedValueRegistry.Root.set_string("ProductSaleManager.SaleTimeRemaining", string.Empty);
        // Until this runs, both day offsets are 0, so sales would start immediately.
        setup_coin_sale_ab_tests();

        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
    }

    private void setup_coin_sale_ab_tests()
    {
        // Cases give 1 or 3 days between the start date being saved and the first sale.
        var first_sale_test = new MultivariativeTest<int>(
            0,
            "FirstSale",
            "AB::IAP::FirstSale",
            new VariativeCase<int>[]
            {
                new VariativeCase<int>("1Day", 0, 1),
                new VariativeCase<int>("3Days", 1, 3)
            },
            true
        );

        s_days_until_first_sale_start = first_sale_test.Value;

        var second_sale_test = new MultivariativeTest<int>(
            0,
            "SecondSale",
            "AB::IAP::SecondSale",
            new VariativeCase<int>[]
            {
                new VariativeCase<int>("5Days", 0, 5),
                new VariativeCase<int>("12Days", 1, 12)
            },
            true
        );

        // Also used as the gap after each second sale ends, so the second sale repeats.
        s_days_until_second_sale_start = second_sale_test.Value;
    }

    private void on_application_resume_listener(bool new_session_started)
    {
        IAPManager.Instance.process_sales();
    }

    // Opens the coin shop if a sale is active, otherwise shows the new session interstitial
    public bool try_to_execute_sales_logic()
    {
        if (IsAnySaleActive)
        {
            DialogShop.open_shop(DialogShop.ShopType.CoinShop, "AutoOpen");
            return true;
        }

        MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.show_new_session_interstitial();
        return false;
    }

    private static string create_activation_save_key(GameSaveKeys.Ids id)
    {
        return GameSaveKeys.get_save_key(id) + ACTIVIATION_DATE_SAVE_KEY_SUFFIX;
    }
    private static string create_start_save_key(GameSaveKeys.Ids id)
    {
        return GameSaveKeys.get_save_key(id) + START_DATE_SAVE_KEY_SUFFIX;
    }

	// Check if a sale is active
    // Returns: isSaleActive - true if a sale is active, false otherwise
	public static bool calculate_is_sale_active()
    {
        // The override returns before any start date is saved.
        if (m_is_debug_sale_active.HasValue)
        {
            return m_is_debug_sale_active.Value;
        }

        string first_sale_activation_save_key   = create_activation_save_key(GameSaveKeys.Ids.PrimaryCoinSale);
        string first_sale_start_save_key        = create_start_save_key(GameSaveKeys.Ids.PrimaryCoinSale);
        string second_sale_activation_save_key  = create_activation_save_key(GameSaveKeys.Ids.SecondaryCoinSale);
        string second_sale_start_save_key       = create_start_save_key(GameSaveKeys.Ids.SecondaryCoinSale);

        DateTime curr_time          = DateTime.UtcNow;

        DateTime first_sale_start_date   = TimeUtility.get_date_from_key(first_sale_start_save_key, DateTime.MaxValue);
        DateTime second_sale_start_date  = TimeUtility.get_date_from_key(second_sale_start_save_key, DateTime.MaxValue);

        // Try to set sales Start Dates if it hasn't already and the player is NEW or it is a newly Updated game
        if (StateScript.IsNewPlayer || sGame.IsNewVersion)
        {
            // Only set if Start Date key does not exist
            if (!TimeUtility.has_date_with_key(first_sale_start_save_key))
            {
                // Written once, and only for new players or a new version. Anyone else has no
                // start date, which reads as MaxValue, so the first sale never starts. Example:
                // new player at 10:00 day 1 with the 1-day case gets a start of 10:00 day 2.
                TimeUtility.save_date_with_key(first_sale_start_save_key, curr_time.Add(new TimeSpan(s_days_until_first_sale_start, 0, 0, 0)));
            }
        }

        // Early out if player has not completed FTUE
        if (!MonoBehaviourSingleton<TutorialPopup>.Instance.IsFTUETutorialDone)
        {
            // The start date above is saved before this check, so the countdown runs during the
            // tutorial. Returning here leaves the Is*SaleActive flags unchanged.
            return false;
        }

        // Load up date-times we may need
        DateTime first_sale_start_date_v2   = TimeUtility.get_date_from_key(first_sale_start_save_key, DateTime.MaxValue);
        DateTime first_sale_activation_date = TimeUtility.get_date_from_key(first_sale_activation_save_key, DateTime.MaxValue);

        IsFirstSaleActive  = false;
        IsSecondSaleActive = false;

        // Determine if 1st Coin Sale is active
        if (first_sale_activation_date == DateTime.MaxValue)
        {
            // Check if StartDate has been reached
            if (first_sale_start_date_v2 > curr_time)
            {
                return false;
            }

            // Stamped at the first call after the start date, not at the start date, so the full
            // duration counts from when the player is seen.
            first_sale_activation_date = curr_time;
            TimeUtility.save_date_with_key(first_sale_activation_save_key, first_sale_activation_date);

            IsFirstSaleActive = true;
            CurrSaleActivationDate = first_sale_activation_date;
            return true;
        }

        // Example: activated 10:00 day 2, so it ends 10:00 day 3.
        DateTime first_sale_end_date = first_sale_activation_date.Add(new TimeSpan(SALE_DURATION_IN_DAYS,0,0,0));
        bool first_sale_has_ended   = first_sale_end_date < curr_time;

        IsFirstSaleActive = first_sale_activation_date <= curr_time && !first_sale_has_ended;

        if (IsFirstSaleActive)
        {
            CurrSaleActivationDate = first_sale_activation_date;
            return IsFirstSaleActive;
        }

        // Determine if 2nd Coin Sale is active
        DateTime second_sale_start_date_v2   = TimeUtility.get_date_from_key(second_sale_start_save_key, DateTime.MaxValue);
        DateTime second_sale_activation_date = TimeUtility.get_date_from_key(second_sale_activation_save_key, DateTime.MaxValue);
        DateTime second_sale_end_date        = DateTime.MaxValue;

        // Determine when the second sale will Start
        // This comes into effect after the first sale ends
        // If first sale has ended and Start Date hasn't been set, set it
        if (second_sale_start_date_v2 == DateTime.MaxValue)
        {
            // Counts from the first sale's end. Example: ends 10:00 day 3 with the 5-day case, so
            // the second sale starts at 10:00 day 8.
            second_sale_start_date_v2 = first_sale_end_date.Add(new TimeSpan(s_days_until_second_sale_start, 0, 0, 0));
            TimeUtility.save_date_with_key(second_sale_start_save_key, second_sale_start_date_v2);
        }
        
        if (second_sale_activation_date != DateTime.MaxValue)
        {
            // Check if 2nd sale has already ended naturally, keep sale active if its duration has not passed since Activation
            second_sale_end_date = second_sale_activation_date.Add(new TimeSpan(SALE_DURATION_IN_DAYS,0,0,0));
            if (second_sale_end_date >= curr_time)
            {
                IsSecondSaleActive = true;
                CurrSaleActivationDate = second_sale_activation_date;
                return true;
            }
            
            // Reset Activation Date once the sale duration has passed
            second_sale_activation_date = DateTime.MaxValue;
            // Persisting MaxValue lets the block below activate the next second sale.
            TimeUtility.save_date_with_key(second_sale_activation_save_key, second_sale_activation_date);
        }
 
        if (second_sale_start_date_v2 <= curr_time && second_sale_activation_date == DateTime.MaxValue)
        {
            second_sale_activation_date = curr_time;
            
            second_sale_end_date = second_sale_activation_date.Add(new TimeSpan(SALE_DURATION_IN_DAYS,0,0,0));
            TimeUtility.save_date_with_key(second_sale_activation_save_key, second_sale_activation_date);

            // Schedules the next second sale after this one ends, so it recurs every duration plus
            // offset. Example: 1 + 5 = a 6-day cycle.
            second_sale_start_date_v2 = second_sale_end_date.Add(new TimeSpan(s_days_until_second_sale_start, 0, 0, 0));
            TimeUtility.save_date_with_key(second_sale_start_save_key, second_sale_start_date_v2);

            IsSecondSaleActive = true;
            CurrSaleActivationDate = second_sale_activation_date;
            
            return true;
        }
    
        return false;
    }

    // Updates the time remaining on the sale and processes the sales if it hits zero
    // Lives in ProductSaleManager so that the logic to update sale after it ends is handled and encapsulated here
    public static void update_time_remaining_on_sale()
    {
        if (!IsAnySaleActive)
        {
            return;
        }

        // Only Hours, Minutes and Seconds are formatted, so whole days are dropped. Example: 5h 3m
        // 9s shows as 05:03:09.
        TimeSpan time_remaining    = CurrSaleActivationDate.Add(new TimeSpan(SALE_DURATION_IN_DAYS,0,0,0)) - DateTime.UtcNow;
        if (time_remaining < TimeSpan.Zero)
        {
            time_remaining = TimeSpan.Zero;
            // Repeats on every read after expiry while IsAnySaleActive stays true.
            IAPManager.Instance.process_sales();
        }

        SaleTimeRemaining = string.Format("{0:D2}:{1:D2}:{2:D2}", time_remaining.Hours, time_remaining.Minutes, time_remaining.Seconds);
    }

    // Debug only function to toggle sale for testing user experience
    [System.Diagnostics.Conditional("DEBUG")]
	public void debug_force_activate_sale()
    {
        m_is_debug_sale_active = true;
        // The forced sale's countdown runs a full duration from now.
        CurrSaleActivationDate   = DateTime.UtcNow;

        IAPManager.Instance.process_sales();       
    }

    [System.Diagnostics.Conditional("DEBUG")]
	public void debug_force_deactivate_sale()
    {
        m_is_debug_sale_active = false;

        IAPManager.Instance.process_sales();           
    }
}

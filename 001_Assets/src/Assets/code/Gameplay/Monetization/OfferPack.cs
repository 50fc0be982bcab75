/*
 * Holds one purchasable offer pack. Its coin and premium-currency amounts, names, value texts and
 * duration come from A/B variables named by serialized ids, and its prices come from IAPManager
 * offers looked up by name. Its start date and active flag persist in player prefs under keys
 * built from m_save_key. OfferPackManager calls init, which loads the saved state and fetches the
 * offers when IAPManager is ready; otherwise update_iap_offers must run once IAP has initialized.
 * The placement properties decide whether the pack may be shown, the manager then sets StartDate
 * and IsOfferActive, save writes them back, and award_product grants the currencies after a
 * purchase.
 */
using System;
using UnityEngine;

public abstract class OfferPackBase : MonoBehaviour
{
    // ******** C# EVENTS ********
    public static event Action on_offer_awarded_event;
    /// <summary>
    /// Both keys are formatted with m_save_key as {0}, so each pack keeps its own start date and
    /// active flag. Two packs with the same save key would read and write the same entries.
    /// </summary>
    private const string START_DATE_SAVE_KEY = "OfferPackManager::{0}::StartDate";
    private const string IS_OFFER_ACTIVE_START_DATE_SAVE_KEY = "OfferPackManager::{0}::IsOfferActive";
    // ******** C# MEMBERS ********
    [SerializeField]
    protected string m_save_key;
    [SerializeField]
    private string m_title;
    [SerializeField]
    private bool m_use_larger_icons = true;
    [SerializeField]
    private bool m_can_show_placement_post_welcome_screen = true;
    [SerializeField]
    private bool m_can_show_placement_out_of_coins = true;
    [SerializeField]
    private string m_primary_currency_leanplum_id;
    [SerializeField]
    private string m_premium_currency_leanplum_id;
    [SerializeField]
    private string m_offer_name_leanplum_id;
    [SerializeField]
    private string m_decoy_offer_name_leanplum_id;
    [SerializeField]
    private string m_offer_value_text_leanplum_id;
    [SerializeField]
    private string m_offer_text_leanplum_id;
    [SerializeField]
    private string m_offer_duration_hours_leanplum_id;

    // ******** INVISIBLE MEMBERS ********
    /// <summary>
    /// Holds the PurchaseID for the pack
    /// Updated when IAPManager.Instance.on_initialized event is called
    /// </summary>
    private IAPOffer m_iap_offer;

    /// <summary>
    /// Holds the strikehthrough PurchaseID for the pack
    /// Updated when IAPManager.Instance.on_initialized event is called
    /// </summary>
    private IAPOffer m_decoy_iap_offer;
    // ******** C# PROPERTIES ********
    public string Status { get; private set; }
    public DateTime StartDate { get; set; }
    // ******** INVISIBLE PROPERTIES ********
    public bool HasShownPlacementOutOfCoin { get; set; }
    public bool IsOfferActive { get; set; }
    // ******** SERIALIZED MEMBERS ********
    public bool UseLargerIcons { get { return m_use_larger_icons; } }
    public string Title { get { return m_title; } }
    /// <summary>
    /// A StartDate equal to default(DateTime) means the pack has never been shown.
    /// </summary>
    public bool IsWaitingForActivation { get { return StartDate == default(DateTime); } }
    /// <summary>
    /// Example: a start at 10:00 with a 24 hour duration expires at 10:00 the next day. A
    /// never-started pack has the year-1 default date, so it also reads as expired.
    /// </summary>
    public bool IsTimerExpired { get { return StartDate + DefaultDuration < DateTime.Now; } }
    // When the pack starts on its own next; a pack that starts from a placement (the starter pack) has no such date
    public virtual DateTime NextActivationDate { get { return DateTime.MinValue; } }
    public virtual bool CanShowPlacementPostWelcomeScreen
    {
        get
        {
            // Order of checks: the serialized switch vetoes everything, an already active pack may
            // always be shown again, and otherwise the pack must qualify for a first activation.
            if (!m_can_show_placement_post_welcome_screen)
            {
                return false;
            }

            if (IsOfferActive)
            {
                return true;
            }

            return IsActivationRequirementMet;
        }
    }
    public virtual bool CanShowPlacementOutOfCoins
    {
        get
        {
            if (!m_can_show_placement_out_of_coins)
            {
                return false;
            }

            // Limits this placement to one showing per session; on_application_resume_listener
            // clears the flag when a new session starts.
            if (HasShownPlacementOutOfCoin)
            {
                return false;
            }

            if (IsOfferActive)
            {
                return true;
            }

            return IsActivationRequirementMet;
        }
    }
    public virtual bool IsActivationRequirementMet
    {
        get
        {
            // All four conditions must hold: the starter pack A/B switch is on, no other pack was
            // activated this session, the pack has never started, and IAP can take purchases. As
            // long as StartDate keeps its value after expiry, a pack that has run once no longer
            // meets this requirement.
            return
                ABVariables.STARTER_PACK_ENABLED.Value &&
                (OfferPackManager.Instance.ActivatedOfferThisSession == null ||
                OfferPackManager.Instance.ActivatedOfferThisSession == this) &&
                IsWaitingForActivation &&
                IAPManager.Instance.ReadyForPurchases;
        }
    }

    public int PrimaryCurrency { get { return ABVariables.get_int(m_primary_currency_leanplum_id); } }
    public int PremiumCurrency { get { return ABVariables.get_int(m_premium_currency_leanplum_id); } }
    /// <summary>
    /// Both price texts stay empty until the matching IAPOffer has been fetched.
    /// </summary>
    public string StrikeThroughPriceText { get { return m_decoy_iap_offer != null ? m_decoy_iap_offer.Price : string.Empty; } }
    public string PriceText { get { return m_iap_offer != null ? m_iap_offer.Price : string.Empty; } }
    public string OfferValueText { get { return ABVariables.get_string(m_offer_value_text_leanplum_id); } }
    public string OfferText { get { return ABVariables.get_string(m_offer_text_leanplum_id); } }
    public virtual string TimeRemainingText
    {
        get
        {
            TimeSpan timer_left;
            DateTime time_when_offer_expires = StartDate + DefaultDuration;
            // Negative elapsed time means the offer is still running, so the sign is flipped to
            // get the time left. An offer past its expiry shows zero.
            TimeSpan time_elapsed_since_expiry = DateTime.Now - time_when_offer_expires;
            if (time_elapsed_since_expiry > TimeSpan.Zero)
            {
                timer_left = TimeSpan.Zero;
            }
            else
            {
                timer_left = -time_elapsed_since_expiry;
            }

            // Hours come from the floored TotalHours, so they can exceed 24: 25 h 3 min 7 s left
            // reads "25:03:07".
            return string.Format("{0:00}:{1:00}:{2:00}", Math.Floor(timer_left.TotalHours), timer_left.Minutes, timer_left.Seconds);
        }
    }
    public string OfferName { get { return ABVariables.get_string(m_offer_name_leanplum_id); } }
    public string DecoyOfferName { get { return ABVariables.get_string(m_decoy_offer_name_leanplum_id); } }
    public TimeSpan DefaultDuration
    {
        get
        {
            // The A/B value is a number of hours and may be fractional; for example, 1.5 gives 90
            // minutes.
            return TimeSpan.FromHours(ABVariables.get_float(m_offer_duration_hours_leanplum_id));
        }
    }
    // ******** C# FUNCTIONS ********
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void set_status(string s)
    {
        // Calls to this method are removed at compile time unless UNITY_EDITOR or DEBUG is
        // defined, so Status stays null in other builds.
        if (Status != null && Status.Equals(s))
        {
            return;
        }

        Status = s;
    }
    public virtual void init()
    {
        // Lets the out-of-coins placement be offered again in each new session.
        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
        load();

        // In the editor the offers are looked up even before IAPManager has initialized. Elsewhere
        // the lookup waits for update_iap_offers.
        if (Application.isEditor || IAPManager.Instance.Initialized)
        {
            m_iap_offer = IAPManager.Instance.get_offer_by_name(OfferName);
            // The decoy (strikethrough) offer is optional and is fetched only when its id is set.
            if (!string.IsNullOrEmpty(m_decoy_offer_name_leanplum_id))
            {
                m_decoy_iap_offer = IAPManager.Instance.get_offer_by_name(DecoyOfferName);
            }
        }
    }
    public virtual void save()
    {
        // Only StartDate and IsOfferActive are written; HasShownPlacementOutOfCoin is not saved.
        PlayerPrefHelper.set_date(string.Format(START_DATE_SAVE_KEY, m_save_key), StartDate);
        PlayerPrefHelper.save_bool(string.Format(IS_OFFER_ACTIVE_START_DATE_SAVE_KEY, m_save_key), IsOfferActive);
    }

    /// <summary>
    /// Require to update PurchaseIDs after initialization
    /// if Init function is called BEFORE IAPManager initializes
    /// </summary>
    public void update_iap_offers()
    {
        m_iap_offer = IAPManager.Instance.get_offer_by_name(OfferName);
        if (!string.IsNullOrEmpty(m_decoy_offer_name_leanplum_id))
        {
            m_decoy_iap_offer = IAPManager.Instance.get_offer_by_name(DecoyOfferName);
        }
    }
    public void purchase()
    {
        // Needs the IAPOffer fetched by init or update_iap_offers. Without it, nothing is bought
        // and the assert below fires.
        if (m_iap_offer != null)
        {
            IAPHelper.Instance.attempt_purchase(m_iap_offer, m_save_key);
        }
        else
        {
            Log.logger.Assert(false, "IAPOffer is null");
        }
    }
    protected virtual void load()
    {
        StartDate = PlayerPrefHelper.get_date(string.Format(START_DATE_SAVE_KEY, m_save_key));
        IsOfferActive = PlayerPrefHelper.load_bool(string.Format(IS_OFFER_ACTIVE_START_DATE_SAVE_KEY, m_save_key));
        // An active flag saved in an earlier run is dropped if the duration has run out since
        // then. The cleared flag is written on the next save.
        if (IsOfferActive)
        {
            if (IsTimerExpired)
            {
                IsOfferActive = false;
            }
        }
    }
    private void on_application_resume_listener(bool new_session_started)
    {
        if (new_session_started)
        {
            HasShownPlacementOutOfCoin = false;
        }
    }
    public void award_product()
    {
        // Amounts are read from the A/B variables at award time, not taken from the values copied
        // for display.
        CoinManager.Instance.add_coin_to_player(PrimaryCurrency, PlayerResourceChangeSource.InAppPurchase);
        DozerDollarManager.Instance.add_dozer_dollars(PremiumCurrency, DozerDollarEarnType.InAppPurchase);
        if (on_offer_awarded_event != null)
        {
            on_offer_awarded_event();
        }
    }
}

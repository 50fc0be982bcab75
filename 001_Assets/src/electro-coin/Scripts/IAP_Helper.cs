using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Wrapper for IAP Manager to easily access and make purchases
/// </summary>
public class IAPHelper : MonoBehaviourSingleton<IAPHelper>
{
    static IAPHelper() { }

    /// <summary>
    /// Called when IAPManager.attempt_purchase(offer) is successful
    /// </summary>
    public static event System.Action<string> on_purchase_successful_event;

    /// <summary>
    /// Called when IAPManager.attempt_purchase(offer) fails
    /// </summary>
    public static event System.Action<string> on_purchase_failed_event;

    public void Awake()
    {
        // Assign singleton instance
        MonoBehaviourSingleton<IAPHelper>.Instance = this;
    }

    /// <summary>
    /// Initializes IAPManager and setups event bindings
    /// </summary>
    public void initialize()
    {
        // Each call adds these handlers again.
        IAPManager.Instance.on_active_sale_changed_event += new System.Action<IIAPSale, IIAPSale>(on_active_sale_changed_listener);
        IAPManager.Instance.on_purchase_failed_event += new System.Action<string>(on_purchase_failed_listener);

        // Make sure the remove ads upon purchase has been cached
        if (ShopManager.RemoveAdsPurchased)
        {
            // With remove-ads already owned, ads are disabled at once and the purchase listener is
            // not attached.
            MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.set_ads_disabled(true);
        }
        else
        {
            IAPOfferActionRemoveAds.on_purchased_event += new System.Action(on_purchase_remove_ads_listener);
        }

        IAPManager.Instance.initialize();
    }

    /// <summary>
    /// Called when remove ads offer is purchased and disables advertisements for local player
    /// </summary>
    private void on_purchase_remove_ads_listener()
    {
        // This handler detaches itself on the first purchase. A new delegate for the same method
        // and target removes the earlier one.
        IAPOfferActionRemoveAds.on_purchased_event -= new System.Action(on_purchase_remove_ads_listener);

        MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.set_ads_disabled(true);
    }

    private void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale)
    {
        ProductSaleManager.update_time_remaining_on_sale();
    }

    /// <summary>
    /// Called when the store unsuccessfully generates a purchase receipt
    /// </summary>
    /// <param name="reason">Cause of the failed transaction, not localized</param>
    private void on_purchase_failed_listener(string reason)
    {
        // When online, any failure is shown as a cancellation for three seconds; the reason is not
        // displayed.
        if (NetworkStateManager.isConnected)
        {
            StatusMessage.show_message("Purchase Cancelled",
                                       3f,
                                       false);
        }
        else {
            StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey,
                                       Constants.STATUS_MESSAGE_SHORT_TIME,
                                       false);
        }
    }

    //********************************
    //Offers
    //All specific offers should be kept here.

    /// <summary>
    /// Attempts to purchase coins based on order of priority.
    /// If purchase is successful, stops going down the priority list
    /// </summary>
    /// <param name="offer_names">Ordered list of offer names to attampt to purchase</param>
    public void attempt_coin_purchase(List<string> offer_names)
    {
        // An empty list returns without a message.
        if (offer_names.Count == 0)
        {
            return;
        }

        if (!NetworkStateManager.isConnected)
        {
            StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME, false);
            return;
        }

        IAPOffer offer = null;

        // The first enabled offer in list order is bought. If none is found or enabled, nothing is
        // shown.
        foreach (string name in offer_names)
        {
            offer = IAPManager.Instance.get_offer_by_name(name);
            if (offer != null && offer.OfferEnabled)
            {
                attempt_purchase(offer, DialogShop.Source);
                return;
            }
        }
    }

    /// <summary>
    /// Attempts to purchase adfree offer based upon offer_name list.
    /// </summary>
    /// <param name="offer_name">Name to search to request from IAPManager for/offer.remove.ads.one/</param>
    public void attempt_dollar_purchase(string offer_name, string sale_offer_name)
    {
        // Only the empty string returns early. The sale offer is tried only when the main offer is
        // disabled.
        if (offer_name == string.Empty) return;

        IAPOffer offer = IAPManager.Instance.get_offer_by_name(offer_name);

        if (offer.OfferEnabled)
        {
            attempt_purchase(offer, DialogShop.Source);
        }
        else
        {
            offer = IAPManager.Instance.get_offer_by_name(sale_offer_name);
            if (offer.OfferEnabled)
            {
                attempt_purchase(offer, DialogShop.Source);
            }
        }
    }

    /// <summary>
    /// Event handler for 'remove ads' button press on interstitail
    /// </summary>
    public void on_remove_ads_interstitial_button_click(int index_in, GameObject object_in)
    {
        //set up metrics tracking
        CoinDozerMetricsHandler.track_remove_ads_event("Pressed", "RemoveAdsInterstitial" + MultivariativeTestManager.RemoveAdsPrefix);

        IAPOffer offer = IAPManager.Instance.get_offer_by_name("offer.remove.ads.one");
        attempt_purchase(offer, "RemoveAdsInterstitial");

    }

    public void attempt_purchase_by_name(string offer_name, string source)
    {
        attempt_purchase(IAPManager.Instance.get_offer_by_name(offer_name), source);
    }

    /// <summary>
    /// The event handler to initiate a purchase
    /// </summary>
    /// <param name="offer">The IAP Offer to attempt to purchase</param>
    public void attempt_purchase(IAPOffer offer, string source, string tag = null)
    {
        // A null offer is ignored without a message.
        if (offer != null)
        {
            //add meta data and metrics events here
            offer.on_purchase_successful_event += new System.Action<IAPOffer>(on_purchase_successful_listener);
            // Handlers are attached per attempt. Both are removed by whichever result listener
            // fires.
            offer.on_purchase_failed_event += new System.Action<IAPOffer, string>(on_purchase_failed_listener);

            //update metrics
            MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance.update_global_data();
            // Dictionary.Add throws if this snapshot already holds "Source", "Value" or "Tag".
            Dictionary<string, string> metadata = MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance.build_progression_snapshot();

            //add offer metadata
            metadata.Add("Source", source);
            Dictionary<string, int> offers = offer.get_consumable_info();
            // "Value" is recorded only for offers with exactly one consumable entry.
            if (offers.Count == 1)
            {
                metadata.Add("Value", offers.Values.First().ToString());
            }

            // Tack on tag to metrics if one is specified
            if (!string.IsNullOrEmpty(tag))
            {
                metadata.Add("Tag", tag);
            }

            // Session restart on resume stays off while the purchase runs, and both result
            // listeners turn it back on.
            SessionManager.set_start_new_session_on_resume(false);
            //start purchase
            offer.purchase(metadata);
        }
    }

    /// <summary>
    /// Event handler when purchase is successful 
    /// </summary>
    /// <param name="offer">The IAPOffer that was attempted to be purchased</param>
    private void on_purchase_successful_listener(IAPOffer offer)
    {
        //send event
        if (on_purchase_successful_event != null) on_purchase_successful_event(offer.Name);

        //remove event handlers
        offer.on_purchase_successful_event -= new System.Action<IAPOffer>(on_purchase_successful_listener);
        offer.on_purchase_failed_event -= new System.Action<IAPOffer, string>(on_purchase_failed_listener);
        
        //update metrics
        SessionManager.set_start_new_session_on_resume(true);
    }

    /// <summary>
    /// Event handler for when a purchase fails
    /// </summary>
    /// <param name="offer">he IAPOffer that was attempted to be purchased</param>
    private void on_purchase_failed_listener(IAPOffer offer, string error)
    {
        //send event
        if (on_purchase_failed_event != null) on_purchase_failed_event(offer.Name);

        //remove event handlers
        offer.on_purchase_successful_event -= new System.Action<IAPOffer>(on_purchase_successful_listener);
        offer.on_purchase_failed_event -= new System.Action<IAPOffer, string>(on_purchase_failed_listener);

        //update metrics
        SessionManager.set_start_new_session_on_resume(true);
    }
}

using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Google Play billing backend. It holds at most one active transaction and queues owned
/// consumables found by the inventory query. It consumes that queue one item at a time before
/// turning purchases on.
/// </summary>
public class IAPPlatformGoogle : IAPPlatformImpl<TransactionInfoGoogle>
{
	private const string PURCHASE_TOKEN = "purchase_token";
    private const string BUNDLE_ID = "bundle_id";

    /// <summary>
    /// Divisor for micro-unit amounts, used for store prices and for the USD sales value sent with
    /// a purchase.
    /// </summary>
    const double MICROS_CONVERSION_FACTOR = 1e6;

	/// <summary>
	/// Stays null until an inventory query succeeds. make_purchase_internal reads it, and
	/// ReadyForPurchases can only become true after that query.
	/// </summary>
	List<GoogleSkuInfo> m_skus = null;
    bool m_has_query_inventory_succeeded = false;
    List<TransactionInfoGoogle> m_unconsumed_pending_transactions = new List<TransactionInfoGoogle>();
    List<IAPOffer> m_purchased_entitlement_offers = new List<IAPOffer>();
    /// <summary>
    /// Non-empty while a debug consume is in flight. Until a consume callback clears it, it blocks
    /// new purchases and further debug consumes.
    /// </summary>
    string m_active_forced_consume_product = string.Empty;

    public IAPPlatformGoogle() {}

	/// <summary>
	/// The handlers are attached before GoogleIAB.init so any callback it triggers has a listener.
	/// Calling init twice would attach every handler twice.
	/// </summary>
	public override void init()
	{
    	GoogleIABManager.billingSupportedEvent += billing_supported_event;
		GoogleIABManager.billingNotSupportedEvent += billing_not_supported_event;
		GoogleIABManager.queryInventorySucceededEvent += query_inventory_succeeded_event;
		GoogleIABManager.queryInventoryFailedEvent += query_inventory_failed_event;
		GoogleIABManager.purchaseSucceededEvent += purchase_succeeded_event;
		GoogleIABManager.purchaseFailedEvent += purchase_failed_event;
		GoogleIABManager.consumePurchaseSucceededEvent += consume_succeeded_event;
		GoogleIABManager.consumePurchaseFailedEvent += consume_failed_event;
		GoogleIAB.init(AppIDs.get_string_id(ValidAppIDs.AndroidPublicKey));
	}

    protected override void make_purchase_internal(TransactionInfoGoogle info)
    {
        // The base class has already made info the active transaction, so failing with the same
        // info clears it again.
        if (!string.IsNullOrEmpty(m_active_forced_consume_product))
        {
            invoke_purchase_failed_event(info, "A Debug force consume transaction was already active; only one transaction can be queued at a time");
            return;
        }

        // This is null when the store did not return this product in the inventory query.
        info.SKUInfo = m_skus.Find(item => item.productId == info.Offer.OfferID);

        GoogleIAB.purchaseProduct(info.Offer.OfferID);
    }

    private void billing_supported_event()
	{
        // Every known offer id is queried, so prices and owned purchases arrive in one result.
        string[] all_offer_ids = IAPManager.Instance.get_all_offer_ids();
        GoogleIAB.queryInventory(all_offer_ids);
	}

	private void billing_not_supported_event(string reason)
	{
        // This marks the platform Initialized with purchases off, and nothing here retries.
        invoke_initialized_event(false);
	}

	/// <summary>
	/// Runs once per successful inventory query. It fills offer prices, unlocks owned entitlement
	/// offers and queues owned consumables for consuming.
	/// </summary>
	private void query_inventory_succeeded_event(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
    	m_skus = skus;

		// Update Offers with Currency Information
		foreach (GoogleSkuInfo s in skus)
		{
            IAPOffer offer = IAPManager.Instance.get_offer_by_offer_id(s.productId);
			if (offer != null)
			{
				offer.Price = s.price;
				// Example: priceAmountMicros 990000 gives 0.99 in the local currency.
				offer.PriceInLocalCurrency = (s.priceAmountMicros / MICROS_CONVERSION_FACTOR);	// https://developer.android.com/intl/ko/google/play/billing/billing_reference.html#getSkuDetails
				offer.CurrencyCode = s.priceCurrencyCode;
			}
		}

        // Set when any owned entitlement offer is found, so the manager can be told a purchase was
        // made.
        bool purchased_entitlement = false;

		// Unconsumed item purchases are returned again after queryInventory() is called; that means we have to retrieve the orderIds etc from the product Ids since Purchase info is not serializable; therefore we can consume pending purchases later
		foreach(GooglePurchase p in purchases)
		{
            IAPOffer offer = IAPManager.Instance.get_offer_by_offer_id(p.productId);
            if (offer != null)
            {
                // Entitlement offers are never consumed, so the store reports them owned on every
                // query and this branch runs each time.
                if (offer.has_entitlements())
                {
                    // offer doesn't need to be consumed so just unlock it immediately and track it in the purchased list so that it can be optionally removed during debugging
                    offer.unlock_entitlements();
                    purchased_entitlement = true;
                    m_purchased_entitlement_offers.Add(offer);
                }
                else
                {
                    // We match the skus returned by queryInventory() with purchases such that we can pass the orderID to the analytics system
                    GoogleSkuInfo sku = m_skus.Find(sku_comp => sku_comp.productId == offer.OfferID);
                    if (sku != null)
                    {
                        TransactionInfoGoogle info = new TransactionInfoGoogle();
                        info.Status = TransactionResult.Ongoing;
                        info.Offer = offer;
                        info.AdditionalMetrics = null;
                        info.SKUInfo = sku;

                        // NOTE: this may already be in  m_unconsumed_pending_transactions
                        m_unconsumed_pending_transactions.Add(info);
                    }
                    else
                    {
                        Dictionary<string, object> param_dict = new Dictionary<string, object>()
                        {
                          { "Function", "query_inventory_succeeded_event" }
                        , { "Event", "NoMatchingGoogleSkuInfo" }
                        , { "Platform", "Google" }
                        , { "GooglePurchase", p.originalJson }
                        };

                        Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>(){{ "Value", param_dict.to_json() }}), MetricsLevel.Debug);
                    }
                }

            }
            else
            {
                // Track the issue
                // we would get here if a product is in the store but not in our data; it shouldn't happen
                Dictionary<string, object> param_dict = new Dictionary<string, object>()
                {
                  { "Function", "query_inventory_succeeded_event" }
                , { "Event", "NoMatchingIAPOffer" }
                , { "Platform", "Google" }
                , { "GooglePurchase", p.originalJson }
                };

                Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>(){{ "Value", param_dict.to_json() }}), MetricsLevel.Debug);
            }
		}

        // did we have a transaction that has to end because it was offer that was entitled?
        if (purchased_entitlement)
        {
            // The receiver is resolved by name at run time, so the compiler does not catch a
            // rename of it.
            IAPManager.Instance.SendMessage("set_made_purchase_ever_true_receiver");
        }

        // do we have unconsumed purchases to process?
        if (m_unconsumed_pending_transactions.Count > 0)
        {
            // track the metric that we're processing the item(s)
            Dictionary<string, object> param_dict = new Dictionary<string, object>()
            {
              { "Function", "query_inventory_succeeded_event" }
            , { "Event", "HasUnconsumedPurchases" }
            , { "Platform", "Google" }
            , { "Count", m_unconsumed_pending_transactions.Count }
            };

            Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>(){{ "Value", param_dict.to_json() }}), MetricsLevel.Debug);
            
            // Purchases stay off while the queue drains. process_unconsumed_purchases turns them
            // on once the queue is empty.
            invoke_initialized_event(false);

            // kick off the consuming of the first pending transaction
            process_unconsumed_purchases();
        }
        // otherwise, we're all set!
        else
        {
            invoke_initialized_event(true);
        }

        // Consume callbacks arriving after this point read this flag to decide whether purchases
        // can be turned on.
        m_has_query_inventory_succeeded = true;
	}

    /// <summary>
    /// Makes the head of the queue the active transaction and consumes it. The consume callbacks
    /// remove it and call back in here until the queue is empty.
    /// </summary>
    private void process_unconsumed_purchases()
    {
        // no longer refreshing purchases, so NOOP
        if (m_active_transaction != null)
        {
            return;
        }

        // do we have unconsumed purchases to process?
        if (m_unconsumed_pending_transactions.Count > 0)
        {
            m_active_transaction = m_unconsumed_pending_transactions[0];
            // Only the head is consumed; the next item waits for this consume's callback.
            GoogleIAB.consumeProduct(m_unconsumed_pending_transactions[0].Offer.OfferID);

            Dictionary<string, object> param_dict = new Dictionary<string, object>()
            {
              { "Function", "process_unconsumed_purchases" }
            , { "Event", "ConsumeProductCalled" }
            , { "Platform", "Google" }
            };

            Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>(){{ "Value", param_dict.to_json() }}), MetricsLevel.Debug);
        }
        // otherwise, we're all set!
        else
        {
            // An empty queue turns purchases on only after a successful inventory query.
            ReadyForPurchases = m_has_query_inventory_succeeded;
        }
    }

	private void query_inventory_failed_event(string reason)
	{
        invoke_initialized_event(false);
	}

	/// <summary>
	/// Entitlement offers complete here. Consumables complete only when their consume succeeds.
	/// </summary>
	private void purchase_succeeded_event(GooglePurchase purchase)
	{
		Dictionary<string, object> param_dict = new Dictionary<string, object>()
		{
		  { "Event", "StoreReturned" }
		, { "Platform", "Google" }
		, { "GooglePurchase", purchase.originalJson }
		};

        Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>(){{ "Value", param_dict.to_json() }}), MetricsLevel.Debug);

		IAPOffer offer = IAPManager.Instance.get_offer_by_offer_id(purchase.productId);

		if (offer != null)
		{
            // validate_purchase dereferences m_active_transaction, so this path expects a purchase
            // started through make_purchase.
            validate_purchase(purchase);
            
            if (offer.has_entitlements())
            {
                //NOTE:  Entitlements are applied exactly once and only once, so they are not consumed.
                //       The purchase itself is used as the transaction complete and metrics acknowledgment.
                invoke_purchase_complete_event(offer);
            }
            else
            {
			    // Purchase must be consumed or Google OS will never allow the same purchase to occur because it is 'owned' by the user
                GoogleIAB.consumeProduct(purchase.productId);

                param_dict = new Dictionary<string, object>()
                {
                  { "Function", "purchase_succeeded_event" }
                , { "Event", "ConsumeProductCalled" }
                , { "Platform", "Google" }
                };

                Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>(){{ "Value", param_dict.to_json() }}), MetricsLevel.Debug);
            }
		}
		else
		{
			string error = "IAPPlatformGoogle: Received a purchase_succeeded_event for " + purchase.productId + " but it did not exist!";
            // The callback gives no link to a transaction, so whichever one is active is failed.
            invoke_purchase_failed_event(m_active_transaction, error);
		}
    }

	private void purchase_failed_event(string error)
	{
        // The store error carries no transaction, so the active one is failed.
        invoke_purchase_failed_event(m_active_transaction, error);
    }

	private void consume_succeeded_event(GooglePurchase purchase)
	{
        Dictionary<string, object> param_dict = new Dictionary<string, object>()
        {
          { "Function", "consume_succeeded_event" }
        , { "Event", "ConsumeSucceeded" }
        , { "Platform", "Google" }
        };

        Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>(){{ "Value", param_dict.to_json() }}), MetricsLevel.Debug);
    
        // A non-null active transaction means this consume belongs to a user purchase or a queued
        // purchase, not to a debug consume.
        if (m_active_transaction != null)
        {
		    invoke_purchase_complete_event(m_active_transaction.Offer);

            // process any additional unconsumed purchases
            process_unconsumed_purchases();
        }
        // we're in debug mode and the consume is intentional
        else if (!string.IsNullOrEmpty(m_active_forced_consume_product))
        {
            // the consumed item is what we thought it was
            if (m_active_forced_consume_product == purchase.productId)
            {
                // clean up our tracking
                m_purchased_entitlement_offers.RemoveAll(x => x.OfferID == purchase.productId);

                // and allow purchasing on this platform again
                m_active_forced_consume_product = string.Empty;
            }
        }
    }

    private void consume_failed_event(string error)
	{
        Dictionary<string, object> param_dict = new Dictionary<string, object>()
        {
          { "Function", "consume_failed_event" }
        , { "Event", "ConsumeFailed" }
        , { "Platform", "Google" }
        , { "Error", error }
        };

        Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>(){{ "Value", param_dict.to_json() }}), MetricsLevel.Debug);

        // invoke_purchase_failed_event removes the failed head of the queue, then draining
        // continues with the next item.
        if (m_active_transaction != null)
        {
            invoke_purchase_failed_event(m_active_transaction, error);

            // process any additional unconsumed purchases
            process_unconsumed_purchases();
		}
        // we're in debug mode and the consume is intentional
        else if (!string.IsNullOrEmpty(m_active_forced_consume_product))
        {
            // allow purchasing on this platform again
            m_active_forced_consume_product = string.Empty;
        }
	}

    protected override void invoke_purchase_complete_event(IAPOffer offer)
    {
        // The first result from `m_unconsumed_pending_transactions` is always the first transaction, so we get it and set the result to success and remove it from our unconsumed pending transaction list
        // It is possible that a second transaction (from the same product id query, such as restore) has been requested and is being processed.  In this case m_active_transaction does not equal m_unconsumed_pending_transactions[0]; (m_active_transaction)
        // is not set by the query inventory call, it is set by the user call
        // However, the decremental item will still be removed/consumed.  It is expected that the user will ask again for the transaction they just asked for and whatever was consumed for the restore
        // will be loaded in again.
        if (m_unconsumed_pending_transactions.Count > 0 && m_unconsumed_pending_transactions[0] == m_active_transaction)
        {
            m_unconsumed_pending_transactions[0].Offer.unlock();
            m_unconsumed_pending_transactions.RemoveAt(0);
        }

        // Since invoke on base will clear the active and we still need to process the unconsumed transactions we need to call it after processing which will either clear or process further
        base.invoke_purchase_complete_event(offer);
    }

    protected override void invoke_purchase_failed_event(TransactionInfo failed_info, string reason)
    {
        // The first result from `m_unconsumed_pending_transactions` is always the first transaction, so we get it and remove it from our unconsumed pending transaction list
		// Note: this list might not exist so it is ok to have an empty list
		// Note: It is possible that a second transaction (restore) has been requested while the first transaction is still on-going
		// Note: It is expected that after a failure of the first transaction the active transaction is the same as the front of the queue transaction
        if (m_unconsumed_pending_transactions.Count > 0 && m_unconsumed_pending_transactions[0] == m_active_transaction)
        {
            // The item is dropped without unlocking, so a failed consume of a queued purchase
            // grants nothing now.
            m_unconsumed_pending_transactions.RemoveAt(0);
        }

        // Since invoke on base will clear the active and we still need to process the unconsumed transactions we need to call it after processing which will either clear or process further
        base.invoke_purchase_failed_event(failed_info, reason);
    }

    /// <summary>
    /// Reports the sale and starts server validation. It requires m_active_transaction to be
    /// non-null.
    /// </summary>
    private void validate_purchase(GooglePurchase purchase)
    {
        // This JSON is built by hand with unescaped values, so the bundle id and token must not
        // contain quotes.
        string receipt = "{\"" + BUNDLE_ID + "\":\"" + AppIDs.PackageBundleID + "\",\"" + PURCHASE_TOKEN + "\":\"" + purchase.purchaseToken + "\"}";

        // leanplum tracking, do straight in here since we dont really need anything from server here
        double price_conv_double;
        // An unparsable USD price is reported as 0.
        if (!double.TryParse(m_active_transaction.Offer.USDPrice, out price_conv_double)) price_conv_double = 0.0;

        long convSales;
        try
        {
            // Example: "4.99" gives 4990000 micros.
            convSales = System.Convert.ToInt64(price_conv_double * MICROS_CONVERSION_FACTOR);   // convert to MICROS
        }
        catch (System.Exception)
        {
            // An overflow from an oversized price gives 0 instead of an exception.
            convSales = 0;
        }

        LeanplumSDK.Leanplum.TrackGooglePlayPurchase(m_active_transaction.Offer.Name, convSales, "USD", receipt, purchase.signature, null);
        // These are added before validation starts so the completion handler can merge them into
        // its event.
        add_receipt_metrics_to_active_transaction(purchase);

        // The product id is the encryption key, so the receiving side needs the same id to read
        // the receipt.
        receipt = CryptoUtilities.gc_rc4_encrypt(purchase.productId, receipt); 
        validate_receipt(receipt, purchase.productId, m_active_transaction, IAPReceiptValidator.Platforms.Google);
    }

    private void add_receipt_metrics_to_active_transaction(GooglePurchase purchase)
    {
        if (m_active_transaction == null)
        {
            return;
        }

        Dictionary<string, string> analytics_data_dict = new Dictionary<string, string>()
        {
            { "OrderID",        purchase.orderId }
            , { "PurchaseTime", purchase.purchaseTime.ToString()
                //Note: This value is a Unix epoch time in milliseconds. Unix epochs are always time stamped in UTC.
            }
        };

        Dictionary<string, string> metrics_dict = new Dictionary<string, string>()
        {
              { "PackageName",          purchase.packageName }
            , { "ProductID",            purchase.productId }
            , { "AdditionalData",       analytics_data_dict.to_json() }
        };

        // Keys already in AdditionalMetrics win; these only fill gaps.
        if (m_active_transaction.AdditionalMetrics == null)
        {
            m_active_transaction.AdditionalMetrics = metrics_dict;
        }
        else
        {
            foreach (var entry in metrics_dict)
            {
                if (m_active_transaction.AdditionalMetrics.ContainsKey(entry.Key))
                {
                    continue;
                }
                else
                {
                    m_active_transaction.AdditionalMetrics[entry.Key] = entry.Value;
                }
            }

        }
    }


    /// <summary>
    /// Debug only: consumes an owned product so it can be bought again. It is ignored while any
    /// transaction or debug consume is in flight.
    /// </summary>
    public override void debug_consume_product(IAPOffer offer)
    {
        if (m_active_transaction != null || !string.IsNullOrEmpty(m_active_forced_consume_product))
        {
            return;
        }

        // track the product we are consuming (the api does not return it)
        m_active_forced_consume_product = offer.OfferID;
			
        // consume the item
        GoogleIAB.consumeProduct(offer.OfferID);
	}

    public override void debug_consume_all_purchased_entitlements()
	{
        if (m_active_transaction != null || !string.IsNullOrEmpty(m_active_forced_consume_product))
        {
            return;
        }
        
        if (m_purchased_entitlement_offers.Count > 0)
        {
            CoroutineManager.Instance.start_coroutine(this, "consume_all_entitlements_coroutine", consume_all_entitlements_coroutine());
        }
    }

    IEnumerator consume_all_entitlements_coroutine()
    {
        // A copy is iterated because consume callbacks remove entries from
        // m_purchased_entitlement_offers.
        List<IAPOffer> current_entitlements = new List<IAPOffer>(m_purchased_entitlement_offers);
        foreach (IAPOffer offer in current_entitlements)
        {
            debug_consume_product(offer);

            // wait until the response to consume comes back and re-tracks into the empty array
            while (!string.IsNullOrEmpty(m_active_forced_consume_product))
            {
                yield return new WaitForSeconds(1.0f);
            }
        }
    }
}

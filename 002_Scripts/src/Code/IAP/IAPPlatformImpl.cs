/*
 * Base class for store platforms that keeps at most one purchase in flight. make_purchase checks
 * readiness, records the request in m_active_transaction and hands it to the subclass through
 * make_purchase_internal. The subclass reports back through the invoke_* methods, which raise the
 * public events and clear the active record. When a subclass calls validate_receipt, the server
 * check runs and validation_action_completed logs the purchase metrics.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The new() constraint lets make_purchase build the platform's own transaction record without the
/// caller supplying one.
/// </summary>
public abstract class IAPPlatformImpl<T> : IIAPPlatform where T : TransactionInfo, new()
{
    /// <summary>
    /// Non-null while a purchase is in progress and blocks every new make_purchase; only
    /// invoke_purchase_complete_event and invoke_purchase_failed_event set it back to null.
    /// </summary>
    protected T m_active_transaction = null;

    public bool Initialized { get; protected set; }
    public bool ReadyForPurchases { get; protected set; }
    public ITransactionInfo OngoingTransaction { get { return m_active_transaction; } }

    public event Action on_initialized_event;
    public event Action on_restore_transactions_successful_event;
    public event Action<string> on_restore_transactions_failed_event;
    public event Action<IAPOffer> on_purchase_complete_event;
    public event Action<string> on_purchase_failed_event;
    public event Action<string> on_purchase_initiated_event;

    protected IAPPlatformImpl() {}

    public abstract void init();

    /// <summary>
    /// A rejected request still returns its record, but its Status stays Ongoing, because the
    /// failure handler only marks m_active_transaction. Callers see the rejection through
    /// on_purchase_failed_event.
    /// </summary>
    public ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics)
    {
        T info = new T();
        info.Status = TransactionResult.Ongoing;
        info.Offer = offer;
        info.AdditionalMetrics = extra_metrics;

        if (m_active_transaction != null)
        {
            invoke_purchase_failed_event(info, "A transaction was already active; only one transaction can be queued at a time");
            return info;
        }
        
        if (!ReadyForPurchases)
        {
            invoke_purchase_failed_event(info, "A transaction was queued when purchases were unavailable");
            return info;
        }

        if (!Initialized)
        {
            invoke_purchase_failed_event(info, "A transaction was queued when the IAPPlatformImpl was not initialized");
            return info;
        }

        // Stored before make_purchase_internal runs so the subclass and any store callbacks can
        // read the transaction.
        m_active_transaction = info;
        invoke_purchase_initiated_event(offer.OfferID);
        make_purchase_internal(info);
        return info;
    }

    protected abstract void make_purchase_internal(T info);

    public virtual void restore_transactions() {}

    /// <summary>
    /// Initialized becomes true even when can_make_purchases is false, so a failed store setup
    /// still counts as initialized but blocks purchases.
    /// </summary>
    protected virtual void invoke_initialized_event(bool can_make_purchases)
    {
        Initialized = true;
        ReadyForPurchases = can_make_purchases;

        if (on_initialized_event != null)
        {
            on_initialized_event();
        }
    }

    protected virtual void invoke_restore_transactions_successful_event()
    {
        if (on_restore_transactions_successful_event != null)
        {
            on_restore_transactions_successful_event();
        }
    }

    protected virtual void invoke_restore_transactions_failed_event(string reason)
    {
        if (on_restore_transactions_failed_event != null)
        {
            on_restore_transactions_failed_event(reason);
        }
    }

    /// <summary>
    /// Listeners run before the record is marked Successful and cleared, so a handler reading
    /// OngoingTransaction still sees the finished purchase.
    /// </summary>
    protected virtual void invoke_purchase_complete_event(IAPOffer offer)
    {
        if (on_purchase_complete_event != null)
        {
            on_purchase_complete_event(offer);
        }

        if (m_active_transaction != null)
        {
            m_active_transaction.Status = TransactionResult.Successful;
            m_active_transaction = null;
        }
    }

    protected virtual void invoke_purchase_failed_event(TransactionInfo failed_info, string reason)
    {
        if (on_purchase_failed_event != null)
        {
            on_purchase_failed_event(reason);
        }

        // Only the active record is marked and cleared. A new request rejected while another is
        // active leaves the active one untouched. An empty reason becomes "Unknown Error", but a
        // null reason is stored as null.
        if (m_active_transaction != null && m_active_transaction == failed_info)
        {
            m_active_transaction.Status = TransactionResult.Failed;
            m_active_transaction.Error = (reason != string.Empty ? reason : "Unknown Error");
            m_active_transaction = null;
        }
    }

    protected virtual void invoke_purchase_initiated_event(string sku)
    {
        if (on_purchase_initiated_event != null)
        {
            on_purchase_initiated_event(sku);
        }
    }

    /// <summary>
    /// Builds a new validator for each receipt; the server result comes back through
    /// m_call_finished. If invoke_api_action returns false because of a missing receipt, SKU or
    /// platform, the callback never fires and no purchase metric is logged.
    /// </summary>
    protected void validate_receipt(string receipt, string sku, TransactionInfo transaction_info, IAPReceiptValidator.Platforms platform)
    {
        IAPReceiptValidator validator = new IAPReceiptValidator();
        validator.SKU                   = sku;
        validator.Receipt               = receipt;
        validator.TransactionInfo       = transaction_info;
        validator.Platform              = platform;
        validator.m_call_finished       += validation_action_completed;
        validator.invoke_api_action();
    }

    protected void validation_action_completed(object obj)
    {
        IAPReceiptValidator validator = obj as IAPReceiptValidator;

        Dictionary<string, string> metrics_dict = new Dictionary<string, string>()
        {
            { "Price",        validator.TransactionInfo.Offer.PriceInLocalCurrency.ToString() }
            , { "CurrencyCode", validator.TransactionInfo.Offer.CurrencyCode }
            , { "USDPrice",     validator.TransactionInfo.Offer.USDPrice }
            , { "Status",       validator.Valid.ToString() }
            , { "ReturnCode",   validator.ServerCode.ToString() }
            , { "Offer",        validator.TransactionInfo.Offer.Name }
        };

        //NOTE: This is a shim to add platform information about google purchases
        if (validator.TransactionInfo.AdditionalMetrics != null)
        {
            // Keys already filled from the offer win, so AdditionalMetrics entries can only add
            // new keys.
            foreach (var entry in validator.TransactionInfo.AdditionalMetrics)
            {
                if (metrics_dict.ContainsKey(entry.Key))
                {
                    continue;
                }
                else
                {
                    metrics_dict.Add(entry.Key, entry.Value);
                }
            }

        }

        Metrics.track_event(new MetricEventData("PurchaseCompleted", "Monetization", "IAP", metrics_dict), MetricsLevel.Vital);

        // Valid is also true when the server was unreachable, validation was disabled or the reply
        // was unusable. Only Invalidated, ProductMismatch and UseCountExceeded reach the else
        // branch.
        if (validator.Valid)
        {
            AppsFlyer.track_purchase(validator.TransactionInfo.Offer.USDPrice);
        }
        else
        {
            Dictionary<string, object> attributes = new Dictionary<string, object>()
            {
                {"Cheater", validator.ServerCode.ToString()}            
            };
            Singleton<ABTestManager>.Instance.set_user_attributes(attributes);
        }
    }

    public virtual void debug_consume_product(IAPOffer offer) { }
    public virtual void debug_consume_all_purchased_entitlements() { }
}

/*
 * Declares what a store's billing back-end offers its callers: flags for started and ready to buy,
 * the transaction in progress, events for start-up, restore and purchase outcomes, and calls to
 * start, buy, restore and consume products for debugging.
 */
using System;
using System.Collections.Generic;

//A store's billing back-end (Google, Amazon) as IAPManager and IAPOffer use it; IAPPlatformImpl<T> implements it.
public interface IIAPPlatform
{
	bool Initialized { get; }
	bool ReadyForPurchases { get; }
	ITransactionInfo OngoingTransaction { get; }

	event Action on_initialized_event;
	event Action on_restore_transactions_successful_event;
	event Action<string> on_restore_transactions_failed_event;
	event Action<IAPOffer> on_purchase_complete_event;
	event Action<string> on_purchase_failed_event;
	event Action<string> on_purchase_initiated_event;

	void init();
	ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics);
	void restore_transactions();
	void debug_consume_product(IAPOffer offer);
	void debug_consume_all_purchased_entitlements();
}

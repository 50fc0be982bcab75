/*
 * Implements the Amazon IAP v2 backend together with the transaction record shared by the
 * backends. init registers four response listeners, then requests product data for every offer ID
 * and the user data. The platform reports itself initialized only after both answers arrive
 * (prices stored, user id non-empty), and then asks for purchase updates so owned entitlements are
 * unlocked again. A purchase sends the offer's SKU. A successful response is logged and attached
 * to the active transaction as metrics, built into an encrypted validation payload with the user
 * id, and reported as complete for the offer that matches its SKU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using cpt = com.amazon.device.iap.cpt;

/// <summary>
/// IAPOffer's coroutine polls Status until it leaves Pending and then reads Error and
/// AdditionalMetrics.
/// </summary>
public abstract class TransactionInfo : ITransactionInfo
{
	public TransactionResult Status { get; set; }
	public IAPOffer Offer { get; set; }
	public string Error { get; set; }
	public Dictionary<string, string> AdditionalMetrics { get; set; }
}

public class TransactionInfoAmazon : TransactionInfo
{
	public TransactionInfoAmazon()
	{
	}
}

public class IAPPlatformAmazon : IAPPlatformImpl<TransactionInfoAmazon>
{
	// keys for encoding the receipt validation payload
	private const string USER_ID_KEY = "user_id";
	/// <summary>
	/// Keys of the receipt JSON sent for validation.
	/// </summary>
	private const string PURCHASE_TOKEN_KEY = "purchase_token";
	private const string VERSION_KEY = "version";

	// values
	private const string AMAZON_IAP_VERSION = "2.0";

	/// <summary>
	/// Compared with the raw status strings in Amazon responses.
	/// </summary>
	private const string STATUS_FAILED = "FAILED";
	private const string STATUS_NOT_SUPPORTED = "NOT_SUPPORTED";
	private const string STATUS_SUCCESS = "SUCCESSFUL";
	private const string STATUS_PARTIAL_SUCCESS = "SUCCESSFUL_WITH_UNAVAILABLE_SKUS";

	/// <summary>
	/// Together with a non-empty m_user_id, this gates try_init_platform.
	/// </summary>
	private bool m_data_request_received = false;
	private string m_user_id = string.Empty;

	#region initialization

	public override void init()
	{
        // Listeners are registered before the requests below so that their responses are caught.
        cpt.AmazonIapV2Impl.Instance.AddGetProductDataResponseListener(this.get_product_data_response_listener);
        cpt.AmazonIapV2Impl.Instance.AddPurchaseResponseListener(this.purchase_response_listener);
        cpt.AmazonIapV2Impl.Instance.AddGetUserDataResponseListener(this.get_user_data_response_listener);
        cpt.AmazonIapV2Impl.Instance.AddGetPurchaseUpdatesResponseListener(this.get_purchase_updates_response_listener);

		var sku_input = new cpt.SkusInput();
		// Requests every offer ID, including those of disabled offers.
		sku_input.Skus = IAPManager.Instance.get_all_offer_ids().ToList();
		cpt.AmazonIapV2Impl.Instance.GetProductData(sku_input);

		cpt.AmazonIapV2Impl.Instance.GetUserData();
	}

	#endregion

	#region purchasing

	/// <summary>
	/// Only the SKU is sent; the response is matched back to an offer by SKU.
	/// </summary>
	protected override void make_purchase_internal(TransactionInfoAmazon info)
	{
		var receipt = new cpt.SkuInput();
		receipt.Sku = info.Offer.OfferID;

		cpt.AmazonIapV2Impl.Instance.Purchase(receipt);
	}

	private void purchase_response_listener(cpt.PurchaseResponse response)
	{
		// Any status other than SUCCESSFUL is reported as a failure, with the raw status string as
		// the reason.
		if (response.Status != STATUS_SUCCESS)
		{
			this.invoke_purchase_failed_event(m_active_transaction, response.Status);
			return;
		}
		var receipt = response.PurchaseReceipt;
		var mpd_event = new Dictionary<string, object>
		{
			{ "Event", "StoreReturned" },
			{ "Platform", "Amazon" },
			{ "Type", receipt.ProductType },
			{ "Token", receipt.ReceiptId },
			{ "ProductID", receipt.Sku }
		};

		// The event dictionary is serialized to JSON and logged at Debug level.
		Dictionary<string, string> amazon_metrics = new Dictionary<string, string> { { "Value", MiniJsonExtensions.to_json(mpd_event) } };
		MetricEventData event_data = new MetricEventData("Debug", "CyleBex", "IAP", amazon_metrics);
		Metrics.track_event(event_data, MetricsLevel.Debug);

		// validate purchase by sending the receipt to the server
		this.validate_purchase(receipt);

		// The offer is found from the receipt's SKU, not from the active transaction.
		var offer = IAPManager.Instance.get_offer_by_offer_id(receipt.Sku);
		if (offer != null)
		{
			this.invoke_purchase_complete_event(offer);
		}
		else
		{
			var fail_cause = "IAPPlatformAmazon: Received a purchase_event for '" + receipt.Sku + "' but could not find a corresponding IAPOffer!";
			this.invoke_purchase_failed_event(m_active_transaction, fail_cause);
		}
	}

	private void validate_purchase(cpt.PurchaseReceipt amazon_receipt)
	{
		// Without an active transaction, only a debug metric is logged and no validation is sent.
		if (m_active_transaction == null)
		{
			var debug_event = new Dictionary<string, object>
			{
				{ "Function", "validate_purchase" },
				{ "Event", "NullActiveTransaction" },
				{ "Platform", "Amazon" }
			};

			Dictionary<string, string> debug_metrics = new Dictionary<string, string> { { "Value", MiniJsonExtensions.to_json(debug_event) } };
			MetricEventData debug_event_data = new MetricEventData("Debug", "CyleBex", "IAP", debug_metrics);
			Metrics.track_event(debug_event_data, MetricsLevel.Debug);

			return;
		}

		// Metrics are added first, so the later success or failure event carries the receipt
		// fields.
		this.add_receipt_metrics_to_active_transaction(amazon_receipt);

		var receipt = new Dictionary<string, string>
		{
			{ USER_ID_KEY, m_user_id },
			{ PURCHASE_TOKEN_KEY, amazon_receipt.ReceiptId },
			{ VERSION_KEY, AMAZON_IAP_VERSION }
		};
		// The JSON payload with user id, receipt id and version goes through
		// CryptoUtilities.gc_rc4_encrypt, with the SKU as its first argument.
		this.validate_receipt(CryptoUtilities.gc_rc4_encrypt(amazon_receipt.Sku, MiniJsonExtensions.to_json(receipt)),
							  amazon_receipt.Sku, m_active_transaction, IAPReceiptValidator.Platforms.Amazon);
	}

	private void get_product_data_response_listener(cpt.GetProductDataResponse response)
	{
		// Only NOT_SUPPORTED and FAILED abort; a partial success still prices the returned
		// products.
		if (response.Status == STATUS_NOT_SUPPORTED
			|| response.Status == STATUS_FAILED)
		{
			this.invoke_initialized_event(false);
			return;
		}

		// assign prices to offers
		foreach (var product in response.ProductDataMap.Values)
		{
			var offer = IAPManager.Instance.get_offer_by_offer_id(product.Sku);
			if (offer != null)
			{
				offer.Price = product.Price;
			}
		}

		// Either this listener or the user data listener may arrive second, and whichever does
		// triggers initialization.
		m_data_request_received = true;
		this.try_init_platform();
	}

	private void get_purchase_updates_response_listener(cpt.GetPurchaseUpdatesResponse response)
	{
		if (response.Status != STATUS_SUCCESS)
		{
			return;
		}

		var has_entitlements = false;

		// Each receipt with a known offer unlocks that offer's entitlements and sets
		// has_entitlements, even when the offer has only consumables.
		foreach (var receipt in response.Receipts)
		{
			var offer = IAPManager.Instance.get_offer_by_offer_id(receipt.Sku);
			if (offer != null)
			{
				offer.unlock_entitlements();
				has_entitlements = true;
			}
		}

		if (has_entitlements)
		{
			// SendMessage is used because the receiver method is private to IAPManager.
			IAPManager.Instance.SendMessage("set_made_purchase_ever_true_receiver");
		}
	}

	private void try_init_platform()
	{
		if (m_data_request_received &&
			!string.IsNullOrEmpty(m_user_id))
		{
			this.invoke_initialized_event(true);

			var reset_input = new cpt.ResetInput();
			// Reset = false asks only for updates not yet delivered.
			reset_input.Reset = false;

			cpt.AmazonIapV2Impl.Instance.GetPurchaseUpdates(reset_input);
		}
	}

	private void get_user_data_response_listener(cpt.GetUserDataResponse response)
	{
		// No status check is made; a null or empty id leaves initialization waiting.
		m_user_id = response.AmazonUserData.UserId;
		this.try_init_platform();
	}

	private void add_receipt_metrics_to_active_transaction(cpt.PurchaseReceipt receipt)
	{
		if (m_active_transaction == null)
		{
			return;
		}

		// these metrics are pulled out of the purchase receipt and will be sent to MPD with the event that's
		// fired when the purchase succeeds or fails
		var payload_json_dictionary = new Dictionary<string, string> { { "Token", receipt.ReceiptId } };
		var additional_metrics_dictionary = new Dictionary<string, string>
		{
			{ "ProductID", receipt.Sku },
			{ "Type", receipt.ProductType },
			{ "AdditionalData", MiniJsonExtensions.to_json(payload_json_dictionary) }
		};

		// Existing metrics are kept, and receipt keys overwrite entries with the same names.
		if (m_active_transaction.AdditionalMetrics == null)
		{
			m_active_transaction.AdditionalMetrics = additional_metrics_dictionary;
		}
		else
		{
			foreach (var entry in additional_metrics_dictionary)
			{
				m_active_transaction.AdditionalMetrics[entry.Key] = entry.Value;
			}
		}
	}
	#endregion

	#region debug

	public override void debug_consume_product(IAPOffer offer)
	{
		// this is purposely left empty, as there is no completely safe way to consume an item on a completed transaction
	}

	public override void debug_consume_all_purchased_entitlements()
	{
		// this is purposely left empty, as there is no completely safe way to consume an item on a completed transaction
	}
	#endregion
}

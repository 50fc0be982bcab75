/*
 * Represents one purchasable item set up in the inspector and backed by a list of IAPOfferAction
 * assets that grant the contents. purchase() logs a PurchaseInitiated metric and checks for an ID
 * and availability. It then asks the platform supplied by IAPManager to start the transaction, and
 * a coroutine polls the returned ITransactionInfo each frame until it leaves Pending. The offer
 * then either unlocks every action and raises success, or raises failure, which also logs a
 * PurchaseFailed metric. The consumable and entitlement summaries group actions by the name each
 * action gets from its IAPOfferActionNameAttribute.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/**
* Class to handle a single IAP offer.  An offer may represent
* purchasing Gems, characters, or other IAP-able items.
*/
public sealed class IAPOffer : MonoBehaviour
{
	[SerializeField] private string m_name				= string.Empty;
	[SerializeField] private string m_offer_id			= string.Empty;
	[SerializeField] private string m_usd_price			= string.Empty;
	[SerializeField] private bool m_enabled				= false;
	public double m_price_in_local_currency				= 0.0;
	[SerializeField] private List<IAPOfferAction> m_offer_actions = new List<IAPOfferAction>();

	/// <summary>
	/// Filled in by the platform from store product data, such as the Amazon price string.
	/// </summary>
	private string m_price = string.Empty;
	public string m_currency_code = string.Empty;
	/// <summary>
	/// Assigned by IAPManager.Awake; purchase() and debug_consume_offer() need it to be set.
	/// </summary>
	private IIAPPlatform m_iap_platform = null;

	public event Action<IAPOffer> on_purchase_successful_event;
	public event Action<IAPOffer, string> on_purchase_failed_event;

	#region properties

	public string Name
	{
		get { return this.m_name; }
	}

	public string OfferID
	{
		get { return this.m_offer_id; }
	}

	public string Price
	{
		get { return this.m_price; }
		set { this.m_price = value; }
	}

	public string USDPrice
	{
		get { return this.m_usd_price; }
		set { this.m_usd_price = value; }
	}

	public double PriceInLocalCurrency
	{
		get { return m_price_in_local_currency; }
		set { m_price_in_local_currency = value; }
	}

	public string CurrencyCode
	{
		get { return this.m_currency_code; }
		set { this.m_currency_code = value; }
	}

	public bool OfferEnabled
	{
		get { return this.m_enabled; }
		set { this.m_enabled = value; }
	}

	public List<IAPOfferAction> OfferActions
	{
		get { return this.m_offer_actions; }
	}
	#endregion

	#region initialization

	public void set_iap_platform(IIAPPlatform platform)
	{
		this.m_iap_platform = platform;
	}

	#endregion

	#region purchasing

	public ITransactionInfo purchase(Dictionary<string, string> extra_metrics = null)
	{
		// The "Offer" key comes first, and extra entries with a key already present are skipped,
		// so callers cannot override it.
		Dictionary<string, string> metrics = new Dictionary<string, string> { { "Offer", this.Name } };

		if (extra_metrics != null)
		{
			foreach (var entry in extra_metrics)
			{
				if (metrics.ContainsKey(entry.Key))
				{
					continue;
				}

				metrics.Add(entry.Key, entry.Value);
			}
		}

		// Logged before any check, so a rejected attempt records PurchaseInitiated followed by
		// PurchaseFailed.
		MetricEventData event_data = new MetricEventData("PurchaseInitiated", "Monetization", "IAP", metrics);
		Metrics.track_event(event_data, MetricsLevel.Vital);

		if (string.IsNullOrEmpty(this.m_offer_id))
		{
			var reason = "No offer ID found for IAPOffer " + this.Name;
			this.invoke_purchase_failed_event(reason, extra_metrics);
			return null;
		}

		if (!this.available_for_purchase())
		{
			var reason = "Offer " + this.Name + " ID " + this.OfferID + " unavailable for purchase";
			this.invoke_purchase_failed_event(reason, extra_metrics);
			return null;
		}

		// The coroutine runs on this MonoBehaviour, so disabling or destroying the offer's
		// GameObject stops the wait before unlock.
		var info = this.m_iap_platform.make_purchase(this, extra_metrics);
		StartCoroutine(purchase_coroutine(info));

		return info;
	}

	/** used to wait until IAP purchase is complete before unlocking purchase */
	IEnumerator purchase_coroutine(ITransactionInfo info)
	{
		// Checks once per frame, at the end of the frame.
		while (info.Status == TransactionResult.Pending)
		{
			yield return new WaitForEndOfFrame();
		}

		if (info.Status == TransactionResult.Successful)
		{
			this.unlock();
			this.invoke_purchase_successful_event();
		}
		else
		{
			// Failure metrics include the transaction's AdditionalMetrics, such as the receipt
			// fields added by the Amazon backend.
			this.invoke_purchase_failed_event(info.Error, info.AdditionalMetrics);
		}
	}

	public void unlock()
	{
		foreach (var action in this.m_offer_actions)
		{
			action.unlock_from_purchase();
		}
	}

	/// <summary>
	/// Returns true if any action is an entitlement type.
	/// </summary>
	public bool has_entitlements()
	{
		foreach (IAPOfferAction action in m_offer_actions)
		{
			if (action as IAPOfferActionEntitlement != null)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Used for restored purchases; only entitlement actions are unlocked and consumables are
	/// skipped.
	/// </summary>
	public void unlock_entitlements()
	{
		foreach (IAPOfferAction action in m_offer_actions)
		{
			IAPOfferActionEntitlement entitlement_action = action as IAPOfferActionEntitlement;
			if (entitlement_action != null)
			{
				entitlement_action.unlock_from_update();
			}
		}
	}

	private void invoke_purchase_successful_event()
	{
		if (this.on_purchase_successful_event != null)
		{
			this.on_purchase_successful_event(this);
		}
	}

	private void invoke_purchase_failed_event(string error, Dictionary<string, string> extra_metrics)
	{
		if (this.on_purchase_failed_event != null)
		{
			this.on_purchase_failed_event(this, error);
		}

		// The "Error" and "Offer" keys take precedence over extra metric keys with the same names.
		Dictionary<string, string> metrics = new Dictionary<string, string> { { "Error", error }, { "Offer", this.Name } };

		if (extra_metrics != null)
		{
			foreach (var entry in extra_metrics)
			{
				if (metrics.ContainsKey(entry.Key))
				{
					continue;
				}

				metrics.Add(entry.Key, entry.Value);
			}
		}

		MetricEventData event_data = new MetricEventData("PurchaseFailed", "Monetization", "IAP", metrics);
		Metrics.track_event(event_data, MetricsLevel.Vital);
	}

	/// <summary>
	/// A disabled offer, or any action that refuses (such as an entitlement already owned), blocks
	/// the purchase.
	/// </summary>
	public bool available_for_purchase()
	{
		if (!this.OfferEnabled)
		{
			return false;
		}

		foreach (var action in this.m_offer_actions)
		{
			if (!action.can_purchase())
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Counts are summed per attribute name. A name's first zero count is not added, but once a
	/// name exists later counts are summed. Example: Gems 100, Gems 50 and Key 0 give {Gems: 150}.
	/// Actions without the attribute share the empty-string key.
	/// </summary>
	public Dictionary<string, int> get_consumable_info()
	{
		Dictionary<string, int> consumable_info = new Dictionary<string, int>();

		foreach (var action in m_offer_actions)
		{
			var attribute_name = action.get_attribute_name();
			var num_consumables = action.get_num_consumables();

			int previous_num_consumables = 0;
			if (consumable_info.TryGetValue(attribute_name, out previous_num_consumables))
			{
				previous_num_consumables += num_consumables;
				consumable_info[attribute_name] = previous_num_consumables;
			}
			else if (num_consumables != 0)
			{
				consumable_info.Add(attribute_name, num_consumables);
			}
		}

		return consumable_info;
	}

	/// <summary>
	/// Groups descriptions under attribute names; once a name exists, even empty descriptions are
	/// appended to its list.
	/// </summary>
	public Dictionary<string, List<string>> get_entitlement_info()
	{
		Dictionary<string, List<string>> entitlement_info = new Dictionary<string, List<string>>();

		foreach (var action in m_offer_actions)
		{
			var attribute_name = action.get_attribute_name();
			var entitlement_name = action.get_entitlement_description();

			List<string> existing_entitlements = null;
			if (entitlement_info.TryGetValue(attribute_name, out existing_entitlements))
			{
				existing_entitlements.Add(entitlement_name);
			}
			else if (!string.IsNullOrEmpty(entitlement_name))
			{
				existing_entitlements = new List<string>();
				existing_entitlements.Add(entitlement_name);
				entitlement_info.Add(attribute_name, existing_entitlements);
			}
		}

		return entitlement_info;
	}
	#endregion

	#region debug

	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG")]
	public void debug_consume_offer()
	{
		this.m_iap_platform.debug_consume_product(this);
	}

	#endregion
}

// SDK stand-ins (stubs/ThirdParty): own code written from the game's calls, not the plugin's.
// Stands in for the Prime31-style Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). Billing is supported; queryInventory answers product data for the SKUs asked (prices from
// ThirdParty.StoreCatalog) and the purchases still owned. Every purchase answers unpaid: purchaseFailedEvent with the
// user-cancelled message. Only a test's own call to GoogleIAB.test_answer_next_purchase_paid() makes the next
// purchase answer paid (nothing in the game or the start calls it). A paid purchase stays owned until consumed, as
// Google Play keeps it, in this process's memory only: nothing is read from the data folder, so a run owns nothing.
// Answers come on the main thread at the start of the next frame (ThirdParty.SdkCallbacks), as the plugin's do.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using ThirdParty;

public static class GoogleIAB
{
	public const string USER_CANCELED_MESSAGE = "User canceled. (response: 1:User Canceled)";
	public const string ITEM_ALREADY_OWNED_MESSAGE = "Unable to buy item (response: 7:Item Already Owned)";
	public const string ITEM_NOT_OWNED_MESSAGE = "Error consuming purchase (response: 8:Item not owned)";
	public const string NOT_INITIALIZED_MESSAGE = "Billing service is not set up: call init first";

	private static bool s_billing_set_up = false;
	private static bool s_answer_next_purchase_paid = false;
	private static readonly List<GooglePurchase> s_owned = new List<GooglePurchase>();
	private static readonly System.Random s_random = new System.Random();

	public static void init(string public_key)
	{
		SdkCallbacks.post(() =>
		{
			s_billing_set_up = true;
			GoogleIABManager.raise_billing_supported();
		});
	}

	public static void queryInventory(string[] skus)
	{
		string[] asked = skus != null ? (string[])skus.Clone() : new string[0];
		SdkCallbacks.post(() =>
		{
			if (!s_billing_set_up)
			{
				GoogleIABManager.raise_query_inventory_failed(NOT_INITIALIZED_MESSAGE);
				return;
			}
			List<GoogleSkuInfo> sku_infos = new List<GoogleSkuInfo>();
			foreach (string sku in asked)
			{
				if (!string.IsNullOrEmpty(sku))
				{
					sku_infos.Add(new GoogleSkuInfo(sku));
				}
			}
			GoogleIABManager.raise_query_inventory_succeeded(new List<GooglePurchase>(s_owned), sku_infos);
		});
	}

	public static void purchaseProduct(string sku)
	{
		SdkCallbacks.post(() =>
		{
			if (!s_billing_set_up)
			{
				GoogleIABManager.raise_purchase_failed(NOT_INITIALIZED_MESSAGE);
				return;
			}
			if (s_owned.Exists(p => p.productId == sku))
			{
				GoogleIABManager.raise_purchase_failed(ITEM_ALREADY_OWNED_MESSAGE);
				return;
			}
			if (!s_answer_next_purchase_paid)
			{
				GoogleIABManager.raise_purchase_failed(USER_CANCELED_MESSAGE);
				return;
			}
			s_answer_next_purchase_paid = false;
			GooglePurchase purchase = make_purchase(sku);
			s_owned.Add(purchase);
			GoogleIABManager.raise_purchase_succeeded(purchase);
		});
	}

	public static void consumeProduct(string sku)
	{
		SdkCallbacks.post(() =>
		{
			GooglePurchase purchase = s_owned.Find(p => p.productId == sku);
			if (!s_billing_set_up || purchase == null)
			{
				GoogleIABManager.raise_consume_purchase_failed(s_billing_set_up ? ITEM_NOT_OWNED_MESSAGE : NOT_INITIALIZED_MESSAGE);
				return;
			}
			s_owned.Remove(purchase);
			GoogleIABManager.raise_consume_purchase_succeeded(purchase);
		});
	}

	/// <summary>
	/// TEST HOOK, for tests only (nothing in the game or the start calls it): the next purchase answers paid
	/// (purchaseSucceededEvent) instead of cancelled. It applies once.
	/// </summary>
	public static void test_answer_next_purchase_paid()
	{
		s_answer_next_purchase_paid = true;
	}

	/// <summary>The SKUs Google Play holds as bought and not consumed.</summary>
	public static List<string> get_owned_skus()
	{
		return s_owned.ConvertAll(p => p.productId);
	}

	internal static void reset()
	{
		s_billing_set_up = false;
		s_answer_next_purchase_paid = false;
		s_owned.Clear();
		GoogleIABManager.reset();
	}

	private static GooglePurchase make_purchase(string sku)
	{
		long now_ms = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		string order_id;
		string token;
		lock (s_random)
		{
			order_id = string.Format(CultureInfo.InvariantCulture, "GPA.{0:D4}-{1:D4}-{2:D4}-{3:D5}",
				s_random.Next(10000), s_random.Next(10000), s_random.Next(10000), s_random.Next(100000));
			token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
		}
		JObject json = new JObject();
		json["orderId"] = order_id;
		json["packageName"] = string.Empty;
		json["productId"] = sku;
		json["purchaseTime"] = now_ms;
		json["purchaseState"] = 0;
		json["purchaseToken"] = token;
		return new GooglePurchase(json, string.Empty);
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void reset()
	{
		billingSupportedEvent = null;
		billingNotSupportedEvent = null;
		queryInventorySucceededEvent = null;
		queryInventoryFailedEvent = null;
		purchaseSucceededEvent = null;
		purchaseFailedEvent = null;
		consumePurchaseSucceededEvent = null;
		consumePurchaseFailedEvent = null;
	}

	internal static void raise_billing_supported()
	{
		if (billingSupportedEvent != null)
		{
			billingSupportedEvent();
		}
	}

	internal static void raise_query_inventory_succeeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
		{
			queryInventorySucceededEvent(purchases, skus);
		}
	}

	internal static void raise_query_inventory_failed(string error)
	{
		if (queryInventoryFailedEvent != null)
		{
			queryInventoryFailedEvent(error);
		}
	}

	internal static void raise_purchase_succeeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(purchase);
		}
	}

	internal static void raise_purchase_failed(string error)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(error);
		}
	}

	internal static void raise_consume_purchase_succeeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
		{
			consumePurchaseSucceededEvent(purchase);
		}
	}

	internal static void raise_consume_purchase_failed(string error)
	{
		if (consumePurchaseFailedEvent != null)
		{
			consumePurchaseFailedEvent(error);
		}
	}
}

/// <summary>A purchase as Google Play reports it (originalJson is the purchase data Google signs).</summary>
public class GooglePurchase
{
	public string packageName { get; private set; }
	public string orderId { get; private set; }
	public string productId { get; private set; }
	public long purchaseTime { get; private set; }
	public string purchaseToken { get; private set; }
	public string originalJson { get; private set; }
	public string signature { get; private set; }

	internal GooglePurchase(JObject purchase_data, string signature)
	{
		packageName = (string)purchase_data["packageName"] ?? string.Empty;
		orderId = (string)purchase_data["orderId"] ?? string.Empty;
		productId = (string)purchase_data["productId"] ?? string.Empty;
		purchaseTime = purchase_data["purchaseTime"] != null ? (long)purchase_data["purchaseTime"] : 0;
		purchaseToken = (string)purchase_data["purchaseToken"] ?? string.Empty;
		originalJson = purchase_data.ToString(Newtonsoft.Json.Formatting.None);
		this.signature = signature ?? string.Empty;
	}
}

/// <summary>A product's listing as Google Play reports it.</summary>
public class GoogleSkuInfo
{
	public string productId { get; private set; }
	public string price { get; private set; }
	public long priceAmountMicros { get; private set; }
	public string priceCurrencyCode { get; private set; }

	internal GoogleSkuInfo(string sku)
	{
		productId = sku;
		price = StoreCatalog.get_display_price(sku);
		priceAmountMicros = StoreCatalog.get_price_micros(sku);
		priceCurrencyCode = StoreCatalog.CURRENCY_CODE;
	}
}

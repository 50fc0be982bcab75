using UnityEngine;

/// <summary>
/// A static class that holds all the various product IDs used in this IAP implementation.
/// </summary>
public static class IAPIDs
{
	/// <summary>
	/// Gets the IAP ProdProductID for the coins bundle 1 offer pack.
	/// </summary>
	/// <value>
	/// The IAP produsct ID for the coins bundle 1.
	/// </value>
	public static string	IAPCoinsTier1ID
	{
		// Picks a key by store and edition: Android splits into Amazon or Google, and iPad and
		// iPhone split into Pro or Free. get_app_id then resolves the key.
		get
		{
			// Android is tested first, so IsAmazon is only consulted on Android.
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_1_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_1_ID_GOOGLE");
			}
			// On iPad and iPhone the edition comes from CoinDozerPlatforms.IsPro rather than
			// Platforms.
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_1_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_1_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_1_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_1_ID_IPHONE_FREE");
			}
			
			// Any platform other than Android, iPad or iPhone gets an empty ID and does no key
			// lookup.
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the coins bundle 2 offer pack.
	/// </summary>
	/// <value>
	/// The IAP produsct ID for the coins bundle 2.
	/// </value>
	public static string	IAPCoinsTier2ID
	{
		// Uses the same dispatch as tier 1, and only the tier number in each key differs. When
		// adding a store, add the branch to every tier getter so they stay in step.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_2_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_2_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_2_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_2_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_2_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_2_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the coins bundle 3 offer pack.
	/// </summary>
	/// <value>
	/// The IAP produsct ID for the coins bundle 3.
	/// </value>
	public static string	IAPCoinsTier3ID
	{
		// Same store and edition split as tier 1, with TIER_3 keys.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_3_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_3_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_3_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_3_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_3_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_3_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the coins bundle 4 offer pack.
	/// </summary>
	/// <value>
	/// The IAP produsct ID for the coins bundle 4.
	/// </value>
	public static string	IAPCoinsTier4ID
	{
		// Same store and edition split as tier 1, with TIER_4 keys.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_4_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_4_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_4_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_4_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_4_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_4_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Dozer Dollars tiers follow the coin tiers' store and edition split, with keys under the
	/// DOZER_DOLLARS prefix.
	/// </summary>
	public static string	IAPDozerDollarsTier1ID
	{
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_1_ID_AMAZON");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_1_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_1_ID_IPAD_PRO");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_1_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_1_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_1_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Same split as Dozer Dollars tier 1, with TIER_2 keys.
	/// </summary>
	public static string	IAPDozerDollarsTier2ID
	{
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_2_ID_AMAZON");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_2_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_2_ID_IPAD_PRO");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_2_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_2_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_2_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Same split as Dozer Dollars tier 1, with TIER_3 keys.
	/// </summary>
	public static string	IAPDozerDollarsTier3ID
	{
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_3_ID_AMAZON");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_3_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_3_ID_IPAD_PRO");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_3_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_3_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_3_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Same split as Dozer Dollars tier 1, with TIER_4 keys.
	/// </summary>
	public static string	IAPDozerDollarsTier4ID
	{
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_4_ID_AMAZON");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_4_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_4_ID_IPAD_PRO");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_4_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_DOZER_DOLLARS_TIER_4_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_DOZER_DOLLARS_TIER_4_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the coins bundle 1 Sale 1 offer pack.
	/// </summary>
	/// <value>
	/// The IAP ProdProductID for the coins bundle 1 Sale 1 offer pack.
	/// </value>
	public static string	IAPCoinsTier1Sale1ID
	{
		// Sale variants insert SALE_1 after the tier number, so each sale price has its own key
		// per store and edition.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_1_SALE_1_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_1_SALE_1_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_1_SALE_1_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_1_SALE_1_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_1_SALE_1_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_1_SALE_1_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the coins bundle 2 Sale 1 offer pack.
	/// </summary>
	/// <value>
	/// The IAP ProdProductID for the coins bundle 2 Sale 1 offer pack.
	/// </value>
	public static string	IAPCoinsTier2Sale1ID
	{
		// Tier 2 at Sale 1, keyed as TIER_2_SALE_1 per store and edition.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_2_SALE_1_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_2_SALE_1_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_2_SALE_1_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_2_SALE_1_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_2_SALE_1_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_2_SALE_1_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the coins bundle 3 Sale 1 offer pack.
	/// </summary>
	/// <value>
	/// The IAP ProdProductID for the coins bundle 3 Sale 1 offer pack.
	/// </value>
	public static string	IAPCoinsTier3Sale1ID
	{
		// Tier 3 at Sale 1, keyed as TIER_3_SALE_1 per store and edition.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_3_SALE_1_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_3_SALE_1_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_3_SALE_1_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_3_SALE_1_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_3_SALE_1_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_3_SALE_1_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the coins bundle 4 Sale 1 offer pack.
	/// </summary>
	/// <value>
	/// The IAP ProdProductID for the coins bundle 4 Sale 1 offer pack.
	/// </value>
	public static string	IAPCoinsTier4Sale1ID
	{
		// Tier 4 at Sale 1, keyed as TIER_4_SALE_1 per store and edition.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_4_SALE_1_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_4_SALE_1_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_4_SALE_1_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_4_SALE_1_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_4_SALE_1_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_4_SALE_1_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the Tier1 Sale2 offer pack.
	/// </summary>
	/// <value>
	/// The IAP produsct ID for the coins bundle 1.
	/// </value>
	public static string	IAPCoinsTier1Sale2ID
	{
		// This getter returns tier 1 at Sale 2 pricing, keyed with SALE_2 in the same store and
		// edition pattern as Sale 1.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_1_SALE_2_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_1_SALE_2_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_1_SALE_2_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_1_SALE_2_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_1_SALE_2_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_1_SALE_2_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the Tier2 Sale2 offer pack.
	/// </summary>
	/// <value>
	/// The IAP produsct ID for the coins bundle 2.
	/// </value>
	public static string	IAPCoinsTier2Sale2ID
	{
		// Tier 2 at Sale 2, keyed as TIER_2_SALE_2.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_2_SALE_2_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_2_SALE_2_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_2_SALE_2_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_2_SALE_2_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_2_SALE_2_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_2_SALE_2_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the Tier3 Sale2 offer pack.
	/// </summary>
	/// <value>
	/// The IAP produsct ID for the coins bundle 3.
	/// </value>
	public static string	IAPCoinsTier3Sale2ID
	{
		// Tier 3 at Sale 2, keyed as TIER_3_SALE_2.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_3_SALE_2_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_3_SALE_2_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_3_SALE_2_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_3_SALE_2_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_3_SALE_2_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_3_SALE_2_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Gets the IAP ProdProductID for the Tier4 Sale2 offer pack.
	/// </summary>
	/// <value>
	/// The IAP produsct ID for the coins bundle 4.
	/// </value>
	public static string	IAPCoinsTier4Sale2ID
	{
		// Tier 4 at Sale 2, keyed as TIER_4_SALE_2.
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_COINS_TIER_4_SALE_2_ID_AMAZON");
				}
				return get_app_id("IAP_COINS_TIER_4_SALE_2_ID_GOOGLE");
			}
			if (Platforms.platform == Platform.IPad)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_4_SALE_2_ID_IPAD_PRO");
				}
				return get_app_id("IAP_COINS_TIER_4_SALE_2_ID_IPAD_FREE");
			}
			if (Platforms.platform == Platform.IPhone)
			{
				if (CoinDozerPlatforms.IsPro)
				{
					return get_app_id("IAP_COINS_TIER_4_SALE_2_ID_IPHONE_PRO");
				}
				return get_app_id("IAP_COINS_TIER_4_SALE_2_ID_IPHONE_FREE");
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Remove-ads only has Amazon and Google keys, and there is no Pro or Free split.
	/// </summary>
	public static string	IAPRemoveAdsID
	{
		get
		{
			if (Platforms.platform == Platform.Android)
			{
				if (Platforms.IsAmazon)
				{
					return get_app_id("IAP_REMOVE_ADS_ID_AMAZON");
				}
				return get_app_id("IAP_REMOVE_ADS_ID_GOOGLE");
			}
			
			// iPad, iPhone and every other platform receive an empty string here.
			return string.Empty;
		}
	}

	/// <summary>
	/// Get the ID associated with the string passed in.
	/// </summary>
	/// <returns>
	/// The app ID.
	/// </returns>
	/// <param name='id_name'>
	/// ID to retrieve.
	/// </param>
	private static string	get_app_id(string id_name)
	{
		// Null and empty key names both return an empty string instead of doing a lookup.
		if (string.IsNullOrEmpty(id_name))
		{
			return string.Empty;
		}
		
		return null;
	}
}

// SDK stand-ins (stubs/ThirdParty): own code, not any SDK's.
// Shared helper for the two store stand-ins (Google's billing plugin, Amazon IAP): the store's product listing, i.e.
// the price each SKU is listed at. A real store answers with the prices set in its developer console; here the start
// (or a test) may list a SKU's US dollar price with set_usd_price (e.g. from the offer's USD price); a SKU nobody
// listed answers at DEFAULT_USD_PRICE. Prices only: nothing here pays for anything.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ThirdParty
{
	public static class StoreCatalog
	{
		public const decimal DEFAULT_USD_PRICE = 0.99m;
		public const string CURRENCY_CODE = "USD";

		private static readonly Dictionary<string, decimal> s_usd_prices = new Dictionary<string, decimal>();

		/// <summary>Lists a SKU at a US dollar price such as "4.99" (a price that does not parse is ignored).</summary>
		public static void set_usd_price(string sku, string usd_price)
		{
			decimal price;
			if (string.IsNullOrEmpty(sku) || !decimal.TryParse(usd_price, NumberStyles.Number, CultureInfo.InvariantCulture, out price) || price < 0)
			{
				return;
			}
			lock (s_usd_prices)
			{
				s_usd_prices[sku] = price;
			}
		}

		internal static void reset()
		{
			lock (s_usd_prices)
			{
				s_usd_prices.Clear();
			}
		}

		public static decimal get_usd_price(string sku)
		{
			lock (s_usd_prices)
			{
				decimal price;
				return sku != null && s_usd_prices.TryGetValue(sku, out price) ? price : DEFAULT_USD_PRICE;
			}
		}

		/// <summary>The price as the stores show it, e.g. "$0.99".</summary>
		public static string get_display_price(string sku)
		{
			return "$" + get_usd_price(sku).ToString("0.00", CultureInfo.InvariantCulture);
		}

		/// <summary>The price in millionths of a dollar, as Google's billing reports it.</summary>
		public static long get_price_micros(string sku)
		{
			return (long)Math.Round(get_usd_price(sku) * 1000000m);
		}
	}
}

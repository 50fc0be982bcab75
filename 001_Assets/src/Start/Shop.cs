// The shop's parts: the IAPManager prefab loaded from Resources (its IAPOffer components are the store's products,
// each with its IAPOfferAction asset: coins or dozer dollars for the shop's tiers, the remove-ads entitlement, the
// offer packs; its IAPNewSaleValues is the coin sale, enabling the coin tiers' sale offers in place of theirs) and the
// store's listed price of each SKU; under ShopManager the shop's products (ShopProduct* naming their A/B variables and
// named values); under OfferPackManager the offer packs (the starter pack, the timed weekend and value packs, the
// default sale pack that the shop shows) and their dialog (its price on the buy button); the themed sales'
// ShopSaleManager with its month themes; in the UI the shop dialog (DialogShop with its coin and dozer dollar pages,
// ShopUI's buttons with their prices, the themed sale's theme while one is on) that Menus opens through its shop
// screen loader, and the status message line that tells the player how a purchase went.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Shop
{
	private const string SHOP_DIALOG = "Dialogs/ShopDialog";
	private const string OFFER_PACK_DIALOG = "Dialogs/OfferPackDialog";
	private const string REMOVE_ADS_OFFER = "offer.remove.ads.one";
	private const float PAGE_TOP = 250f;
	private const float ROW_HEIGHT = 110f;

	// the shop's tiers: product type, the A/B variables' prefix (also the named values' and the buttons' callbacks'),
	// the SKU and its US dollar price
	private static readonly object[][] TIERS =
	{
		new object[] { ShopProductType.PrimaryCurrencyOne, "Shop.PrimaryCurrency.Tier1", "coins_tier_1", "0.99" },
		new object[] { ShopProductType.PrimaryCurrencyTwo, "Shop.PrimaryCurrency.Tier2", "coins_tier_2", "2.99" },
		new object[] { ShopProductType.PrimaryCurrencyThree, "Shop.PrimaryCurrency.Tier3", "coins_tier_3", "4.99" },
		new object[] { ShopProductType.PrimaryCurrencyFour, "Shop.PrimaryCurrency.Tier4", "coins_tier_4", "9.99" },
		new object[] { ShopProductType.PremiumCurrencyOne, "Shop.PremiumCurrency.Tier1", "dozer_dollars_tier_1", "0.99" },
		new object[] { ShopProductType.PremiumCurrencyTwo, "Shop.PremiumCurrency.Tier2", "dozer_dollars_tier_2", "2.99" },
		new object[] { ShopProductType.PremiumCurrencyThree, "Shop.PremiumCurrency.Tier3", "dozer_dollars_tier_3", "4.99" },
	};

	// the offer packs, in OfferPackManager's order: pack type, save key (and A/B variables' prefix), title, SKU, price
	private static readonly object[][] PACKS =
	{
		new object[] { typeof(StarterPack01), "StarterPack01", "Starter Pack", "starter_pack", "1.99" },
		new object[] { typeof(StarterPack02), "StarterPack02", "Weekend Pack", "weekend_pack", "4.99" },
		new object[] { typeof(ValuePack01), "ValuePack01", "Value Pack", "value_pack", "9.99" },
		new object[] { typeof(DefaultSalePack), "DefaultSalePack", "Coin Sale", "sale_pack", "2.99" },
	};

	public static void register()
	{
		GameObject iap = StartBuilder.template(IAPManager.IAP_ASSET_NAME, typeof(IAPManager), typeof(IAPNewSaleValues));
		List<string> regular_offers = new List<string>();
		List<string> sale_offers = new List<string>();
		foreach (object[] tier in TIERS)
		{
			string prefix = (string)tier[1];
			Type action = prefix.StartsWith("Shop.PrimaryCurrency") ? typeof(IAPOfferActionPrimaryCurrency) : typeof(IAPOfferActionPremiumCurrency);
			offer(iap, ABVariables.get_string(prefix + ".OfferName"), (string)tier[2], (string)tier[3], action, ABVariables.get_int(prefix + ".Value"));
			// a coin tier's sale offer (its own SKU at the tier's price): the coin sale enables it in place of the tier's
			if (action == typeof(IAPOfferActionPrimaryCurrency))
			{
				regular_offers.Add(ABVariables.get_string(prefix + ".OfferName"));
				sale_offers.Add(ABVariables.get_string(prefix + ".SaleOfferName"));
				offer(iap, sale_offers[sale_offers.Count - 1], tier[2] + "_sale", (string)tier[3], action, ABVariables.get_int(prefix + ".SaleValue")).OfferEnabled = false;
			}
		}
		StartBuilder.set_fields(iap.GetComponent<IAPNewSaleValues>(), "m_sales_to_disable", regular_offers, "m_sales_to_enable", sale_offers);
		offer(iap, REMOVE_ADS_OFFER, "remove_ads", "2.99", typeof(IAPOfferActionRemoveAds), 0);
		foreach (object[] pack in PACKS)
		{
			offer(iap, ABVariables.get_string("OfferPack." + pack[1] + ".OfferName"), (string)pack[3], (string)pack[4], typeof(IAPOfferActionOfferPack), 0);
		}
		StartBuilder.register(IAPManager.IAP_ASSET_NAME, iap);

		StartBuilder.register(SHOP_DIALOG, shop_dialog());
		StartBuilder.register(OFFER_PACK_DIALOG, offer_pack_dialog());
	}

	// an IAPOffer of the IAPManager prefab with its action, and the store's price of its SKU
	public static IAPOffer offer(GameObject iap, string name, string sku, string usd_price, Type action_type, int amount)
	{
		IAPOfferAction action = (IAPOfferAction)ScriptableObject.CreateInstance(action_type);
		if (StartBuilder.has_field(action, "m_amount"))
		{
			StartBuilder.set_field(action, "m_amount", amount);
		}
		IAPOffer offer = iap.AddComponent<IAPOffer>();
		StartBuilder.set_fields(offer, "m_name", name, "m_offer_id", sku, "m_usd_price", usd_price, "m_enabled", true);
		offer.OfferActions.Add(action);
		ThirdParty.StoreCatalog.set_usd_price(sku, usd_price);
		return offer;
	}

	// the Main scene's parts under the managers: the shop's products and the offer packs
	public static void build(GameObject managers)
	{
		GameObject shop_manager = managers.transform.Find("ShopManager").gameObject;
		foreach (object[] tier in TIERS)
		{
			string prefix = (string)tier[1];
			Type product_type = prefix.StartsWith("Shop.PrimaryCurrency") ? typeof(ShopProductPrimaryCurrency) : typeof(ShopProductPremiumCurrency);
			Component product = StartBuilder.child(shop_manager, prefix, product_type).GetComponent(product_type);
			StartBuilder.set_fields(product, "m_shop_product_type", tier[0],
				"m_offer_name_leanplum_id", prefix + ".OfferName", "m_value_leanplum_id", prefix + ".Value",
				"m_sale_offer_name_leanplum_id", prefix + ".SaleOfferName", "m_sale_value_leanplum_id", prefix + ".SaleValue",
				"m_price_named_value_key", prefix + ".Price", "m_value_named_value_key", prefix + ".Value",
				"m_sale_value_named_value_key", prefix + ".SaleValue");
		}

		GameObject offer_packs = managers.transform.Find("OfferPackManager").gameObject;
		OfferPackBase first_pack = null;
		OfferPackBase default_pack = null;
		foreach (object[] row in PACKS)
		{
			string key = (string)row[1];
			string prefix = "OfferPack." + key;
			OfferPackBase pack = (OfferPackBase)StartBuilder.child(offer_packs, key, (Type)row[0]).GetComponent((Type)row[0]);
			StartBuilder.set_fields(pack, "m_save_key", key, "m_title", row[2],
				"m_primary_currency_leanplum_id", prefix + ".PrimaryCurrency", "m_premium_currency_leanplum_id", prefix + ".PremiumCurrency",
				"m_offer_name_leanplum_id", prefix + ".OfferName", "m_offer_value_text_leanplum_id", prefix + ".OfferValueText",
				"m_offer_text_leanplum_id", prefix + ".OfferText", "m_offer_duration_hours_leanplum_id", prefix + ".DurationHours");
			if (pack is StarterPack01)
			{
				StartBuilder.set_fields(pack, "m_requirement_coins_leanplum_id", prefix + ".RequirementCoins",
					"m_requirement_idle_time_leanplum_id", prefix + ".RequirementIdleSeconds");
			}
			if (pack is StarterPack02)
			{
				StartBuilder.set_field(pack, "m_starter_pack_dependency", first_pack);
			}
			first_pack = first_pack ?? pack;
			default_pack = pack is DefaultSalePack ? pack : default_pack;
		}
		StartBuilder.set_fields(offer_packs.GetComponent<OfferPackManager>(), "m_default_shop_pack", default_pack,
			"m_starter_pack_dialog", StartBuilder.resource_id(OFFER_PACK_DIALOG));

		// the themed sales' manager with a theme for each month (named by its month); no theme for the normal shop
		List<ShopSaleManager.ShopThemeData> themes = new List<ShopSaleManager.ShopThemeData>();
		for (ShopSaleManager.ShopThemeType theme = ShopSaleManager.ShopThemeType.January; theme <= ShopSaleManager.ShopThemeType.December; theme++)
		{
			themes.Add(new ShopSaleManager.ShopThemeData { ShopThemeType = theme, DisplayName = theme.ToString() });
		}
		StartBuilder.set_field(StartBuilder.child(managers, "ShopSaleManager", typeof(ShopSaleManager)).GetComponent<ShopSaleManager>(), "m_shop_theme_data", themes);
	}

	// the Main scene's parts in the UI: Menus' shop screen loader beside the dialogs, and the status message line
	public static void build_ui(GameObject ui, GameObject managers)
	{
		GameObject dialogs = ui.transform.Find("Dialogs").gameObject;
		ResourceLoader shop_loader = StartBuilder.child<ResourceLoader>(dialogs, "ShopScreenLoader");
		StartBuilder.set_field(shop_loader, "m_resource_id_new", StartBuilder.resource_id(SHOP_DIALOG));
		StartBuilder.set_field(managers.transform.Find("Menus").GetComponent<Menus>(), "m_shop_screen_loader", shop_loader);

		GameObject status = Ui.panel(ui, "StatusMessage", 60);
		status.AddComponent<StatusMessage>();
		UILabel status_text = Ui.label(status, "StatusText", "", 1);
		status_text.width = Dialogs.DIALOG_WIDTH;
		status_text.height = 80;
		StartBuilder.set_field(status_text.gameObject.AddComponent<CDValueTextFieldBinding>(), "m_named_value", "StatusText");
	}

	// the shop dialog: the coin page (four tiers, remove ads, to the dozer dollar page) and the dozer dollar page (three
	// tiers, to the coin page), each tier a button calling ShopUI's callback with a label of its coins or dozer dollars
	// and one of its price
	private static GameObject shop_dialog()
	{
		GameObject dialog = Dialogs.dialog("ShopDialog");
		dialog.AddComponent<ShopUI>();
		GameObject coin_shop = StartBuilder.child(dialog, "CoinShop");
		GameObject dozer_dollar_shop = StartBuilder.child(dialog, "DozerDollarShop");
		StartBuilder.set_fields(dialog.AddComponent<DialogShop>(), "m_coin_shop", coin_shop, "m_dozer_dollar_shop", dozer_dollar_shop);
		int coin_rows = 0;
		int dollar_rows = 0;
		System.Collections.Generic.List<GameObject> sale_values = new System.Collections.Generic.List<GameObject>();
		foreach (object[] tier in TIERS)
		{
			string prefix = (string)tier[1];
			bool coins = prefix.StartsWith("Shop.PrimaryCurrency");
			float y = PAGE_TOP - ROW_HEIGHT * (coins ? coin_rows++ : dollar_rows++);
			GameObject button = Dialogs.button(coins ? coin_shop : dozer_dollar_shop, prefix.Replace("Shop.", "").Replace(".", ""), prefix + ".Clicked", y, false);
			UILabel value = button.transform.Find("Label").GetComponent<UILabel>();
			StartBuilder.set_fields(value.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", prefix + ".Value",
				"m_postfix", coins ? " Coins" : " Dozer Dollars");
			UILabel price = Ui.label(button, "Price", "", 4);
			price.transform.localPosition = new Vector3(-200f, 0f, 0f);
			StartBuilder.set_field(price.gameObject.AddComponent<ValueTextFieldBinding>(), "m_named_value", prefix + ".Price");
			if (coins)
			{
				// in a coin sale the tier's sale amount shows beside it
				UILabel sale_value = Ui.label(button, "SaleValue", "", 4);
				sale_value.transform.localPosition = new Vector3(200f, 0f, 0f);
				StartBuilder.set_fields(sale_value.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", prefix + ".SaleValue",
					"m_prefix", "Sale: ", "m_postfix", " Coins");
				sale_values.Add(sale_value.gameObject);
			}
		}
		ValueEnableBinding sale = coin_shop.AddComponent<ValueEnableBinding>();
		StartBuilder.set_field(sale, "m_named_value", "Shop.PrimaryCurrency.SaleEnabled");
		StartBuilder.set_list(sale, "m_game_objects_to_show", sale_values.ToArray());
		Dialogs.button(coin_shop, "RemoveAds", "Shop.RemoveAds.Clicked", PAGE_TOP - ROW_HEIGHT * coin_rows, false);
		Dialogs.button(coin_shop, "OpenDozerDollarShop", "OnOpenDozerDollarShopClicked", PAGE_TOP - ROW_HEIGHT * (coin_rows + 1), false);

		// while an offer pack or the coin sale is on, its pack is offered in the shop too
		GameObject special_offer = Dialogs.button(dialog, "SpecialOffer", "OfferPackManager.on_open_starter_pack_dialog", PAGE_TOP + ROW_HEIGHT, true);
		ValueEnableBinding offer_available = dialog.AddComponent<ValueEnableBinding>();
		StartBuilder.set_field(offer_available, "m_named_value", "Shop.IsOfferPackAvailable");
		StartBuilder.set_list(offer_available, "m_game_objects_to_activate", special_offer);
		Dialogs.button(dozer_dollar_shop, "OpenCoinShop", "OnOpenCoinShopClicked", PAGE_TOP - ROW_HEIGHT * dollar_rows, false);

		// while a themed sale is on, the shop shows its theme (a placeholder label of the theme's number)
		UILabel themed_sale = Dialogs.text(dialog, "ThemedSale", "", PAGE_TOP + ROW_HEIGHT * 1.5f);
		themed_sale.height = 40;
		StartBuilder.set_fields(themed_sale.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", "Shop.ThemeType", "m_prefix", "Theme ");
		ValueEnableBinding themed_sale_active = dialog.AddComponent<ValueEnableBinding>();
		StartBuilder.set_field(themed_sale_active, "m_named_value", "Shop.Sale.IsThemedSaleActive");
		StartBuilder.set_list(themed_sale_active, "m_game_objects_to_activate", themed_sale.gameObject);
		Dialogs.button(dialog, "Close", "CloseDialog", -340f, false);
		return dialog;
	}

	// the offer pack dialog: the current pack's coins and dozer dollars, the buy button showing its price, close
	private static GameObject offer_pack_dialog()
	{
		GameObject dialog = Dialogs.dialog("OfferPackDialog");
		Dialogs.text(dialog, "Title", "Special Offer", 300f);
		UILabel coins = Dialogs.text(dialog, "Coins", "", 150f);
		StartBuilder.set_fields(coins.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", "OfferPackManager.PrimaryCurrencyAmount", "m_postfix", " Coins");
		UILabel dollars = Dialogs.text(dialog, "DozerDollars", "", 50f);
		StartBuilder.set_fields(dollars.gameObject.AddComponent<ValueTextFieldNumberBinding>(), "m_named_value", "OfferPackManager.PremiumCurrencyAmount", "m_postfix", " Dozer Dollars");
		GameObject buy = Dialogs.button(dialog, "BuyOfferPack", "OfferPackManager.on_purchase_starter_pack", -150f, true);
		StartBuilder.set_field(buy.transform.Find("Label").gameObject.AddComponent<ValueTextFieldBinding>(), "m_named_value", "OfferPackManager.Price");
		Dialogs.button(dialog, "Close", "CloseDialog", -300f, false);
		return dialog;
	}
}

/*
 * Runs the currency shop. Awake collects the child currency products, and init initializes them,
 * publishes shop state as named values (sale on, offer pack available, remove-ads availability and
 * purchase) and subscribes to IAP and offer pack events. Sale changes and offer pack activation or
 * deactivation recompute whether the offer pack entry is available and raise
 * on_shop_status_updated_event. After a successful purchase it grants currencies for offers that
 * no product handles, unlocks ad removal, and later refreshes the ad profile.
 * get_premium_currency_product_to_pay_for picks a dollar product for a given cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopManager : MonoBehaviourSingleton<ShopManager>
{
    // The shop's products, numbered as ShopProductType (the not-enough-currency dialog's quick purchase shows one by number)
    public enum ProductType
    {
        TenPackCoinPack = ShopProductType.PrimaryCurrencyOne
    }

    // ******** INVISIBLE MEMBERS ********
    private NamedValueBool m_is_offer_pack_available;
    private NamedValueBool m_sale_enabled;
    private NamedValueBool m_remove_ads_product_availability;
    private NamedValueBool m_remove_ads_purchased;

    // ******** C# PROPERTIES ********
    public List<ShopProductCurrencyBase> Products { get; private set; }

    /// <summary>
    /// Reads the purchase state directly from IAPOfferActionRemoveAds, so it can be used before
    /// init.
    /// </summary>
    public static bool RemoveAdsPurchased { get { return IAPOfferActionRemoveAds.HasPurchased; } }
    public bool IsSaleEnabled { get { return m_sale_enabled.Value; } }
    public bool IsOfferPackAvailable { get { return m_is_offer_pack_available.Value; } }

    // ******** C# EVENTS ********
    public static event Action on_shop_status_updated_event;

    // ******** C# FUNCTIONS ********
    [System.Diagnostics.Conditional("DEBUG")]
    public static void debug_reset_remove_ads()
    {
        // Compiled out unless DEBUG is defined. It makes the remove-ads product offerable again
        // and turns the banner back on.
        Instance.m_remove_ads_product_availability.Value = true;
        AdSystemCoinDozer.Instance.enable_banner(true);
    }
    public void init()
    {
        // Products is filled in Awake, so init must run after Awake.
        foreach (ShopProductCurrencyBase shop_product in Products)
        {
            shop_product.init();
        }

        m_is_offer_pack_available = NamedValueRegistry.Root.set_bool("Shop.IsOfferPackAvailable", false);
        m_sale_enabled = NamedValueRegistry.Root.set_bool("Shop.PrimaryCurrency.SaleEnabled", false);
        // Remove ads is offered only on Android, only while the Platforms unlock flag checked here
        // is off, and only if ads have not been removed already.
        m_remove_ads_product_availability = NamedValueRegistry.Root.set_bool("Shop.RemoveAds.Enabled", 
            (Platforms.platform == Platform.ANDROID && !Platforms.IsAmazonUnlocked && !IAPOfferActionRemoveAds.HasPurchased));
        m_remove_ads_purchased = NamedValueRegistry.Root.set_bool("Shop.RemoveAds.Purchased", IAPOfferActionRemoveAds.HasPurchased);

        IAPManager.Instance.on_active_sale_changed_event += on_active_sale_changed_listener;

        // A one-shot subscription: the listener unsubscribes itself after the first purchase, and
        // no subscription is made once ads are already removed.
        if (!RemoveAdsPurchased)
        {
            IAPOfferActionRemoveAds.on_purchased_event += on_purchase_remove_ads_listener;
        }
        IAPManager.Instance.on_purchase_successful_event += on_purchase_successful_listener;
        OfferPackManager.on_offer_activated_event += on_offer_status_changed_listener;
        OfferPackManager.on_offer_deactivated_event += on_offer_status_changed_listener;
    }
    // The smallest premium currency product that pays for the cost (the largest when none does)
    public ShopProductType get_premium_currency_product_to_pay_for(int cost)
    {
        ShopProductPremiumCurrency best = null;
        foreach (ShopProductCurrencyBase shop_product in Products)
        {
            ShopProductPremiumCurrency product = shop_product as ShopProductPremiumCurrency;
            if (product == null)
            {
                continue;
            }

            // Example with dollar products worth 100, 500 and 1200 in child order. For cost 300,
            // 100 is taken first, 500 replaces it as the first that covers the cost, and 1200 also
            // covers but is larger, so 500 wins. For cost 2000 none covers, each larger product
            // replaces the previous one, and the result is 1200. Products of equal value keep the
            // earlier one.
            bool covers = product.Value >= cost;
            bool best_covers = best != null && best.Value >= cost;
            if (best == null || (covers && (!best_covers || product.Value < best.Value)) || (!covers && !best_covers && product.Value > best.Value))
            {
                best = product;
            }
        }
        // Returns Invalid when there are no premium currency products.
        return best != null ? best.ShopProductType : ShopProductType.Invalid;
    }
    private bool is_product_id_managed(string id)
    {
        // An empty name never matches, even if a product's sale offer name is also empty.
        if (string.IsNullOrEmpty(id))
        {
            return false;
        }

        foreach (ShopProductCurrencyBase shop_product in Products)
        {
            if ((shop_product as ShopProductCurrencyBase).OfferName == id)
            {
                return true;
            }
            if (shop_product != null && shop_product.SaleOfferName == id)
            {
                return true;
            }
        }
        return false;
    }
    private void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale)
    {
        // A sale counts as on exactly when a new sale object is given. The offer pack entry is
        // available during a sale or while an offer pack is active.
        m_sale_enabled.Value = (new_sale != null);
        m_is_offer_pack_available.Value = m_sale_enabled.Value || OfferPackManager.Instance.IsOfferActive;

        if (on_shop_status_updated_event != null)
        {
            on_shop_status_updated_event();
        }
    }
    private void on_purchase_remove_ads_listener()
    {
        IAPOfferActionRemoveAds.on_purchased_event -= on_purchase_remove_ads_listener;
        m_remove_ads_product_availability.Value = false;
        m_remove_ads_purchased.Value = true;
    }
    private void on_purchase_successful_listener(IAPOffer offer)
    {
        // Offers that no shop product handles by name get their currencies from their offer
        // actions here. Managed offers are awarded by each product's own purchase listener.
        if (!is_product_id_managed(offer.Name))
        {
            foreach (IAPOfferAction offer_action in offer.OfferActions)
            {
                IAPOfferActionPremiumCurrency premium_currency_action = offer_action as IAPOfferActionPremiumCurrency;
                if (premium_currency_action != null)
                {
                    DozerDollarManager.Instance.add_dozer_dollars(premium_currency_action.get_num_consumables(), DozerDollarEarnType.InAppPurchase);
                }
                IAPOfferActionPrimaryCurrency primary_currency_action = offer_action as IAPOfferActionPrimaryCurrency;
                if (primary_currency_action != null)
                {
                    CoinManager.Instance.add_coin_to_player(primary_currency_action.get_num_consumables(), PlayerResourceChangeSource.InAppPurchase);
                }
            }
        }

        // Runs for every successful purchase, whether or not the offer is managed.
        IAPOfferActionRemoveAds.unlock();

        // The ad profile and offer availability are refreshed later through
        // GameHelper.wait_to_call rather than inline.
        GameHelper.wait_to_call(this, () => {
            AdSystemCoinDozer.Instance.refresh_ad_profile();
            refresh_offer_pack_availability();
        });
    }
    /// <summary>
    /// Subscribed to both the activation and the deactivation event of OfferPackManager.
    /// </summary>
    private void on_offer_status_changed_listener()
    {
        m_is_offer_pack_available.Value = OfferPackManager.Instance.IsOfferActive;
        refresh_offer_pack_availability();

        if (on_shop_status_updated_event != null)
        {
            on_shop_status_updated_event();
        }
    }

    private void refresh_offer_pack_availability()
    {
        m_is_offer_pack_available.Value = m_sale_enabled.Value || OfferPackManager.Instance.IsOfferActive;
    }
    // ******** UNITY MESSAGES ********
    private void Awake()
    {
        Instance = this;
        // Products are gathered from child components here, so init and ShopUI can find them.
        Products = new List<ShopProductCurrencyBase>(GetComponentsInChildren<ShopProductCurrencyBase>());
    }
}

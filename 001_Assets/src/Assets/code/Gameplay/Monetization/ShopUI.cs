/*
 * Connects shop dialog buttons to actions through its own callback registry. Awake registers the
 * remove-ads callback, the shop-switching callbacks and one purchase callback per coin or dollar
 * tier, and publishes the shop layout flag and sale text from A/B variables as named values. The
 * banner ad is hidden while the component is enabled and turned back on when it is disabled.
 */
using System.Linq;
using UnityEngine;

public class ShopUI : MonoBehaviour, ICallbackRegistry
{
    private CallbackRegistry m_callback_registry = new CallbackRegistry();

    /// <summary>
    /// Explicit interface members forward to the private registry, which is why the class calls
    /// them through a cast to ICallbackRegistry.
    /// </summary>
    bool ICallbackRegistry.call(string name, int index, GameObject game_object)
    {
        return m_callback_registry.call(name, index, game_object);
    }

    void ICallbackRegistry.register_callback(string name, CallbackRegistryDelegate callback)
    {
        m_callback_registry.register_callback(name, callback);
    }

    private void register_shop_button_callback(string callback_name, ShopProductType shop_product_type)
    {
        // The product is looked up once, at registration, so ShopManager.Products must already be
        // filled. A tier with no matching product gets no callback, and the found product is
        // captured by the lambda.
        ShopProductCurrencyBase product = ShopManager.Instance.Products.FirstOrDefault(x => x.ShopProductType == shop_product_type);
        if (product == null)
        {
            return;
        }
        (this as ICallbackRegistry).register_callback(callback_name, (index, game_object) =>
        {
            product.on_attempt_purchase();
        });
    }

    private void OnEnable()
    {
        AdSystemCoinDozer.Instance.disable_banner();
    }
    private void OnDisable()
    {
        AdSystemCoinDozer.Instance.enable_banner(false);
    }
    private void Awake()
    {
        // Used by all buttons
        (this as ICallbackRegistry).register_callback("Shop.RemoveAds.Clicked", IAPHelper.Instance.on_remove_ads_interstitial_button_click);
        (this as ICallbackRegistry).register_callback("OnOpenCoinShopClicked", (index, game_object) =>
        {
            DialogShop.open_shop(DialogShop.ShopType.CoinShop, "DozerDollarShop");
        });
        (this as ICallbackRegistry).register_callback("OnOpenDozerDollarShopClicked", (index, game_object) => 
        {
            DialogShop.open_shop(DialogShop.ShopType.DozerDollarShop, "CoinShop");
        });

        // Coin Products
        register_shop_button_callback("Shop.PrimaryCurrency.Tier1.Clicked", ShopProductType.PrimaryCurrencyOne);
        register_shop_button_callback("Shop.PrimaryCurrency.Tier2.Clicked", ShopProductType.PrimaryCurrencyTwo);
        register_shop_button_callback("Shop.PrimaryCurrency.Tier3.Clicked", ShopProductType.PrimaryCurrencyThree);
        register_shop_button_callback("Shop.PrimaryCurrency.Tier4.Clicked", ShopProductType.PrimaryCurrencyFour);

        // Dozer Dollar Products
        register_shop_button_callback("Shop.PremiumCurrency.Tier1.Clicked", ShopProductType.PremiumCurrencyOne);
        register_shop_button_callback("Shop.PremiumCurrency.Tier2.Clicked", ShopProductType.PremiumCurrencyTwo);
        register_shop_button_callback("Shop.PremiumCurrency.Tier3.Clicked", ShopProductType.PremiumCurrencyThree);

        // These values are read once in Awake.
        NamedValueRegistry.Root.set_bool("Shop.ShopLayoutEnabled", ABVariables.SHOP_LAYOUT_ENABLED.Value);
        NamedValueRegistry.Root.set_string("Shop.SaleText", ABVariables.SHOP_SALE_TEXT.Value);
    }
}

/*
 * Coin shop product: purchase attempts pass the regular and sale offer names to IAPHelper as a
 * list, and awards add Value, or SaleValue for the sale offer, as coins.
 */
using System.Collections.Generic;

public class ShopProductPrimaryCurrency : ShopProductCurrencyBase
{
    public override void award_product()
    {
        CoinManager.Instance.add_coin_to_player(Value, PlayerResourceChangeSource.InAppPurchase);
    }
    public override void on_attempt_purchase()
    {
        IAPHelper.Instance.attempt_coin_purchase(new List<string>() { OfferName, SaleOfferName });
    }
    public override void award_sale_product()
    {
        CoinManager.Instance.add_coin_to_player(SaleValue, PlayerResourceChangeSource.InAppPurchase);
    }
}

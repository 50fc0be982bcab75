/// <summary>
/// Dollar shop product: purchase attempts go to IAPHelper with both offer names, and awards add
/// Value, or SaleValue for the sale offer, as dozer dollars.
/// </summary>
public class ShopProductPremiumCurrency : ShopProductCurrencyBase
{
    public override void award_product()
    {
        DozerDollarManager.Instance.add_dozer_dollars(Value, DozerDollarEarnType.InAppPurchase);
    }
    public override void on_attempt_purchase()
    {
        IAPHelper.Instance.attempt_dollar_purchase(OfferName, SaleOfferName);
    }
    public override void award_sale_product()
    {
        DozerDollarManager.Instance.add_dozer_dollars(SaleValue, DozerDollarEarnType.InAppPurchase);
    }
}

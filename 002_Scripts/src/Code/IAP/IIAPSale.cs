//A sale that swaps the offers on sale in and out (IAPSale); IAPManager reports the active one.
public interface IIAPSale
{
}

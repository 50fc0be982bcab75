/*
 * A sale handler that is active whenever ProductSaleManager reports a sale; activating and
 * deactivating do nothing extra.
 */
using UnityEngine;

[IAPSaleName("New Sale Values")]
public class IAPNewSaleValues : IAPSale
{
	
    public override bool should_activate()
	{
		return ProductSaleManager.calculate_is_sale_active();
	}
	
	protected override void activate_internal()
	{
	}
	
	protected override void deactivate_internal()
	{
	}
}

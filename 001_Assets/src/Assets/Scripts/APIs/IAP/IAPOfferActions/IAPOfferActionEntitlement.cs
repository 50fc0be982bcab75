using UnityEngine;

/// <summary>
/// This is a generic OfferAction which only grants an entitlement.
/// </summary>
public class IAPOfferActionEntitlement : IAPOfferAction
{
	/// <summary>
	/// Entitlements grant no consumables, so the count is fixed at zero.
	/// </summary>
	public override int get_num_consumables()
	{
		return 0;
	}
}

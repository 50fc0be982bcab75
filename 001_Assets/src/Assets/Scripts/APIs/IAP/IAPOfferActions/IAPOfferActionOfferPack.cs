using UnityEngine;

/// <summary>
/// This is an action to be done on an IAP, designed to be used for when someone purchases an "OfferPack" inapp.
/// </summary>
[IAPOfferActionName("OfferPack")]
public class IAPOfferActionOfferPack : IAPOfferActionConsumable
{
	public override bool initialize(string val)
	{
		return true;
	}
	
	public override void unlock_from_purchase()
	{
	}

	/// <summary>
	/// Reports one consumable so the pack counts as a single item, although unlock_from_purchase
	/// grants nothing here.
	/// </summary>
	public override int get_num_consumables()
	{
		return 1;
	}
}

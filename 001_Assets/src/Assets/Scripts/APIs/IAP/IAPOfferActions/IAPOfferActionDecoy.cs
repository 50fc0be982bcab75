using UnityEngine;

/// <summary>
/// This is an IAPOfferAction to be applied to an IAPBundle to allow it to appear like an IAPBundle, but actually does nothing until the native versions are created to avoid a crash.
/// </summary>
[IAPOfferActionName("Decoy")]
public class IAPOfferActionDecoy : IAPOfferActionConsumable
{
	/// <summary>
	/// Always succeeds so that a decoy bundle loads. Purchasing it grants nothing and reports zero
	/// consumables.
	/// </summary>
	public override bool initialize(string val)
	{
		return true;
	}
	
	public override void unlock_from_purchase()
	{
	}

	public override int get_num_consumables()
	{
		return 0;
	}
}

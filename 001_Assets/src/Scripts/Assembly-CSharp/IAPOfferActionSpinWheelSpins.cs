/*
 * Grants wheel spins on purchase: initialize accepts only a positive integer from the offer value,
 * and unlock_from_purchase adds that many spins.
 */
using UnityEngine;

[IAPOfferActionName("WheelTokens")]
public class IAPOfferActionSpinWheelSpins : IAPOfferActionConsumable
{
	[SerializeField] private int m_amount = 0;
	
	public override bool initialize(string val)
	{
		int amount = 0;
		// If initialize returns false, m_amount keeps its earlier value.
		if (!int.TryParse(val, out amount))
		{
			return false;
		}
		if (amount <= 0)
		{
			return false;
		}
		m_amount = amount;
		return true;
	}

	public override void unlock_from_purchase()
	{
		PlayerResourceManager.Instance.add_amount(PlayerResourceType.SpinWheelSpins, m_amount);
	}
	
	public override int get_num_consumables()
	{
		return m_amount;
	}
}

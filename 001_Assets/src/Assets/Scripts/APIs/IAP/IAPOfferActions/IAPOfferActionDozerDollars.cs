/*
 * Works like the coin action but for dozer dollars: a positive amount is parsed once, then granted
 * through DozerDollarManager on purchase.
 */
using UnityEngine;

[IAPOfferActionName("Dollars")]
public class IAPOfferActionDozerDollars : IAPOfferActionConsumable
{
	[SerializeField]
	private int	m_amount;
	
	public override bool initialize(string val)
	{
		int temp_amount = 0;
		if (int.TryParse(val, out temp_amount) == false)
		{
			return false;
		}
		
		// For "0" or "-3" this returns false, so m_amount keeps its earlier value (0 if never
		// set).
		if (temp_amount <= 0)
		{
			return false;
		}
		
		m_amount = temp_amount;
		
		return true;
	}
	
	public override void unlock_from_purchase()
	{
		MonoBehaviourSingleton<DozerDollarManager>.Instance.add_dozer_dollars(m_amount, DozerDollarEarnType.InAppPurchase, null);
	}

	public override int get_num_consumables()
	{
		return m_amount;
	}
}

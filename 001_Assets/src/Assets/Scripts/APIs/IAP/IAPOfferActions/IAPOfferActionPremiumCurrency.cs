using UnityEngine;

/// <summary>
/// This is an empty IAPOfferAction intended to be derived from for creating IAPOfferActions for premium currencies in game.
/// </summary>
[IAPOfferActionName("PremiumCurrency")]
public class IAPOfferActionPremiumCurrency : IAPOfferActionConsumable
{
	[SerializeField]
	private int	m_amount;
	
	/// <summary>
	/// Only a positive integer is accepted. Values such as "0" or "x" return false and keep the
	/// previous amount.
	/// </summary>
	public override bool initialize(string val)
	{
		int temp_amount = 0;
		if (int.TryParse(val, out temp_amount) == false)
		{
			return false;
		}
		
		if (temp_amount <= 0)
		{
			return false;
		}
		
		m_amount = temp_amount;
		
		return true;
	}
	
	/// <summary>
	/// Nothing is credited here. The amount is only reported through get_num_consumables.
	/// </summary>
	public override void unlock_from_purchase()
	{
	}

	public override int get_num_consumables()
	{
		return m_amount;
	}
}

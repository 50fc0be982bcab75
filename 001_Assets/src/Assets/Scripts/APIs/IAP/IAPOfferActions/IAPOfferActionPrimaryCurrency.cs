using UnityEngine;

/// <summary>
/// This is an IAPOfferAction that is intended to be a placeholder so that users need not replace native platform specific cs files
/// for those wishing to use the IAPOfferActionPrimaryCurrency functionality.
/// </summary>
[IAPOfferActionName("PrimaryCurrency")]
public class IAPOfferActionPrimaryCurrency : IAPOfferActionConsumable
{
	[SerializeField]
	private int	m_amount;
	
	/// <summary>
	/// Only a positive integer is accepted. On a parse failure or a value of zero or less it
	/// returns false, and m_amount stays unchanged.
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
	/// No currency is granted here. Only get_num_consumables exposes the amount.
	/// </summary>
	public override void unlock_from_purchase()
	{
	}

	public override int get_num_consumables()
	{
		return m_amount;
	}
}

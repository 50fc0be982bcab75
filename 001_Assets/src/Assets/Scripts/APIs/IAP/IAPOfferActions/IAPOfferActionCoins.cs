/*
 * Parses a positive coin amount from a string and, on purchase, credits that many coins to the
 * player through the CoinManager singleton, tagged as an in-app purchase.
 */
using UnityEngine;

/// <summary>
/// Grants the player Coins
/// </summary>
[IAPOfferActionName("Coins")]
public class IAPOfferActionCoins : IAPOfferActionConsumable
{
	[SerializeField]
	private int	m_amount;
	
	public override bool initialize(string val)
	{
		int temp_amount = 0;
		// Text that fails to parse, or parses to zero or less, returns false and leaves m_amount
		// unchanged.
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
	
	public override void unlock_from_purchase()
	{
		MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(m_amount, PlayerResourceChangeSource.InAppPurchase);
	}

	public override int get_num_consumables()
	{
		return m_amount;
	}
}

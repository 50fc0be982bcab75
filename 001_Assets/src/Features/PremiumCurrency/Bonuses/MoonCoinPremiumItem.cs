/*
 * Has a fixed price of 5000 and applies no effect.
 */
using UnityEngine;

public class MoonCoinPremiumItem : PremiumItem 
{
	public override void apply_effects()
	{
	}
	
	public override int DozerDollarCost
    { 
        get
        {
            return 5000; 
        }
    }
}

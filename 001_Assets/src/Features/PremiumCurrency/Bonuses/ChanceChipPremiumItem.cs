/*
 * Sells one ChanceChip mini-game consumable, with a price that is read from ABVariables each time
 * the cost is requested.
 */
using UnityEngine;

public class ChanceChipPremiumItem : PremiumItem 
{
	public override void apply_effects()
	{
		MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("ChanceChip", 1);
	}
	
	public override int DozerDollarCost
	{
	    get
	    {
	        return ABVariables.PREMIUM_CURRENCY_COST_CHANCE_CHIP.Value; 
	    }
	}
}

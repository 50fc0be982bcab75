/*
 * Raises the walls of the current machine when there is one, and requests the CoinWalls popup in
 * either case; the price comes from ABVariables.
 */
using UnityEngine;

public class CoinWallsPremiumItem : PremiumItem 
{
	public override void apply_effects()
	{
        if (MachineProxy.HasCurrentMachine) 
        {
	        MachineProxy.CurrentMachine.raise_walls();
        }
        MonoBehaviourSingleton<PopupManager>.Instance.request_popup(true, PopupManager.PopupLocations.BottomLeft, "CoinWalls", "OriginalMachine");
	}

	public override int DozerDollarCost
    { 
        get
        {
            return ABVariables.PREMIUM_CURRENCY_COST_COIN_WALL.Value; 
        }
    }
}

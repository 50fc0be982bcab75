/*
 * Speeds up the current machine's plow and requests the SpeedCoin popup; with no current machine
 * it does nothing, not even the popup. The price comes from ABVariables.
 */
using UnityEngine;

public class SpeedCoinPremiumItem : PremiumItem 
{
	public override void apply_effects()
	{
        if (!MachineProxy.HasCurrentMachine) 
        {
        	return;
        }

        MachineProxy.CurrentMachine.speed_up_plow();
        MonoBehaviourSingleton<PopupManager>.Instance.request_popup(true, PopupManager.PopupLocations.BottomLeft, "SpeedCoin", "OriginalMachine");
	}
	
	public override int DozerDollarCost
    { 
        get
        {
            return ABVariables.PREMIUM_CURRENCY_COST_SPEED_COIN.Value; 
        }
    }
}

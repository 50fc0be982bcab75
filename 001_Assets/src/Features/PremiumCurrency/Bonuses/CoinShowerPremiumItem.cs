/*
 * Priced from ABVariables, this item triggers the coin-shower effect and then asks for a
 * bottom-left popup named CoinShower from the OriginalMachine directory.
 */
using UnityEngine;

public class CoinShowerPremiumItem : PremiumItem 
{
	public override void apply_effects()
	{
        Singleton<CoinEffectShower>.Instance.apply();
        MonoBehaviourSingleton<PopupManager>.Instance.request_popup(true, PopupManager.PopupLocations.BottomLeft, "CoinShower", "OriginalMachine");
	}
	
	public override int DozerDollarCost
    { 
        get
        {
            return ABVariables.PREMIUM_CURRENCY_COST_COIN_SHOWER.Value; 
        }
    }
}

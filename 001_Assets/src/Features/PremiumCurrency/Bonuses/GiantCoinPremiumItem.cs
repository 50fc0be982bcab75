/*
 * Drops a giant coin through the CoinEffectDropGiant singleton and shows a popup whose name and
 * directory are inspector fields, defaulting to GiantCoin and OriginalMachine.
 */
using UnityEngine;

public class GiantCoinPremiumItem : PremiumItem 
{
	public override void apply_effects()
	{
        Singleton<CoinEffectDropGiant>.Instance.apply();
        MonoBehaviourSingleton<PopupManager>.Instance.request_popup(true, PopupManager.PopupLocations.BottomLeft, m_popup_name, m_popup_directory_name);
	}
	
	public override int DozerDollarCost
    { 
        get
        {
            return ABVariables.PREMIUM_CURRENCY_COST_GIANT_COIN.Value; 
        }
    }
    /// <summary>
    /// These are serialized, so values set on a scene or prefab replace these defaults.
    /// </summary>
    [SerializeField] private string m_popup_name = "GiantCoin";
    [SerializeField] private string m_popup_directory_name = "OriginalMachine";
}

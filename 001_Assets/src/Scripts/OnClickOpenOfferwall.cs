using UnityEngine;

/// <summary>
/// Handles shoewing the offer wall when the associated object is clicked.
/// </summary>
public class OnClickOpenOfferwall :MonoBehaviour {

	public void OnClick() 
	{
		// Ignore clicks while an interstitial is up or more-games content is still loading.
		if (AdSystemCoinDozer.IsInterstitialActive || AdSystemCoinDozer.IsWaitingForMoreGamesContent)
		{
			return;
		}

		// Contract with IncentiveManager goes in this order 
		MonoBehaviourSingleton<IncentiveManager>.Instance.set_current_incentive(IncentiveRewardType.PrimaryCurrency);
		MonoBehaviourSingleton<OfferWallManagerCoinDozer>.Instance.show_offerwall();
	}
}

/*
 * Tracks the remove-ads entitlement: a purchase or update calls unlock, which caches the flag,
 * saves it to PlayerPrefs and raises on_purchased_event; HasPurchased reads the saved flag lazily
 * and then serves the cache.
 */
using UnityEngine;
using System;
using System.Diagnostics;

/// <summary>
/// This is an IAPOfferAction designed to be used to remove ads.
/// </summary>
[IAPOfferActionName("RemoveAds")]
public class IAPOfferActionRemoveAds : IAPOfferActionEntitlement
{
	public static event Action on_purchased_event;
	
	public static bool HasPurchased
	{
		get
		{
			// Null means not yet loaded, so PlayerPrefs is read only on first access unless unlock
			// or debug_reset set the cache first.
			if (s_has_purchased == null)
			{
				s_has_purchased = (PlayerPrefs.GetInt(REMOVE_ADS_PURCHASED_PLAYER_PREF_KEY, 0) == 1);
			}
			
			return s_has_purchased ?? false;
		}
		
		private set
		{
			s_has_purchased = value;
		}
	}
	public const string	REMOVE_ADS_PURCHASED_PLAYER_PREF_KEY = "remove_ads_purchased";

	private static bool? s_has_purchased = null;
	
	public override bool initialize(string val)
	{
		return true;
	}

	public static void unlock()
	{
		HasPurchased = true;
		// Saving the flag lets later sessions, which start with a null cache, still report the
		// purchase.
		PlayerPrefs.SetInt(REMOVE_ADS_PURCHASED_PLAYER_PREF_KEY, 1);
		
		if (on_purchased_event != null)
		{
			on_purchased_event();
		}
	}
	
	public override bool unlock_from_update()
	{
		unlock();

		return true;
	}
	
	public override string get_entitlement_description()
	{
		return "Remove advertisements";
	}
	
	public override void unlock_from_purchase()
	{
		unlock();
	}
	
	protected override bool is_entitlement_unlocked()
	{
		return IAPOfferActionRemoveAds.HasPurchased;
	}
	
	/// <summary>
	/// Reset the state of the remove ads IAP.
	/// </summary>
	[Conditional("DEBUG")]
	public static void debug_reset()
	{
		// Clears both the cache and the saved flag, then re-enables ads; calls to this method are
		// compiled out unless DEBUG is defined.
		HasPurchased = false;
		PlayerPrefs.SetInt(REMOVE_ADS_PURCHASED_PLAYER_PREF_KEY, 0);
		
		MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.set_ads_disabled(false);
	}
}

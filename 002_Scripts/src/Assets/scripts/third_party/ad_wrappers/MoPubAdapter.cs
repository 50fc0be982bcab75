/*
 * Connects the MoPub bridge classes for banners, interstitials and incentivized ads to the ad
 * system. Unlike the other adapters, requests pass the alias and resolved provider id as plain
 * arguments rather than a Hashtable. All create_platform methods are empty. Provider ids start
 * from the format's configured MoPub ID and switch to the "<default name>_<placement_id>" entry
 * when it exists. initialize stores the instance statically so the debug overrides can flip
 * availability flags and re-init bridges with other IDs. Those overrides need initialize to have
 * run on a device.
 */
using System.Collections;

public sealed class MoPubAdapter : AdWrapperBase, IBanner, IIncentivized, IInterstitial
{	
	/// <summary>
	/// Each flag is set from whether the format's ID is configured; the debug overrides can force
	/// them true, and shutdown reads the banner and interstitial flags.
	/// </summary>
	private bool m_banner_available = false;
	private bool m_interstitial_available = false;
	private bool m_incentivized_available = false;
	private string m_interstitial_default_placement = string.Empty;
	private string m_incentivized_default_placement = string.Empty;
	
	/// <summary>
	/// Set in initialize and read by the static debug methods; it stays null if initialize returned
	/// in the editor.
	/// </summary>
	static MoPubAdapter s_instance = null;

// IInterstitial methods start
	void IInterstitial.show(string placement_alias, string placement_id)
	{
		// Example: with prefix "X" and placement "shop", an "X_shop" entry replaces this fallback
		// ID.
		string provider_id = AppIDs.MoPubInterstitialID;
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);

 		// The interstitial call takes alias, provider id, then the cache flag; the incentivized
 		// call puts the flag first.
 		GCMoPubInterstitial.request_interstitial(placement_alias, provider_id, false);		
	}
	
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
		string provider_id = AppIDs.MoPubInterstitialID;
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		
		GCMoPubInterstitial.request_interstitial(placement_alias, provider_id, true);		
	}
	
	bool IInterstitial.has_cached(string placement_id)
	{
		string provider_id = AppIDs.MoPubInterstitialID;
		if (AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		
		return GCMoPubInterstitial.has_cached_interstitial(provider_id);
	}
	
	void IInterstitial.on_pause()
	{
		
	}
	
	void IInterstitial.on_unpause()
	{
		GCMoPubInterstitial.unpaused();
	}
	
	void IInterstitial.on_quit()
	{		
		
	}
// IInterstitial methods end

// IBanner methods start
	bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
	{
		if (UnityEngine.Application.isEditor) return false;
		// No banner is created while offline; false tells the caller enabling failed.
		if (NetworkStateManager.isConnected == false) return false;
		
		GCMoPubBanner.create_banner(refresh_frequency_in_sec, position);
		return true;		
	}
	
	void IBanner.disable()
	{
		GCMoPubBanner.destroy_banner();
	}
	
	void IBanner.show()
	{
		GCMoPubBanner.show_banner();
	}
	
	void IBanner.hide()
	{
		GCMoPubBanner.hide_banner();
	}
	
	void IBanner.next()
	{
		GCMoPubBanner.refresh_banner();
	}
// IBanner methods end

// IIncentivized methods start
	void IIncentivized.show(string placement_alias, string placement_id)
	{
		string provider_id = AppIDs.MoPubIncentivizedID;
		if (AppIDs.has_string_id(m_incentivized_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + placement_id);
		
		// false requests a show; cache passes true to only preload.
		GCMoPubIncentivized.request_incentivized(false, placement_alias, provider_id);
	}
	
	void IIncentivized.cache(string placement_alias, string placement_id)
	{
		string provider_id = AppIDs.MoPubIncentivizedID;
		if (AppIDs.has_string_id(m_incentivized_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + placement_id);
		
		GCMoPubIncentivized.request_incentivized(true, placement_alias, provider_id);
	}
	
	bool IIncentivized.has_cached(string placement_id)
	{
		string provider_id = AppIDs.MoPubIncentivizedID;
		if (AppIDs.has_string_id(m_incentivized_default_placement + "_" + placement_id))
			provider_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + placement_id);
		
		// Queries by resolved provider id so the answer matches what cache requested.
		return GCMoPubIncentivized.has_cached_incentivized(provider_id);
	}
	
	void IIncentivized.on_pause()
	{
		
	}
	
	void IIncentivized.on_unpause()
	{
		
	}
	
	void IIncentivized.on_quit()
	{		
		
	}
// IIncentivized methods end
	
	public override string get_identity()
	{
		return "MoPub";
	}
	
	public override void initialize(string callback_handler)
	{
		if (UnityEngine.Application.isEditor == true) return;

		s_instance = this;

		m_banner_available = AppIDs.has_string_id(ValidAppIDs.MoPubBannerID);
		m_interstitial_available = AppIDs.has_string_id(ValidAppIDs.MoPubInterstitialID);
		m_incentivized_available = AppIDs.has_string_id(ValidAppIDs.MoPubIncentivizedID);
		
		GCMoPubInterstitial.set_callback_handler(callback_handler);
		GCMoPubIncentivized.set_callback_handler(callback_handler);
		GCMoPubBanner.set_callback_handler(callback_handler);
		
		if (m_interstitial_available)
		{
			m_interstitial_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.MoPubInterstitialID);
			// The interstitial bridge is initialized with the interstitial ad unit ID itself.
			GCMoPubInterstitial.init(AppIDs.MoPubInterstitialID);
		}
		else
		{
			
		}
		
		if (m_banner_available)
			GCMoPubBanner.init(AppIDs.MoPubBannerID);
		else
		{
			
		}
		
		if (m_incentivized_available)
		{
			m_incentivized_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.MoPubIncentivizedID);
			// Incentivized init takes no ID; the provider id is sent with each request instead.
			GCMoPubIncentivized.init();
		}
		else
		{
			
		}
	}
	
	public override void shutdown()
	{
		// Only banner and interstitial are torn down; incentivized has no shutdown step here.
		if (m_banner_available)
			((IBanner)this).disable();

		if (m_interstitial_available)
		{
			GCMoPubInterstitial.stop();
			GCMoPubInterstitial.destroy();
		}
	}
	
	public override void enable_test_mode() { }
	
	public override void create_platform_banner(Hashtable value_table) { }
	
	public override void create_platform_interstitial(Hashtable value_table) { }
	
	public override void create_platform_incentivized(Hashtable value_table) { }
	
	//////////////////
	// debug functions
	//////////////////
	public static void set_mopub_interstitial_override(string interstitial_id)
	{
		// Marks interstitials available and re-inits with the given ID; the default prefix from
		// initialize is unchanged, so per-placement overrides still use it.
		s_instance.m_interstitial_available = true;
		GCMoPubInterstitial.init(interstitial_id);
	}
	
	public static void set_mopub_incentivized_override(string incentivized_id)
	{		
		s_instance.m_incentivized_available = true;
		GCMoPubIncentivized.init();
	}
	
	public static void set_mopub_banner_override(string banner_id)
	{	
		// Marks banners available and re-inits the banner bridge with the given ID.
		s_instance.m_banner_available = true;
		GCMoPubBanner.init(banner_id);
	}	

	public static void debug_set_forced_disable_mopub_internal_ads(bool disable)
	{
		// Passed straight to the interstitial bridge.
		GCMoPubInterstitial.debug_set_forced_disable_mopub_internal_ads(disable);
	}
}

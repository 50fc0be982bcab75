/*
 * Adapts the GCAppLovin bridge to IInterstitial and IIncentivized. initialize registers the
 * callback handler and starts the SDK. show and cache then send alias, placement id and provider
 * name in a Hashtable, with the cache flag as the only difference. Unlike the AdColony and AdMob
 * adapters, no provider id is resolved per placement.
 */
using UnityEngine;
using System.Collections;


public sealed class AppLovinAdapter : AdWrapperBase, IIncentivized, IInterstitial
{
	/// <summary>
	/// Static, so shared by all instances; show and cache return silently until initialize has run.
	/// </summary>
	static bool s_initialized = false;

	void IInterstitial.show(string placement_alias, string placement_id)
	{
		if(s_initialized == false)
		{
			return;
		}
		
		Hashtable params_in = new Hashtable();
		params_in["GC_PLACEMENT_ALIAS"] = placement_alias;
		params_in["GC_PLACEMENT_ID"] = placement_id;
		params_in["GC_PROVIDER_NAME"] = get_identity();
		
		GCAppLovin.request_interstitial(params_in, false);
	}
	
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
		if(s_initialized == false)
		{
			return;
		}
		
		Hashtable params_in = new Hashtable();
		params_in["GC_PLACEMENT_ALIAS"] = placement_alias;
		params_in["GC_PLACEMENT_ID"] = placement_id;
		params_in["GC_PROVIDER_NAME"] = get_identity();
		
		GCAppLovin.request_interstitial(params_in, true);
	}
	
	/// <summary>
	/// placement_id is ignored: the answer is the SDK's single interstitial cache state, so every
	/// placement reports the same.
	/// </summary>
	bool IInterstitial.has_cached(string placement_id)
	{
		return GCAppLovin.has_cached_interstitial();
	}
	
	void IInterstitial.on_pause()
	{
	}
	
	void IInterstitial.on_unpause()
	{
	}
	
	void IInterstitial.on_quit()
	{
	}
	
	void IIncentivized.show(string placement_alias, string placement_id)
	{
		if(s_initialized == false)
		{
			return;
		}
		
		Hashtable params_in = new Hashtable();
		params_in["GC_PLACEMENT_ALIAS"] = placement_alias;
		params_in["GC_PLACEMENT_ID"] = placement_id;
		params_in["GC_PROVIDER_NAME"] = get_identity();
		
		GCAppLovin.request_incentivized(params_in, false);
	}
	
	void IIncentivized.cache(string placement_alias, string placement_id)
	{
		if(s_initialized == false)
		{
			return;
		}
		
		Hashtable params_in = new Hashtable();
		params_in["GC_PLACEMENT_ALIAS"] = placement_alias;
		params_in["GC_PLACEMENT_ID"] = placement_id;
		params_in["GC_PROVIDER_NAME"] = get_identity();

		GCAppLovin.request_incentivized(params_in, true);
	}
	
	/// <summary>
	/// Likewise ignores placement_id and reports the single incentivized cache state.
	/// </summary>
	bool IIncentivized.has_cached(string placement_id)
	{
		return GCAppLovin.has_cached_incentivized();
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
	
	public override string get_identity()
	{
		return "AppLovin";
	}
	
	public override void initialize(string callback_handler)
	{
		GCAppLovin.set_callback_handler(callback_handler);
		GCAppLovin.init();
		s_initialized = true; // Does not appear to be guranteed when init returns
	}
	
	/// <summary>
	/// Shutdown, test mode, banner creation and the pause hooks do nothing.
	/// </summary>
	public override void shutdown()
	{
	}
	
	public override void enable_test_mode()
	{
	}
	
	public override void create_platform_banner(Hashtable value_table)
	{
	}

    /// <summary>
    /// The table is passed through unchanged, with no GC_PROVIDER_ID added.
    /// </summary>
    public override void create_platform_interstitial(Hashtable value_table)
    {
		GCAppLovin.create_platform_interstitial(value_table);
    }

    public override void create_platform_incentivized(Hashtable value_table)
    {
		GCAppLovin.create_platform_incentivized(value_table);
    }
}

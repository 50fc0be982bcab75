/*
 * Connects the Chartboost bridge classes to the ad system's interstitial and incentivized
 * interfaces. Each show or cache call packs the alias, placement id and provider name into a
 * Hashtable. It passes that table to the matching GCChartboost bridge, with a flag that chooses
 * between preloading and showing. On a device, initialize must run first: it records the static
 * instance, routes SDK callbacks to the given handler and starts the SDK with the configured app
 * ID and signature. shutdown only acts if initialize got that far. Chartboost uses the game's
 * placement id as its provider id rather than looking one up in AppIDs.
 */
using System.Collections;
using UnityEngine;

public sealed class ChartboostAdapter : AdWrapperBase, IIncentivized, IInterstitial
{	
	private bool m_initialized = false;

	/// <summary>
	/// Holds the adapter that last completed initialize. shutdown clears it.
	/// </summary>
	static ChartboostAdapter s_instance = null;

// IInterstitial methods start
	void IInterstitial.show(string placement_alias, string placement_id)
	{
		// GC_PROVIDER_ID is the raw placement_id, so has_cached must be queried with that same id.
		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", placement_id }
		};
		
		// false requests a show; cache sends the same table with true to only preload.
		GCChartboostInterstitial.request_interstitial(value_table, false);
	}
	
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", placement_id }
		};
		
		GCChartboostInterstitial.request_interstitial(value_table, true);
	}
	
	bool IInterstitial.has_cached(string placement_id)
	{
		// Takes the raw placement id, matching the provider id that show and cache put in the
		// table.
		return GCChartboostInterstitial.has_cached_interstitial(placement_id);
	}
	
	void IInterstitial.on_pause()
	{
		
	}
	
	void IInterstitial.on_unpause()
	{
		// Only the interstitial bridge is told about resume; the incentivized on_unpause does
		// nothing.
		GCChartboostInterstitial.unpaused();
	}
	
	void IInterstitial.on_quit()
	{		
		
	}
// IInterstitial methods end
	
// IIncentivized methods start
	void IIncentivized.show(string placement_alias, string placement_id)
	{
		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", placement_id }
		};
			
		GCChartboostIncentivized.request_incentivized(value_table, false);							  
	}
	
	void IIncentivized.cache(string placement_alias, string placement_id)
	{
		Hashtable value_table = new Hashtable()
		{
			{ "GC_PLACEMENT_ALIAS", placement_alias },
			{ "GC_PLACEMENT_ID", placement_id },
			{ "GC_PROVIDER_NAME", get_identity() },
			{ "GC_PROVIDER_ID", placement_id }
		};
			
		GCChartboostIncentivized.request_incentivized(value_table, true);			
	}
	
	bool IIncentivized.has_cached(string placement_id)
	{
		return GCChartboostIncentivized.has_cached_incentivized(placement_id);		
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
		return "Chartboost";
	}
	
	public override void initialize(string callback_handler)
	{
		// The editor returns here before m_initialized is set, which also turns shutdown into a
		// no-op.
		if (UnityEngine.Application.isEditor) return;
		// Both the ID and the signature must be configured; if either is missing, the adapter
		// stays uninitialized.
		if (AppIDs.has_string_id(ValidAppIDs.ChartboostID) == false || AppIDs.has_string_id(ValidAppIDs.ChartboostSignature) == false) return;

		if (s_instance != null && s_instance != this)
		{

		}
		s_instance = this;

		// Both bridges get the handler before init starts the SDK.
		GCChartboostInterstitial.set_callback_handler(callback_handler);
		GCChartboostIncentivized.set_callback_handler(callback_handler);
		
		// Logging is turned on automatically only in debug builds; enable_test_mode turns it on in
		// any build.
		if (UnityEngine.Debug.isDebugBuild) GCChartboostInterstitial.enable_sdk_logging();		
		// Only the interstitial bridge receives init; the incentivized bridge only gets its
		// callback handler above.
		GCChartboostInterstitial.init(AppIDs.ChartboostID, AppIDs.ChartboostSignature);

		m_initialized = true;
	}
	
	public override void shutdown()
	{
		// Returns when initialize stopped early, in the editor or because IDs were missing.
		if (m_initialized == false || UnityEngine.Application.isEditor) return;
		
		GCChartboostInterstitial.stop();
		GCChartboostInterstitial.destroy();
		s_instance = null;
	}
	
	public override void enable_test_mode()
	{
		GCChartboostInterstitial.enable_sdk_logging();
	}
	
	public override void create_platform_banner(Hashtable value_table) { }
	
	public override void create_platform_interstitial(Hashtable value_table)
	{
		// If GC_PLACEMENT_ID is not a string, the `as` cast yields null and null is written as the
		// provider id.
		string provider_id = value_table["GC_PLACEMENT_ID"] as string;
		// Writes into the caller's table, giving it the same placement-to-provider mapping that
		// show and cache use.
		value_table["GC_PROVIDER_ID"] = provider_id;
		
		GCChartboostInterstitial.create_platform_interstitial(value_table);
	}
	
	public override void create_platform_incentivized(Hashtable value_table)
	{
		string provider_id = value_table["GC_PLACEMENT_ID"] as string;
		value_table["GC_PROVIDER_ID"] = provider_id;
		
		GCChartboostIncentivized.create_platform_incentivized(value_table);	
	}
}

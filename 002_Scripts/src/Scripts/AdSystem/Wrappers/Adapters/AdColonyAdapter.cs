/*
 * Adapts the AdColony bridge classes to the IInterstitial and IIncentivized interfaces. initialize
 * builds m_zone_ids, mapping placement id to zone id from the colon-separated entries in
 * AppIDs.AdColonyV4VZoneID. It then starts the incentivized bridge with the app id and all zone
 * ids. show and cache pack alias, placement id, provider name and the mapped zone id into a
 * Hashtable for the bridge, differing only in the cache flag. Pause, unpause, quit, shutdown, test
 * mode and banner creation do nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public sealed class AdColonyAdapter : AdWrapperBase, IIncentivized, IInterstitial
{
	/// <summary>
	/// Static, so every instance shares it; show and cache return silently until initialize has
	/// run, while has_cached does not consult it.
	/// </summary>
	static bool s_initialized = false;
	Dictionary<string, string> m_zone_ids = new Dictionary<string, string>();
	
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
		string provider_id = string.Empty;
		// An unmapped placement id gives an empty GC_PROVIDER_ID instead of an error.
		if(m_zone_ids.ContainsKey(placement_id))
		{
			provider_id = m_zone_ids[placement_id].ToString();
		}
		params_in["GC_PROVIDER_ID"] = provider_id;
		GCAdColonyInterstitial.request_interstitial(params_in, false);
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
		string provider_id = string.Empty;
		if(m_zone_ids.ContainsKey(placement_id))
		{
			provider_id = m_zone_ids[placement_id].ToString();
		}
		params_in["GC_PROVIDER_ID"] = provider_id;
		GCAdColonyInterstitial.request_interstitial(params_in, true);
	}
	
	/// <summary>
	/// Asks the interstitial bridge about the mapped zone, or about an empty zone id when the
	/// placement is unmapped.
	/// </summary>
	bool IInterstitial.has_cached(string placement_id)
	{
		string provider_id = string.Empty;
		if(m_zone_ids.ContainsKey(placement_id))
		{
			provider_id = m_zone_ids[placement_id].ToString();
		}
		return GCAdColonyInterstitial.has_cached_interstitial(provider_id);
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
		string provider_id = string.Empty;
		if(m_zone_ids.ContainsKey(placement_id))
		{
			provider_id = m_zone_ids[placement_id].ToString();
		}
		params_in["GC_PROVIDER_ID"] = provider_id;
		GCAdColonyIncentivized.request_incentivized(params_in, false);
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
		string provider_id = string.Empty;
		if(m_zone_ids.ContainsKey(placement_id))
		{
			provider_id = m_zone_ids[placement_id].ToString();
		}
		params_in["GC_PROVIDER_ID"] = provider_id;
		GCAdColonyIncentivized.request_incentivized(params_in, true);
	}
	
	bool IIncentivized.has_cached(string placement_id)
	{
		string provider_id = string.Empty;
		if(m_zone_ids.ContainsKey(placement_id))
		{
			provider_id = m_zone_ids[placement_id].ToString();
		}
		return GCAdColonyIncentivized.has_cached_incentivized(provider_id);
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
		return "AdColony";
	}
	
	public override void initialize(string callback_handler)
	{
		foreach(string zone_id in AppIDs.AdColonyV4VZoneID)
		{
			string[] split = zone_id.Split(':');
			// Entries must be exactly placement:zone; "a:b" maps a to b, while "a" or "a:b:c" are
			// skipped. A repeated placement keeps its last zone.
			if(split.Length != 2)
			{
				continue;
			}
			
			m_zone_ids[split[0]] = split[1];
		}
		
		GCAdColonyIncentivized.set_callback_handler(callback_handler);
		GCAdColonyIncentivized.enable_logging();
		GCAdColonyIncentivized.init(AppIDs.AdColonyAppID, m_zone_ids.Values.ToArray<string>());
		s_initialized = true; // Does not appear to be guranteed when init returns
	}
	
	public override void shutdown()
	{
	}
	
	public override void enable_test_mode()
	{
	}
	
	public override void create_platform_banner(Hashtable value_table)
	{
	}

    public override void create_platform_interstitial(Hashtable value_table)
    {
		// The table must hold GC_PLACEMENT_ID, or ToString throws. For an unmapped placement
		// TryGetValue leaves provider_id null, so GC_PROVIDER_ID is written as null here, not
		// empty as in show and cache.
		string placement_id = value_table["GC_PLACEMENT_ID"].ToString();
		string provider_id = string.Empty;
		m_zone_ids.TryGetValue(placement_id, out provider_id);
		value_table["GC_PROVIDER_ID"] = provider_id;
		GCAdColonyInterstitial.create_platform_interstitial(value_table);
    }

    public override void create_platform_incentivized(Hashtable value_table)
    {
		// Same lookup as create_platform_interstitial, forwarded to the incentivized bridge.
		string placement_id = value_table["GC_PLACEMENT_ID"].ToString();
		string provider_id = string.Empty;
		m_zone_ids.TryGetValue(placement_id, out provider_id);
		value_table["GC_PROVIDER_ID"] = provider_id;
		GCAdColonyIncentivized.create_platform_incentivized(value_table);
    }
}

/*
 * Holds the ad configuration: a list of mediations and, per provider name, a string-to-string id
 * table. get_mediation picks the profile-level limiter for the requested service type. It then
 * returns the first mediation matching alias and type whose own limiter is absent or whose
 * should_show accepts that profile limiter, or null if none qualifies.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdProviderInfo
{
	public string m_name = string.Empty;
	public Dictionary<string, string> m_ids;
	
	public AdProviderInfo()
	{
		m_name = string.Empty;
		m_ids = new Dictionary<string, string>();
	}
}

// Represents a provider mentioned in a mediation with its relevant settings.
public class AdProvider
{
	public string m_provider;
	public int m_priority;
	public string m_placement_id;
	public string m_params;
}


// Represents the entire functionality of the ad system.
public class AdSystemProfile
{
	// Properties
	public string Name { get { return m_name; } }
	
	// Data provider management.
	public void add_mediation(AdMediation mediation) { m_mediations.Add(mediation); }
	public void add_provider_info(AdProviderInfo info) { m_provider_info.Add(info); }
	
	/// <summary>
	/// The first entry with an exact name match wins; null means no entry has this name, which is
	/// what is_provider_active tests.
	/// </summary>
	public Dictionary<string, string> get_provider_info(string provider_name)
	{
		foreach(AdProviderInfo c_provider in m_provider_info)
		{
			if(c_provider.m_name == provider_name)
			{
				return c_provider.m_ids;
			}
		}
		return null;
	}
	
	public bool is_provider_active(string provider_name)
	{
		return (get_provider_info(provider_name) != null);
	}
	
	public AdMediation get_mediation(string placement_alias, AdMediation.ServiceType type)
	{
		AdLimiterSet limiter = null;
		// MoreGames has no case, so its mediations are checked against a null limiter.
		switch(type)
		{
		case AdMediation.ServiceType.Banner:
			limiter = m_limiter_banner;
			break;
		
		case AdMediation.ServiceType.Interstitial:
			limiter = m_limiter_interstitial;
			break;
		
		case AdMediation.ServiceType.Incentivized:
			limiter = m_limiter_incentivized;
			break;
		
		case AdMediation.ServiceType.OfferWall:
			limiter = m_limiter_offerwall;
			break;
		}
		
		foreach(AdMediation mediation in m_mediations)
		{
			if(mediation.is_match(placement_alias, type))
			{
				if((mediation.m_limiter == null) || (mediation.m_limiter.should_show(limiter)))
				{
					return mediation;
				}
			}
		}
		return null;
	}
	
	public AdSystemProfile(string name_in)
	{
		m_name = name_in;
	}
	
	// Data
	public AdLimiterSet m_limiter_interstitial = null;
	public AdLimiterSet m_limiter_incentivized = null;
	public AdLimiterSet m_limiter_offerwall = null;
	public AdLimiterSet m_limiter_banner = null;
	/// <summary>
	/// Insertion order decides which mediation wins when several match the same alias and type.
	/// </summary>
	List<AdMediation> m_mediations = new List<AdMediation>();
	List<AdProviderInfo> m_provider_info = new List<AdProviderInfo>();
	string m_name = string.Empty;
}

/*
 * Keeps one placement's providers for one service type and hands them out from the highest
 * priority down, choosing uniformly at random among providers that share a level. Callers start
 * with get_first_provider and fall back with get_next_provider. Both go through get_provider,
 * which stores the level it was asked for in m_curr_priority so the next call steps one level
 * lower. RewardInfo is an immutable record of a reward outcome.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public struct RewardInfo
{
	public readonly string m_provider_name;
	public readonly string m_placement_alias;
	public readonly string m_placement_id;
	public readonly bool m_is_offerwall;
	public readonly int m_reward_amount;
	public readonly string m_error_message;
	public readonly string m_additional_data;
	
	public RewardInfo(string provider_name, string placement_alias, string placement_id, bool is_offerwall, int reward_amount, string error_message, string additional_data)
	{
		m_provider_name = provider_name;
		m_placement_alias = placement_alias;
		m_placement_id = placement_id;
		m_is_offerwall = is_offerwall;
		m_reward_amount = reward_amount;
		m_error_message = error_message;
		m_additional_data = additional_data;
	}
}

// Represents a mediation method exposed by the ad system.
public class AdMediation
{
	public enum ServiceType
	{
		Interstitial = 0, // aka IL
		OfferWall,
		MoreGames,
		Banner,
		Incentivized,     // aka RV
	}
	
	// Properties
	public string get_placement_alias() { return m_placement_alias; }
	
	public ServiceType m_type;
	/// <summary>
	/// Per-mediation limiter; AdSystemProfile.get_mediation skips this mediation when it is set and
	/// should_show rejects the profile's limiter.
	/// </summary>
	public AdLimiterSet m_limiter;
	public bool m_cache_placement;
	
	// Provider management.
	public void add_provider(AdProvider provider)
	{
		m_list_providers.Add(provider);
	}
	
	public bool is_match(string placement_alias, ServiceType type)
	{
		if(placement_alias == m_placement_alias && type == m_type)
		{
			return true;
		}
		return false;
	}
	
	public int get_highest_priority()
	{
		return get_next_highest_priority(int.MaxValue);
	}
	
	/// <summary>
	/// Returns the largest priority strictly below priority_in, or -1 when none is left; priorities
	/// {10,5,5,1} give 10, then 5, then 1, then -1. Providers at -1 or below are never reached.
	/// </summary>
	public int get_next_highest_priority(int priority_in)
	{
		int priority_out = -1;
		foreach(AdProvider c_provider in m_list_providers)
		{
			if(c_provider.m_priority > priority_out && c_provider.m_priority < priority_in)
			{
				priority_out = c_provider.m_priority;
			}
		}
		return priority_out;
	}
	
	public AdProvider get_provider(int priority_in)
	{
		int coll_size = 0;
		// Stored before searching, even if nothing matches, so get_next_provider continues below
		// this level.
		m_curr_priority = priority_in;
		
		foreach(AdProvider c_provider in m_list_providers)
		{
			if(c_provider.m_priority == priority_in)
			{
				++coll_size;
			}
		}
		
		if(coll_size == 0)
		{
			return null;
		}
		// With n matches, r in [0,1) loses 1/n per match and the first to bring it to zero or
		// below wins; for n=3 and r=0.5 the second wins (0.5, 0.167, -0.167).
		double r = m_random.NextDouble();
		double coll_step = 1.0 / coll_size;
		foreach(AdProvider c_provider in m_list_providers)
		{
			if(c_provider.m_priority == priority_in)
			{
				r -= coll_step;
				if(r <= 0.0)
				{
					return c_provider;
				}
			}
		}
		return null;
	}
	
	public int get_curr_priority()
	{
		return m_curr_priority;
	}
	
	public AdProvider get_first_provider()
	{
		return get_provider(get_highest_priority());
	}
	
	public AdProvider get_next_provider()
	{
		return get_provider(get_next_highest_priority(m_curr_priority));
	}
	
	// Data
	public string m_placement_alias = string.Empty;
	public List<AdProvider> m_list_providers = new List<AdProvider>();
	public int m_curr_priority = int.MaxValue;
	System.Random m_random = new System.Random();
}

/*
 * Builds an AdSystemProfile from a JSON text. parse decodes the text into nested Hashtable and
 * ArrayList values. It takes the single top-level key as the profile name and walks the list of
 * tables stored under it. Each recognised key hands its value to a helper that fills the profile.
 * Limiter arrays, both global and per mediation, all go through parse_limiters, which builds
 * limiter objects that read their own parameters. Unrecognised keys are skipped, except in ID
 * tables, where every key other than Provider is stored as an id.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AdSystemProfileParserJSON
{
	// Static methods
	public static AdSystemProfile parse(string json_profile_in)
	{
		Hashtable file_data = JSONUtility.decode_json(json_profile_in) as Hashtable;
		// The root must hold exactly one key, the profile name; zero or several keys yield null.
		if(file_data.Count != 1)
		{
			return null;
		}
		
		IEnumerator profile_name_key = file_data.Keys.GetEnumerator();
		// With a count of one this should succeed; the check keeps Current from being read on an
		// empty enumerator.
		if(profile_name_key.MoveNext() == false)
		{
			return null;
		}
		
		string profile_name = (string) profile_name_key.Current;
		// The value under the name must be an array of tables, e.g.
		// {"Main":[{"Mediation":{...}},{"Mediation":{...}}]} adds two mediations; any other shape
		// makes this cast throw.
		ArrayList profile_data = (ArrayList) file_data[profile_name];
		AdSystemProfile profile_out = new AdSystemProfile(profile_name);
		foreach(Hashtable data_table in profile_data)
		{
			foreach(DictionaryEntry node in data_table)
			{
				string key = node.Key as string;
				if(key == "GlobalLimiter.Interstitial")
				{
					// If a later table repeats a global limiter key, its set replaces the earlier
					// one.
					profile_out.m_limiter_interstitial = parse_limiters(node.Value as ArrayList);
				}
				else if (key == "GlobalLimiter.Incentivized")
				{
					profile_out.m_limiter_incentivized = parse_limiters(node.Value as ArrayList);
				}
				else if (key == "GlobalLimiter.OfferWall")
				{
					profile_out.m_limiter_offerwall = parse_limiters(node.Value as ArrayList);
				}
				else if (key == "GlobalLimiter.Banner")
				{
					profile_out.m_limiter_banner = parse_limiters(node.Value as ArrayList);
				}
				else if (key == "Mediation")
				{
					// Each Mediation entry adds a new mediation, so repeats accumulate rather than
					// overwrite.
					parse_mediation(profile_out, node.Value as Hashtable);
				}
				else if (key == "ID")
				{
					parse_id(profile_out, node.Value as Hashtable);
				}
			}
		}
		
		return profile_out;
	}
	
	static void parse_mediation(AdSystemProfile profile, Hashtable data)
	{
		AdMediation mediation = new AdMediation();
		// The mediation is registered before its fields are read; a missing or unknown ServiceType
		// leaves m_type untouched here.
		profile.add_mediation(mediation);
		foreach(DictionaryEntry node in data)
		{
			string key = node.Key as string;
			if(key == "ServiceType")
			{
				string value = node.Value as string;
				if(value == "Interstitial")
				{
					mediation.m_type = AdMediation.ServiceType.Interstitial;
				}
				else if (value == "Incentivized")
				{
					mediation.m_type = AdMediation.ServiceType.Incentivized;
				}
				else if (value == "OfferWall")
				{
					mediation.m_type = AdMediation.ServiceType.OfferWall;
				}
				else if (value == "Banner")
				{
					mediation.m_type = AdMediation.ServiceType.Banner;
				}
			}
			else if(key == "PlacementAlias")
			{
				mediation.m_placement_alias = node.Value as string;
			}
			else if(key == "Limiter")
			{
				mediation.m_limiter = parse_limiters(node.Value as ArrayList);
			}
			else if(key == "Providers")
			{
				parse_providers(mediation, node.Value as Hashtable);
			}
		}
	}
	
	static void parse_id(AdSystemProfile profile, Hashtable data)
	{
		AdProviderInfo info = new AdProviderInfo();
		profile.add_provider_info(info);
		foreach(DictionaryEntry node in data)
		{
			string key = node.Key as string;
			string value = node.Value as string;
			if(key == "Provider")
			{
				info.m_name = value;
			}
			else
			{
				// A value that is not a string is stored as null, because of the as cast above.
				info.m_ids.Add(key, value);
			}
		}
	}
	
	static void parse_providers(AdMediation mediation, Hashtable data)
	{
		foreach(DictionaryEntry node in data)
		{
			// One provider is created per key under Providers, named by that key.
			AdProvider provider = new AdProvider();
			mediation.add_provider(provider);
			string type_key = node.Key as string;
			provider.m_provider = type_key;
			parse_provider_properties(provider, node.Value as Hashtable);
		}
	}
	
	static void parse_provider_properties(AdProvider provider, Hashtable data)
	{
		foreach(DictionaryEntry node in data)
		{
			string key = node.Key as string;
			if(key == "Priority")
			{
				// The cast assumes the decoder yields numbers as double; Convert.ToInt32 rounds to
				// nearest even, so 2.5 becomes 2 and 3.7 becomes 4.
				provider.m_priority = Convert.ToInt32((double) node.Value);
			}
			else if(key == "PlacementID")
			{
				provider.m_placement_id = node.Value as string;
			}
			else if(key == "Params")
			{
				provider.m_params = node.Value as string;
			}
		}
	}
	
	static AdLimiterSet parse_limiters(ArrayList data)
	{
		AdLimiterSet limiterset = new AdLimiterSet();
		// Each element maps limiter names to parameter tables, e.g.
		// [{"Skip":{...},"Timeout":{...}}] yields two limiters.
		foreach(Hashtable table in data)
		{
			foreach(DictionaryEntry node in table)
			{
				string limiter_name = node.Key as string;
				AdLimiter limiter = null;
				switch(limiter_name)
				{
				case "Skip":
					limiter = new AdLimiterSkip();
					break;
				case "Timeout":
					limiter = new AdLimiterTimeout();
					break;
				case "MaxPerPeriod":
					limiter = new AdLimiterMaxPerPeriod();
					break;
				case "IgnoreGlobal":
					limiter = new AdLimiterIgnoreGlobal();
					break;
				case "HasInternet":
					limiter = new AdLimiterHasInternet();
					break;
				}
				
				// Names not matched by the switch leave limiter null and are dropped silently.
				if(limiter != null)
				{
					limiter.parse_parameters(node.Value as Hashtable);
					limiterset.add_limiter(limiter);
				}
			}
		}
		return limiterset;
	}
}

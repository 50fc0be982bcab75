// SDK stand-ins (stubs/ThirdParty): own code written from the game's calls, not AppsFlyer's.
// Stands in for the snake_case AppsFlyer attribution wrapper the game calls (AppsFlyer.initialize, track_event,
// track_player_level, track_purchase): it initialises (the developer key goes nowhere) and prints each event it is given
// (Debug.Log, "[AppsFlyer] ..."); nothing is sent anywhere. Events given before initialize are printed as queued
// and printed again as sent once it is called, as the SDK sends them after its start.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class AppsFlyer
{
	private static bool s_initialized = false;
	private static readonly List<string> s_queued = new List<string>();

	public static void initialize(string dev_key)
	{
		if (s_initialized)
		{
			return;
		}
		s_initialized = true;
		Debug.Log("[AppsFlyer] initialized" + (string.IsNullOrEmpty(dev_key) ? " (no dev key)" : string.Empty));
		List<string> queued = new List<string>(s_queued);
		s_queued.Clear();
		foreach (string entry in queued)
		{
			send(entry);
		}
	}

	public static void track_event(string event_name)
	{
		track("event " + event_name);
	}

	public static void track_event(string event_name, int value)
	{
		track("event " + event_name + " value=" + value.ToString(CultureInfo.InvariantCulture));
	}

	public static void track_player_level(int level)
	{
		track("event af_level_achieved level=" + level.ToString(CultureInfo.InvariantCulture));
	}

	public static void track_purchase(string usd_price)
	{
		track("event af_purchase revenue=" + (usd_price ?? string.Empty) + " currency=USD");
	}

	internal static void reset()
	{
		s_initialized = false;
		s_queued.Clear();
	}

	private static void track(string entry)
	{
		if (!s_initialized)
		{
			s_queued.Add(entry);
			Debug.Log("[AppsFlyer] queued " + entry);
			return;
		}
		send(entry);
	}

	private static void send(string entry)
	{
		Debug.Log("[AppsFlyer] " + entry);
	}
}

using System.Collections.Generic;

/** Posts the game's leaderboard scores to the leaderboard services of the platform (the adapters).
*/
public static class LeaderboardsManager
{
	private static List<LeaderboardsAdapterBase> s_adapters = null;

	// Brings up the platform's leaderboard services, once.
	public static void initialize()
	{
		if (s_adapters != null)
		{
			return;
		}

		s_adapters = new List<LeaderboardsAdapterBase>();
		s_adapters.Add(new GooglePlayGamesLeaderboardsAdapter());

		foreach (LeaderboardsAdapterBase adapter in s_adapters)
		{
			adapter.init();
		}
	}

	// Posts each leaderboard's score to the named services (all when none are named).
	public static void post_score(Dictionary<string, int> scores, List<string> adapter_names)
	{
		if (s_adapters == null || scores == null)
		{
			return;
		}

		foreach (LeaderboardsAdapterBase adapter in s_adapters)
		{
			if (adapter_names == null || adapter_names.Contains(adapter.AdapterName))
			{
				adapter.post_score(new Dictionary<string, int>(scores));
			}
		}
	}

	// Opens the leaderboard screen of the named service, on the given leaderboard when one is named.
	public static void show_leaderboards(string adapter_name, string leaderboard_id)
	{
		if (s_adapters == null)
		{
			return;
		}

		foreach (LeaderboardsAdapterBase adapter in s_adapters)
		{
			if (adapter.AdapterName == adapter_name)
			{
				adapter.show_leaderboards(leaderboard_id);
			}
		}
	}
}

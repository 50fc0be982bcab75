using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections.Generic;

/** Wraps around the Google Play Leaderboards API as a social media adapter.
*/
public class GooglePlayGamesLeaderboardsAdapter : LeaderboardsAdapterBase
{
	public const string ADAPTER_NAME = "GooglePlayGamesLeaderboardsAdapter";
	public override string AdapterName { get { return ADAPTER_NAME; } }

	private Action<string> m_post_success_event;
	private Action<string, string> m_post_fail_event;

	/// <summary>
	/// Handlers are kept in private delegates so on_post_complete can invoke them. The event itself
	/// can only be added to or removed from by outside code.
	/// </summary>
	public override event Action<string> PostSuccessEvent
	{
		add { m_post_success_event += value; }
		remove { m_post_success_event -= value; }
	}

	public override event Action<string, string> PostFailEvent
	{
		add { m_post_fail_event += value; }
		remove { m_post_fail_event -= value; }
	}

	// Note: String is LevelManager's unique name for the level, whatever that is.
	private Dictionary<string, string> m_leaderboard_ids = new Dictionary<string, string>();

	// Sets up the class (adds support for each of the leaderboards)
	public override void init()
	{
		if(Platforms.IsAmazon || Platforms.IsiOS)
        {
            return;
        }

		foreach (string leader_id in AppIDs.GooglePlayGamesLeaderboards)
		{
			// Entries look like "level:leaderboard". The level key is what post_score receives,
			// and the value is the Google leaderboard id. When a level appears twice, the later
			// entry wins.
			string[] ids = leader_id.Split(':'); // Split the Google and level IDs

			if (ids.Length != 2)
			{
				continue;
			}

			m_leaderboard_ids[ids[0]] = ids[1];
		}
	}

	/*!
	 * Post user scores to leaderboards.
	 * First parameter is the unique ID of the leaderboard, second is the actual value to be posted.
	 * The ID should be pulled from LevelManager, it's the one determined by level name alphabetical ranking 
	 */
	public override void post_score(Dictionary<string, int> level_value_pairs)
	{
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == false)
        {
			return;
		}
	
		foreach(KeyValuePair<string, int> level in level_value_pairs)
		{
			string google_id = get_google_id(level.Key);
			
			// Levels with no mapped leaderboard are skipped, so no score and no callback is
			// produced for them.
			if (String.IsNullOrEmpty(google_id))
			{
				continue;
			}
		
			GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(level.Value, google_id, (bool success) => { on_post_complete(level.Key, success); });
		}
	}

	// Shows the Google Play Leaderboard UI, leaderboard_id optional.
	public override void show_leaderboards(string leaderboard_id)
	{
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == false)
		{
			return;
		}
		
		if (String.IsNullOrEmpty(leaderboard_id))
		{
			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
		}
		else
		{
			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboard_id);
		}
	}
	
	public override System.Collections.Generic.List<string> get_loaded_level_ids()
	{
		// This adapter keeps no leaderboard data locally, so it always returns null.
		return null;
    }
	
	// we can ONLY GET data from the native Google Play leaderboards interface
    public override System.Collections.Generic.List<LevelUserScorePair> get_level_leaderboard(string level_id)
	{
		return null;
    }

    public override int get_user_num_levels_completed(string user_id)
	{
		return -1; // no data available for this query
    }

	public override int get_user_time_of_last_session(string user_id)
	{
		return -1; // no data available for this query
    }


	private string get_google_id(string id)
	{
		string google_id = String.Empty;
		// On a miss, TryGetValue sets the out value to null, replacing String.Empty. Callers must
		// therefore check with IsNullOrEmpty.
		m_leaderboard_ids.TryGetValue(id, out google_id);
		
		return google_id;
	}


	// Reports the result of a score post to listeners
	private void on_post_complete(string level_id, bool success)
	{
		if (success)
		{
			if (m_post_success_event != null)
			{
				// Listeners receive only the adapter name, not the level that was posted.
				m_post_success_event(AdapterName);
			}
		}
		else
		{
			if (m_post_fail_event != null)
			{
				// The platform callback carries only a bool, so every failure is reported with the
				// same message.
				m_post_fail_event(AdapterName, "unknown error");
			}
		}
	}
}

using System;
using System.Collections.Generic;

/** Base of the leaderboard services' wrappers (Google Play Games) that LeaderboardsManager posts to.
*/
public abstract class LeaderboardsAdapterBase
{
	public virtual string AdapterName { get { return string.Empty; } }

	// A post succeeded (adapter name) or failed (adapter name, reason).
	public abstract event Action<string> PostSuccessEvent;
	public abstract event Action<string, string> PostFailEvent;

	public virtual void init()
	{
	}

	// Posts each leaderboard's (id) score.
	public abstract void post_score(Dictionary<string, int> level_value_pairs);

	// Opens the service's leaderboard screen, on the given leaderboard when one is named.
	public abstract void show_leaderboards(string leaderboard_id);

	public abstract List<string> get_loaded_level_ids();
	public abstract List<LevelUserScorePair> get_level_leaderboard(string level_id);
	public abstract int get_user_num_levels_completed(string user_id);
	public abstract int get_user_time_of_last_session(string user_id);
}

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections.Generic;

/** Social lib API wrapper around Google Play Games Achievements API.
*/
public class GooglePlayGamesAchievementsAdapter : AchievementsAdapterBase
{
	public const string ADAPTER_NAME = "GooglePlayGamesAchievementsAdapter";
	public override string AdapterName { get { return ADAPTER_NAME; } }

	// A list of all the achievements this game supports.
	// Note: String is the prefix GPG gives the Cordova adapter.
	private Dictionary<string, Achievement> m_achievements = new Dictionary<string, Achievement>();

	// Progress record for a single achievement
	private class Achievement
	{
		public Achievement(string achievement_id)
		{
			AchievementId = achievement_id;
		}

		// Getters only accessors for private vars.
		public string AchievementId { get; private set; }
		public int CurrentProgress { get; private set; }
		public bool Loaded { get; private set; }

		// Loads the user's current progress with the achievement.
		// This only need be called once upon login.
		public void load_progress(int amount)
		{
			CurrentProgress = amount;
			Loaded = true;
		}

		public void update_progress(int amount)
		{
			CurrentProgress = amount;
		}
	}

	// Sets up the class (adds support for each of the achievements).
	public override void init()
	{
		if(Platforms.IsAmazon || Platforms.IsiOS)
        {
            return;
        }

		foreach (string app_id in AppIDs.GooglePlayGamesAchievements)
		{
			// Entries look like "key:id". ids[0] becomes the dictionary key, and ids[1] is the id
			// passed to reveal, increment and report calls. Entries without exactly one colon are
			// skipped.
			string[] ids = app_id.Split(':'); // Split the Cordova ID into Google Play and internal IDs

			if (ids.Length != 2)
			{
				continue;
			}

			// Allocate our record
			Achievement achievement = new Achievement(ids[1]);

			// Load the user's current achievement progress for this achievement if we're logged in.
			// Otherwise we'll load it when we are.
			if (GCGooglePlayGamesManager.Instance.IsLoggedIn)
			{
				int current_progress = PlayGamesPlatform.Instance.get_current_progress(ids[0]);
				achievement.load_progress(current_progress);
			}

			// Store it
			m_achievements[ids[0]] = new Achievement(ids[1]);
		}
	}

	// Handles logic for updating achievement progress.
	public override void update_achievement_progress(string achievement_name, float target_amount, float new_amount)
	{
		// Do nothing if the user is not signed in.
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == false)
		{
			return;
		}

		// Do nothing if the achievement was not recognized.
		if (m_achievements.ContainsKey(achievement_name) == false)
		{
			return;
		}

		// Figure out whether it's an unlock or a progress update.
		if (target_amount == 1f)
		{
			// A target of 1 is a one-step achievement: reaching 1 unlocks it, and anything lower
			// only reveals it.
			if (new_amount >= 1f)
			{
				// Unlock the achievement fully.
				complete_achievement(achievement_name, target_amount);
			}
			else
			{
				PlayGamesPlatform.Instance.reveal_achievement(m_achievements[achievement_name].AchievementId);
			}

			return; // Already handled this achievement completely
		}


		// Do achievement progress calculations:
		Achievement ach = m_achievements[achievement_name];

		// If not loaded, try loading progress
		if (ach.Loaded == false)
		{
			// Progress is fetched once per achievement. After that, the locally stored value is
			// used.
			int progress_result = PlayGamesPlatform.Instance.get_current_progress(ach.AchievementId);
			ach.load_progress(progress_result);
		}

		// Reveal the achievement to the user, then update the users progress
		PlayGamesPlatform.Instance.reveal_achievement(ach.AchievementId);

		// The difference is truncated toward zero. For example, current 3 and new 5.7 give an
		// increment of 2, while 3.4 gives 0 and nothing is sent.
		int amt_to_increment = (int) (new_amount - ach.CurrentProgress);
		if (amt_to_increment <= 0)
		{
			// Do nothing if not incrementing
			return;
		}

		PlayGamesPlatform.Instance.IncrementAchievement(ach.AchievementId, amt_to_increment, on_report_progress);
		// The stored progress becomes the truncated new amount (5 in the example above), not the
		// old value plus the increment.
		ach.update_progress((int)new_amount);
		m_achievements[achievement_name] = ach; // store updated changes
	}

	// Unlocks a Google Play achievement.
	public override void complete_achievement(string achievement_name, float target_amount)
	{
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == false)
		{
			return;
		}

		if (m_achievements.ContainsKey(achievement_name) == false)
		{
			return;
		}

		Achievement ach = m_achievements[achievement_name];
		// A value of 100 is a percentage, so this reports the achievement as fully unlocked.
		PlayGamesPlatform.Instance.ReportProgress(ach.AchievementId, 100.0f, on_report_progress);
		// The local record then holds the target amount, truncated to an int.
		ach.update_progress((int)target_amount);
		m_achievements[achievement_name] = ach;
	}

	public override void show_achievements()
	{
		// Do nothing if the user is not signed in.
		if (GCGooglePlayGamesManager.Instance.IsLoggedIn == false)
		{
			return;
		}

		// Let the player view their achievements
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}

	// Placeholder function handing reporting achievement progress completion.
	private void on_report_progress(bool success)
	{

	}

	public static void DEBUG_reset_all_achievements()
	{
	}
}

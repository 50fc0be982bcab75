using System.Collections.Generic;

/** Keeps the game's achievements (target and progress of each) and reports their progress to the achievement
*	services of the platform (the adapters).
*/
public static class AchievementsManager
{
	private class AchievementRecord
	{
		public float m_target;
		public float m_progress;
	}

	private static Dictionary<string, AchievementRecord> s_achievements = new Dictionary<string, AchievementRecord>();
	private static List<AchievementsAdapterBase> s_adapters = null;

	// Brings up the platform's achievement services, once.
	public static void initialize()
	{
		if (s_adapters != null)
		{
			return;
		}

		s_adapters = new List<AchievementsAdapterBase>();
		s_adapters.Add(new GooglePlayGamesAchievementsAdapter());

		foreach (AchievementsAdapterBase adapter in s_adapters)
		{
			adapter.init();
		}
	}

	// Registers an achievement with its target and the progress the player has made so far (the text is the service's own).
	public static void add_achievement(string achievement_id, float target, float progress, string description = null)
	{
		if (string.IsNullOrEmpty(achievement_id))
		{
			return;
		}

		AchievementRecord record = new AchievementRecord();
		record.m_target = target;
		record.m_progress = progress;
		s_achievements[achievement_id] = record;
	}

	// Records the progress of a registered achievement and reports it.
	public static void update_progress(string achievement_id, float progress)
	{
		AchievementRecord record;
		if (achievement_id == null || !s_achievements.TryGetValue(achievement_id, out record))
		{
			return;
		}

		record.m_progress = progress;
		foreach (AchievementsAdapterBase adapter in Adapters)
		{
			adapter.update_achievement_progress(achievement_id, record.m_target, progress);
		}
	}

	// Completes a registered achievement and reports it unlocked.
	public static void complete_achievement(string achievement_id)
	{
		AchievementRecord record;
		if (achievement_id == null || !s_achievements.TryGetValue(achievement_id, out record))
		{
			return;
		}

		record.m_progress = record.m_target;
		foreach (AchievementsAdapterBase adapter in Adapters)
		{
			adapter.complete_achievement(achievement_id, record.m_target);
		}
	}

	// Opens the achievements screen of the named service.
	public static void show_achievements(string adapter_name)
	{
		foreach (AchievementsAdapterBase adapter in Adapters)
		{
			if (adapter.AdapterName == adapter_name)
			{
				adapter.show_achievements();
			}
		}
	}

	private static List<AchievementsAdapterBase> Adapters
	{
		get { return s_adapters ?? new List<AchievementsAdapterBase>(); }
	}
}

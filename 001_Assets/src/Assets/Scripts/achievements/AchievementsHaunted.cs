/*
 * Tracks haunted-mode achievement progress: a running count of ghost hunts played, plus three
 * one-time flags for a full moon activating, a rare prize being collected and a top-tier ghost
 * hunt chest being collected. The state lives in static properties, which save_data and load_data
 * persist to PlayerPrefs under fixed keys. initialize registers the achievements with
 * AchievementsManager using the current values, then subscribes listeners to game events. Each
 * listener updates the state and reports a completion at once, while update_achievements
 * re-reports every achievement from the stored state.
 */
using UnityEngine;

public class AchievementsHaunted : Achievements
{
	#region Constants

	private const string GHOST_HUNT_TIMES_COMPLETED_SAVE_KEY = "AchievementsHaunted::GhostHuntTimesCompleted";
	private const string FULL_MOON_TRIGGERED_SAVE_KEY = "AchievementsHaunted::FullMoonTriggered";
	private const string RARE_PRIZE_COLLECTED_SAVE_KEY = "AchievementsHaunted::RarePrizeCollected";
	private const string MAX_TIER_GHOST_HUNT_CHEST_COLLECTED_SAVE_KEY = "AchievementsHaunted::MaxTierGhostHuntChestCollected";

	/// <summary>
	/// The chest listener only counts a reward_tier equal to exactly this value; any other tier,
	/// higher or lower, is ignored.
	/// </summary>
	private const int MAX_GHOST_HUNT_CHEST_TIER = 4;

	public static readonly AchievementData ACHIEVEMENT_FULL_MOON_TRIGGERED = new AchievementData("first_full_moon");
	public static readonly AchievementData ACHIEVEMENT_RARE_PRIZE_COLLECTED = new AchievementData("first_rare_prize");
	public static readonly AchievementData ACHIEVEMENT_MAX_TIER_GHOST_HUNT_CHEST_COLLECTED = new AchievementData("first_max_tier_ghost_hunt");

	public static readonly AchievementData ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_10 = new AchievementData("ghost_hunt_times_played_10", 10, false);
	public static readonly AchievementData ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_100 = new AchievementData("ghost_hunt_times_played_100", 100, false);
	public static readonly AchievementData ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_500 = new AchievementData("ghost_hunt_times_played_500", 500, false);
	public static readonly AchievementData ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_1000 = new AchievementData("ghost_hunt_times_played_1000", 1000, false);
	
	/// <summary>
	/// Ordered from the lowest threshold to the highest, and the same array is passed to both the
	/// add and update incremental calls. A count of 150 meets the 10 and 100 thresholds but not 500
	/// or 1000.
	/// </summary>
	private static readonly AchievementData[] GHOST_HUNTS_TIMES_PLAYED_ACHIEVEMENTS = new AchievementData[]
	{
		ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_10,
		ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_100,
		ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_500,
		ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_1000
	};

	#endregion

	#region Properties

	/// <summary>
	/// Static, so every instance shares these values, and they are what initialize, save_data and
	/// update_achievements read.
	/// </summary>
	public static bool FullMoonTriggered { get; private set; }
	public static bool RarePrizeCollected { get; private set; }
	public static bool MaxTierGhostHuntChestCollected { get; private set; }
	public static int GhostHuntTimesPlayed { get; private set; }

	#endregion

	#region Base class overrides

	public override void initialize()
	{
		base.initialize();

		// Registers the incremental achievements with whatever count the static property holds at
		// this point.
		add_incremental_achievements(GHOST_HUNTS_TIMES_PLAYED_ACHIEVEMENTS, GhostHuntTimesPlayed);

		// Each one-time achievement has a target of 1, with progress 1 if its flag is already set
		// and 0 otherwise.
		AchievementsManager.add_achievement(ACHIEVEMENT_FULL_MOON_TRIGGERED.Id, 1, FullMoonTriggered ? 1 : 0);
		AchievementsManager.add_achievement(ACHIEVEMENT_RARE_PRIZE_COLLECTED.Id, 1, RarePrizeCollected ? 1 : 0);
		AchievementsManager.add_achievement(ACHIEVEMENT_MAX_TIER_GHOST_HUNT_CHEST_COLLECTED.Id, 1, MaxTierGhostHuntChestCollected ? 1 : 0);

		// Each call adds another subscription to these static events, so a second call would run
		// every listener twice, for example counting each ghost hunt twice.
		FullMoonMode.on_full_moon_activated_event += on_full_moon_activated_listener;
		CollectionsManager.on_prize_collected_event += on_prize_collected_listener;
		MiniGameGhostHunt.on_ghost_hunt_chest_collected_event += on_ghost_hunt_chest_collected_listener;
		MiniGameGhostHunt.on_ghost_hunt_played_event += on_ghost_hunt_played_listener;
	}

	public override void save_data()
	{
		base.save_data();

		PlayerPrefs.SetInt(GHOST_HUNT_TIMES_COMPLETED_SAVE_KEY, GhostHuntTimesPlayed);
		PlayerPrefHelper.save_bool(FULL_MOON_TRIGGERED_SAVE_KEY, FullMoonTriggered);
		PlayerPrefHelper.save_bool(RARE_PRIZE_COLLECTED_SAVE_KEY, RarePrizeCollected);
		PlayerPrefHelper.save_bool(MAX_TIER_GHOST_HUNT_CHEST_COLLECTED_SAVE_KEY, MaxTierGhostHuntChestCollected);
	}

	protected override void load_data()
	{
		base.load_data();

		// With no saved key, the count starts at 0 and the flags start false.
		GhostHuntTimesPlayed = PlayerPrefs.GetInt(GHOST_HUNT_TIMES_COMPLETED_SAVE_KEY, 0);
		FullMoonTriggered = PlayerPrefHelper.load_bool(FULL_MOON_TRIGGERED_SAVE_KEY, false);
		RarePrizeCollected = PlayerPrefHelper.load_bool(RARE_PRIZE_COLLECTED_SAVE_KEY, false);
		MaxTierGhostHuntChestCollected = PlayerPrefHelper.load_bool(MAX_TIER_GHOST_HUNT_CHEST_COLLECTED_SAVE_KEY, false);
	}

	protected override void update_achievements()
	{
		base.update_achievements();

		update_incremental_achievements(GHOST_HUNTS_TIMES_PLAYED_ACHIEVEMENTS, GhostHuntTimesPlayed, true);

		// This may report completion again for achievements that were already reported earlier.
		if (FullMoonTriggered)
		{
			AchievementsManager.complete_achievement(ACHIEVEMENT_FULL_MOON_TRIGGERED.Id);
		}

		if (RarePrizeCollected)
		{
			AchievementsManager.complete_achievement(ACHIEVEMENT_RARE_PRIZE_COLLECTED.Id);
		}

		if (MaxTierGhostHuntChestCollected)
		{
			AchievementsManager.complete_achievement(ACHIEVEMENT_MAX_TIER_GHOST_HUNT_CHEST_COLLECTED.Id);
		}
	}

	#endregion

	#region Event listeners

	private void on_full_moon_activated_listener()
	{
		// The flag guard reports only the first activation; later activations do nothing.
		if (FullMoonTriggered == false)
		{
			FullMoonTriggered = true;
			AchievementsManager.complete_achievement(ACHIEVEMENT_FULL_MOON_TRIGGERED.Id);
		}
	}

	private void on_prize_collected_listener(ItemCollectable prize, int xp_earned, bool rescued_from_gutter)
	{
		// The as-cast yields null for collectables that are not ItemTypePrize, so those and
		// non-rare prizes are ignored.
		ItemTypePrize a_prize = prize as ItemTypePrize;
		if (a_prize == null || a_prize.IsRare == false)
		{
			return;
		}

		if (RarePrizeCollected == false)
		{
			RarePrizeCollected = true;
			AchievementsManager.complete_achievement(ACHIEVEMENT_RARE_PRIZE_COLLECTED.Id);
		}
	}

	private void on_ghost_hunt_played_listener(bool new_game)
	{
		// Counts every played event, whatever the value of new_game.
		GhostHuntTimesPlayed++;
		update_incremental_achievements(GHOST_HUNTS_TIMES_PLAYED_ACHIEVEMENTS, GhostHuntTimesPlayed, true);
	}

	private void on_ghost_hunt_chest_collected_listener(int reward_tier)
	{
		if (reward_tier != MAX_GHOST_HUNT_CHEST_TIER)
		{
			return;
		}

		if (MaxTierGhostHuntChestCollected == false)
		{
			MaxTierGhostHuntChestCollected = true;
			AchievementsManager.complete_achievement(ACHIEVEMENT_MAX_TIER_GHOST_HUNT_CHEST_COLLECTED.Id);
		}
	}

	#endregion

	#region Debug

	public override void debug_increment_achievement_value(string achievement_id, int amount)
	{
		// The count only changes when the id matches the 1000-play achievement, but because all
		// four tiers share the count, adding 5 here advances the 10, 100 and 500 tiers too. The
		// base call runs for every id.
		if (ACHIEVEMENT_GHOST_HUNTS_TIMES_PLAYED_1000.Id == achievement_id)
		{
			GhostHuntTimesPlayed += amount;
		}
		
		base.debug_increment_achievement_value(achievement_id, amount);
	}

	#endregion
}

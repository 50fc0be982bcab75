/*
 * Tracks player milestones (coins collected, level reached, max-tier collections, puzzles
 * completed, largest coin attack, prize streak and a set of one-time firsts) and reports them to
 * AchievementsManager. initialize sets up AchievementsManager, loads the saved counters from
 * PlayerPrefs, registers every achievement with its current progress, and then subscribes to game
 * events. From then on the listeners change the static counters and flags and push progress or
 * completion as each event happens. update_achievements re-sends the whole state; it runs after a
 * Google Play login and from the debug hook. Counters survive a restart only through save_data,
 * which writes each one back under the key that load_data reads.
 */
using System;
using UnityEngine;

public class Achievements : MonoBehaviourSingleton<Achievements>
{
    /// <summary>
    /// Immutable description of one achievement. Id is the key used with AchievementsManager and
    /// Value is the target threshold. PercentageBased makes progress be reported as a percentage
    /// against a target of 100 instead of as a raw count.
    /// </summary>
    public struct AchievementData
    {
        public readonly string Id;
        public readonly float Value;
        public readonly bool PercentageBased;

        public AchievementData(string id, float value, bool percentage_based = false)
        {
            Id = id;
            Value = value;
            PercentageBased = percentage_based;
        }

        /// <summary>
        /// Used for one-time achievements. Value stays 0 because initialize registers those with an
        /// explicit target of 1 and never reads Value.
        /// </summary>
        public AchievementData(string id)
        {
            Id = id;
            Value = 0f;
            PercentageBased = false;
        }
    }

    #region Public Fields

    // COINS
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_500 = new AchievementData("coins_collected_500", 500f, true);
    /// <summary>
    /// Coin tiers are percentage based. For example, 250 coins toward the 500 tier is reported as
    /// 50 out of 100, and toward the 1000 tier as 25.
    /// </summary>
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_1000 = new AchievementData("coins_collected_1000", 1000f, true);
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_5000 = new AchievementData("coins_collected_5000", 5000f, true);
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_10000 = new AchievementData("coins_collected_10000", 10000f, true);
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_25000 = new AchievementData("coins_collected_25000", 25000f, true);
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_50000 = new AchievementData("coins_collected_50000", 50000f, true);
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_100000 = new AchievementData("coins_collected_100000", 100000f, true);
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_250000 = new AchievementData("coins_collected_250000", 250000f, true);
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_500000 = new AchievementData("coins_collected_500000", 500000f, true);
    public static readonly AchievementData ACHIEVEMENT_COINS_COLLECTED_1000000 = new AchievementData("coins_collected_1000000", 1000000f, true);

    // LEVEL
    public static readonly AchievementData ACHIEVEMENT_LEVEL_REACHED_10 = new AchievementData("level_10", 10f);
    /// <summary>
    /// Level tiers are not percentage based, so the raw level is reported against the level number
    /// as the target.
    /// </summary>
    public static readonly AchievementData ACHIEVEMENT_LEVEL_REACHED_25 = new AchievementData("level_25", 25f);
    public static readonly AchievementData ACHIEVEMENT_LEVEL_REACHED_50 = new AchievementData("level_50", 50f);
    public static readonly AchievementData ACHIEVEMENT_LEVEL_REACHED_100 = new AchievementData("level_100", 100f);
    public static readonly AchievementData ACHIEVEMENT_LEVEL_REACHED_200 = new AchievementData("level_200", 200f);
    public static readonly AchievementData ACHIEVEMENT_LEVEL_REACHED_300 = new AchievementData("level_300", 300f);
    public static readonly AchievementData ACHIEVEMENT_LEVEL_REACHED_400 = new AchievementData("level_400", 400f);

    // SILVER LEVEL
    public static readonly AchievementData ACHIEVEMENT_FIRST_PRIZE_LINE_TIER_ONE_REACHED = new AchievementData("first_prize_tier_1");

    // GOLD LEVEL
    public static readonly AchievementData ACHIEVEMENT_FIRST_PRIZE_LINE_TIER_THREE_REACHED = new AchievementData("first_prize_tier_3");

    // COLLECTIONS
    public static readonly AchievementData ACHIEVEMENT_MAX_TIER_COLLECTIONS_1 = new AchievementData("max_tier_collections_1", 1f);
    /// <summary>
    /// Tier groups in the arrays below must stay in ascending Value order, because the incremental
    /// helpers stop at the first threshold above the current progress.
    /// </summary>
    public static readonly AchievementData ACHIEVEMENT_MAX_TIER_COLLECTIONS_3 = new AchievementData("max_tier_collections_3", 3f);
    public static readonly AchievementData ACHIEVEMENT_MAX_TIER_COLLECTIONS_5 = new AchievementData("max_tier_collections_5", 5f);
    public static readonly AchievementData ACHIEVEMENT_MAX_TIER_COLLECTIONS_10 = new AchievementData("max_tier_collections_10", 10f);

    // PUZZLES
    public static readonly AchievementData ACHIEVEMENT_PUZZLES_COMPLETED_1 = new AchievementData("puzzles_completed_1", 1f);
    public static readonly AchievementData ACHIEVEMENT_PUZZLES_COMPLETED_2 = new AchievementData("puzzles_completed_2", 2f);
    public static readonly AchievementData ACHIEVEMENT_PUZZLES_COMPLETED_3 = new AchievementData("puzzles_completed_3", 3f);

    // COIN ATTACK
    public static readonly AchievementData ACHIEVEMENT_20_COIN_ATTACK = new AchievementData("coin_attack_20", 20f);

    // PRIZE STREAK
    public static readonly AchievementData ACHIEVEMENT_PRIZE_STREAK_10 = new AchievementData("prize_streak_10", 10f);

    // FIRST ACHIEVEMENTS
    public static readonly AchievementData ACHIEVEMENT_FIRST_PUZZLE_PIECE_COLLECTED = new AchievementData("first_puzzle_piece");
    public static readonly AchievementData ACHIEVEMENT_FIRST_PRIZE_SOLD = new AchievementData("first_prize_sold");
    public static readonly AchievementData ACHIEVEMENT_FIRST_SHAKE_USED = new AchievementData("first_shake_used");
    public static readonly AchievementData ACHIEVEMENT_FIRST_BOOST_USED = new AchievementData("first_boost_used");
    public static readonly AchievementData ACHIEVEMENT_FIRST_PRIZE_BOX_SPAWNED = new AchievementData("first_prize_box");
    public static readonly AchievementData ACHIEVEMENT_FIRST_DAILY_REWARD_COLLECTED = new AchievementData("first_daily_reward_collected");
    public static readonly AchievementData ACHIEVEMENT_FIRST_DOUBLE_MYSTERY_BOX_REWARDED = new AchievementData("first_doubled_mystery");

    #endregion

    #region Private Fields

    /// <summary>
    /// Each counter and flag is stored under its own key. Renaming a key string makes the saved
    /// value unreachable, and load_data then falls back to 0 or false.
    /// </summary>
    private const string TOTAL_COINS_COLLECTED_SAVE_KEY = "Achievements::TotalCoinsCollected";
    private const string MAX_LEVEL_REACHED_SAVE_KEY = "Achievements::MaxLevelReached";
    private const string TOTAL_PUZZLES_COMPLETED_SAVE_KEY = "Achievements::TotalPuzzlesCompleted";
    private const string MAX_COIN_ATTACK_COINS_SAVE_KEY = "Achievements::MaxCoinAttackCoins";
    private const string CURRENT_PRIZE_STREAK_SAVE_KEY = "Achievements::CurrentPrizeStreak";
    private const string HIGHEST_PRIZE_STREAK_SAVE_KEY = "Achievements::HighestPrizeStreak";
    private const string FIRST_PUZZLE_PIECE_COLLECTED_SAVE_KEY = "Achievements::FirstPuzzlePieceCollected";
    private const string FIRST_PRIZE_LINE_TIER_ONE_REACHED_SAVE_KEY = "Achievements::FirstPrizeLineTierOneReached";
    private const string FIRST_PRIZE_LINE_TIER_THREE_REACHED_SAVE_KEY = "Achievements::FirstPrizeLineTierThreeReached";
    private const string FIRST_PRIZE_SOLD_SAVE_KEY = "Achievements::FirstPrizeSold";
    private const string FIRST_SHAKE_USED_SAVE_KEY = "Achievements::FirstShakeUsed";
    private const string FIRST_BOOST_USED_SAVE_KEY = "Achievements::FirstBoostUsed";
    private const string FIRST_PRIZE_BOX_SPAWNED_SAVE_KEY = "Achievements::FirstPrizeBoxSpawned";
    private const string FIRST_DAILY_REWARD_COLLECTED_SAVE_KEY = "Achievements::FirstDailyRewardCollected";
    private const string FIRST_DOUBLE_MYSTERY_BOX_SAVE_KEY = "Achievements::FirstDoubledMysteryBox";

    /// <summary>
    /// Every coin threshold is a multiple of 20, so reporting only on multiples of 20 still reports
    /// each tier on the exact coin that reaches it. For example, the 500 tier is reported when coin
    /// number 500 is collected, because 500 % 20 == 0.
    /// </summary>
    private const int COIN_COLLECT_REPORT_MODULUS = 20;

    /// <summary>
    /// Tier tables walked by add_incremental_achievements and update_incremental_achievements. Each
    /// array is a list of thresholds, lowest first.
    /// </summary>
    private static readonly AchievementData[] COINS_COLLECTED_ACHIEVEMENTS = new[]
    {
        ACHIEVEMENT_COINS_COLLECTED_500,
        ACHIEVEMENT_COINS_COLLECTED_1000,
        ACHIEVEMENT_COINS_COLLECTED_5000,
        ACHIEVEMENT_COINS_COLLECTED_10000,
        ACHIEVEMENT_COINS_COLLECTED_25000,
        ACHIEVEMENT_COINS_COLLECTED_50000,
        ACHIEVEMENT_COINS_COLLECTED_100000,
        ACHIEVEMENT_COINS_COLLECTED_250000,
        ACHIEVEMENT_COINS_COLLECTED_500000,
        ACHIEVEMENT_COINS_COLLECTED_1000000,
    };

    private static readonly AchievementData[] LEVEL_REACHED_ACHIEVEMENTS = new[]
    {
        ACHIEVEMENT_LEVEL_REACHED_10,
        ACHIEVEMENT_LEVEL_REACHED_25,
        ACHIEVEMENT_LEVEL_REACHED_50,
        ACHIEVEMENT_LEVEL_REACHED_100,
        ACHIEVEMENT_LEVEL_REACHED_200,
        ACHIEVEMENT_LEVEL_REACHED_300,
        ACHIEVEMENT_LEVEL_REACHED_400,
    };

    private static readonly AchievementData[] MAX_TIER_COLLECTIONS_ACHIEVEMENTS = new[]
    {
        ACHIEVEMENT_MAX_TIER_COLLECTIONS_1,
        ACHIEVEMENT_MAX_TIER_COLLECTIONS_3,
        ACHIEVEMENT_MAX_TIER_COLLECTIONS_5,
        ACHIEVEMENT_MAX_TIER_COLLECTIONS_10,
    };

    private static readonly AchievementData[] PUZZLES_COMPLETED_ACHIEVEMENTS = new[]
    {
        ACHIEVEMENT_PUZZLES_COMPLETED_1,
        ACHIEVEMENT_PUZZLES_COMPLETED_2,
        ACHIEVEMENT_PUZZLES_COMPLETED_3,
    };

    #endregion

    #region Public Properties

    // PROGRESS
    public static int TotalCoinsCollected { get; private set; }
    /// <summary>
    /// Progress counters are static, so other code can read them without the instance. They are
    /// written only by load_data, the listeners below and the debug hook.
    /// </summary>
    public static int TotalPuzzlesCompleted { get; private set; }
    public static int MaxCoinAttackCoins { get; private set; }
    public static int CurrentPrizeStreak { get; private set; }
    public static int HighestPrizeStreak { get; private set; }

    // FIRST ACHIEVEMENTS
    public static bool FirstPuzzlePieceCollected { get; private set; }
    /// <summary>
    /// These one-time flags are only ever set to true by the listeners below; nothing here resets
    /// them except load_data reading saved values.
    /// </summary>
    public static bool FirstPrizeLineTierOneReached { get; private set; }
    public static bool FirstPrizeLineTierThreeReached { get; private set; }
    public static bool FirstPrizeSold { get; private set; }
    public static bool FirstShakeUsed { get; private set; }
    public static bool FirstBoostUsed { get; private set; }
    public static bool FirstPrizeBoxSpawned { get; private set; }
    public static bool FirstDailyRewardCollected { get; private set; }
    public static bool FirstDoubledMysteryBox { get; private set; }

    #endregion

    #region Monobehaviour Functions

    /// <summary>
    /// The order matters. AchievementsManager must be initialized before any add_achievement call,
    /// and load_data must run before registration so that saved progress is reported. Event
    /// subscriptions come last. Each call subscribes the handlers again, so calling this twice
    /// would make every event count twice.
    /// </summary>
    public virtual void initialize()
    {
        // Setup the list of achievements that can appear on the achievements page
        AchievementsManager.initialize();

        load_data();

        // Current level and the max-tier collection count are read from Progression and
        // CollectionsManager rather than saved here, so both singletons must already be set up.
        add_incremental_achievements(COINS_COLLECTED_ACHIEVEMENTS, TotalCoinsCollected);
        add_incremental_achievements(LEVEL_REACHED_ACHIEVEMENTS, Progression.Instance.CurrentLevel);
        add_incremental_achievements(MAX_TIER_COLLECTIONS_ACHIEVEMENTS, CollectionsManager.Instance.TotalMaxTierCollections);
        add_incremental_achievements(PUZZLES_COMPLETED_ACHIEVEMENTS, TotalPuzzlesCompleted);

        // Coin attack and prize streak are single-target achievements that report a raw count
        // against Value, for example a best coin attack of 12 against 20.
        AchievementsManager.add_achievement(
            ACHIEVEMENT_20_COIN_ATTACK.Id,
            ACHIEVEMENT_20_COIN_ATTACK.Value,
            MaxCoinAttackCoins,
            string.Empty);

        AchievementsManager.add_achievement(
            ACHIEVEMENT_PRIZE_STREAK_10.Id,
            ACHIEVEMENT_PRIZE_STREAK_10.Value,
            HighestPrizeStreak,
            string.Empty);

        // One-time achievements are registered with a target of 1 and progress of 1 or 0 taken
        // from the loaded flag.
        AchievementsManager.add_achievement(
            ACHIEVEMENT_FIRST_PUZZLE_PIECE_COLLECTED.Id,
            1,
            FirstPuzzlePieceCollected ? 1 : 0,
            string.Empty);

        AchievementsManager.add_achievement(
            ACHIEVEMENT_FIRST_PRIZE_LINE_TIER_ONE_REACHED.Id,
            1,
            FirstPrizeLineTierOneReached ? 1 : 0,
            string.Empty);

        AchievementsManager.add_achievement(
            ACHIEVEMENT_FIRST_PRIZE_LINE_TIER_THREE_REACHED.Id,
            1,
            FirstPrizeLineTierThreeReached ? 1 : 0,
            string.Empty);

        AchievementsManager.add_achievement(
            ACHIEVEMENT_FIRST_PRIZE_SOLD.Id,
            1,
            FirstPrizeSold ? 1 : 0,
            string.Empty);

        AchievementsManager.add_achievement(
            ACHIEVEMENT_FIRST_SHAKE_USED.Id,
            1,
            FirstShakeUsed ? 1 : 0,
            string.Empty);

        AchievementsManager.add_achievement(
            ACHIEVEMENT_FIRST_BOOST_USED.Id,
            1,
            FirstBoostUsed ? 1 : 0,
            string.Empty);

        AchievementsManager.add_achievement(
            ACHIEVEMENT_FIRST_PRIZE_BOX_SPAWNED.Id,
            1,
            FirstPrizeBoxSpawned ? 1 : 0,
            string.Empty);

        AchievementsManager.add_achievement(
            ACHIEVEMENT_FIRST_DAILY_REWARD_COLLECTED.Id,
            1,
            FirstDailyRewardCollected ? 1 : 0,
            string.Empty);

        AchievementsManager.add_achievement(
            ACHIEVEMENT_FIRST_DOUBLE_MYSTERY_BOX_REWARDED.Id,
            1,
            FirstDoubledMysteryBox ? 1 : 0,
            string.Empty);

        CoinManager.on_coin_collected_event += on_coin_collected_listener;
        // PuzzleManager events are instance events, so PuzzleManager.Instance must exist when
        // initialize runs; the other subscriptions are static events.
        PuzzleManager.Instance.on_puzzle_board_completed_event += on_puzzle_board_completed_listener;
        Progression.on_level_change_event += on_level_change_listener;
        CoinBonusSystem.on_multicoin_bonus_event += on_multicoin_bonus_listener;
        CollectionsManager.on_prize_collected_event += on_prize_collected_listener;
        CollectionsManager.on_prize_guttered_event += on_prize_guttered_listener;
        PuzzleManager.Instance.on_puzzle_piece_collected_event += on_puzzle_piece_collected_listener;
        Collection.on_prize_bonus_level_changed_event += on_prize_bonus_level_changed_listener;
        Collection.on_prize_sold_event += on_prize_sold_listener;
        ShakeSystem.on_shake_points_changed_event += on_shake_points_changed_listener;
        BonusItemButton.s_on_purchase_made_event += on_purchase_made_listener;
        CoinEffectPrizeBox.on_prize_box_activated_event += on_prize_box_activated_listener;
        DailyGiftSystem.on_daily_gift_collected_event += on_daily_gift_collected_listener;
        MysteryBoxManager.on_mystery_box_reward_claimed_event += on_mystery_box_reward_claimed_listener;

        // The Google Play login hook is attached only when the platform is neither iOS nor Amazon.
        if (!Platforms.IsiOS && !Platforms.IsAmazon)
        {
            GCGooglePlayGamesManager.on_login_complete_event += on_login_complete_listener;
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Integer counters go through PlayerPrefs directly and flags go through PlayerPrefHelper.
    /// Level and max-tier collections are not written here because they are read from their own
    /// systems.
    /// </summary>
    public virtual void save_data()
    {
        PlayerPrefs.SetInt(TOTAL_COINS_COLLECTED_SAVE_KEY, TotalCoinsCollected);
        PlayerPrefs.SetInt(TOTAL_PUZZLES_COMPLETED_SAVE_KEY, TotalPuzzlesCompleted);
        PlayerPrefs.SetInt(MAX_COIN_ATTACK_COINS_SAVE_KEY, MaxCoinAttackCoins);
        PlayerPrefs.SetInt(CURRENT_PRIZE_STREAK_SAVE_KEY, CurrentPrizeStreak);
        PlayerPrefs.SetInt(HIGHEST_PRIZE_STREAK_SAVE_KEY, HighestPrizeStreak);

        PlayerPrefHelper.save_bool(FIRST_PUZZLE_PIECE_COLLECTED_SAVE_KEY, FirstPuzzlePieceCollected);
        PlayerPrefHelper.save_bool(FIRST_PRIZE_LINE_TIER_ONE_REACHED_SAVE_KEY, FirstPrizeLineTierOneReached);
        PlayerPrefHelper.save_bool(FIRST_PRIZE_LINE_TIER_THREE_REACHED_SAVE_KEY, FirstPrizeLineTierThreeReached);
        PlayerPrefHelper.save_bool(FIRST_PRIZE_SOLD_SAVE_KEY, FirstPrizeSold);
        PlayerPrefHelper.save_bool(FIRST_SHAKE_USED_SAVE_KEY, FirstShakeUsed);
        PlayerPrefHelper.save_bool(FIRST_BOOST_USED_SAVE_KEY, FirstBoostUsed);
        PlayerPrefHelper.save_bool(FIRST_PRIZE_BOX_SPAWNED_SAVE_KEY, FirstPrizeBoxSpawned);
        PlayerPrefHelper.save_bool(FIRST_DAILY_REWARD_COLLECTED_SAVE_KEY, FirstDailyRewardCollected);
        PlayerPrefHelper.save_bool(FIRST_DOUBLE_MYSTERY_BOX_SAVE_KEY, FirstDoubledMysteryBox);
    }

    /// <summary>
    /// Missing keys return 0 or false, so a new player starts with every counter empty and no
    /// firsts.
    /// </summary>
    protected virtual void load_data()
    {
        TotalCoinsCollected = PlayerPrefs.GetInt(TOTAL_COINS_COLLECTED_SAVE_KEY, 0);
        TotalPuzzlesCompleted = PlayerPrefs.GetInt(TOTAL_PUZZLES_COMPLETED_SAVE_KEY, 0);
        MaxCoinAttackCoins = PlayerPrefs.GetInt(MAX_COIN_ATTACK_COINS_SAVE_KEY, 0);
        CurrentPrizeStreak = PlayerPrefs.GetInt(CURRENT_PRIZE_STREAK_SAVE_KEY, 0);
        HighestPrizeStreak = PlayerPrefs.GetInt(HIGHEST_PRIZE_STREAK_SAVE_KEY, 0);

        FirstPuzzlePieceCollected = PlayerPrefHelper.load_bool(FIRST_PUZZLE_PIECE_COLLECTED_SAVE_KEY, false);
        FirstPrizeLineTierOneReached = PlayerPrefHelper.load_bool(FIRST_PRIZE_LINE_TIER_ONE_REACHED_SAVE_KEY, false);
        FirstPrizeLineTierThreeReached = PlayerPrefHelper.load_bool(FIRST_PRIZE_LINE_TIER_THREE_REACHED_SAVE_KEY, false);
        FirstPrizeSold = PlayerPrefHelper.load_bool(FIRST_PRIZE_SOLD_SAVE_KEY, false);
        FirstShakeUsed = PlayerPrefHelper.load_bool(FIRST_SHAKE_USED_SAVE_KEY, false);
        FirstBoostUsed = PlayerPrefHelper.load_bool(FIRST_BOOST_USED_SAVE_KEY, false);
        FirstPrizeBoxSpawned = PlayerPrefHelper.load_bool(FIRST_PRIZE_BOX_SPAWNED_SAVE_KEY, false);
        FirstDailyRewardCollected = PlayerPrefHelper.load_bool(FIRST_DAILY_REWARD_COLLECTED_SAVE_KEY, false);
        FirstDoubledMysteryBox = PlayerPrefHelper.load_bool(FIRST_DOUBLE_MYSTERY_BOX_SAVE_KEY, false);
    }

    /// <summary>
    /// Re-sends the full state to AchievementsManager. One-time achievements are only completed
    /// when their flag is true; false flags send nothing, so they are left as they are.
    /// </summary>
    protected virtual void update_achievements()
    {
        update_incremental_achievements(COINS_COLLECTED_ACHIEVEMENTS, TotalCoinsCollected);
        update_incremental_achievements(LEVEL_REACHED_ACHIEVEMENTS, Progression.Instance.CurrentLevel);

        // Passing false means that with zero max-tier collections nothing is sent at all. The
        // first tier is revealed later by on_prize_bonus_level_changed_listener once tier three is
        // reached.
        update_incremental_achievements(MAX_TIER_COLLECTIONS_ACHIEVEMENTS, CollectionsManager.Instance.TotalMaxTierCollections, false);

        // Puzzles-completed tiers are pushed only after the first puzzle piece has been collected.
        if (FirstPuzzlePieceCollected)
        {
            update_incremental_achievements(PUZZLES_COMPLETED_ACHIEVEMENTS, TotalPuzzlesCompleted);
        }

        AchievementsManager.update_progress(ACHIEVEMENT_20_COIN_ATTACK.Id, MaxCoinAttackCoins);

        AchievementsManager.update_progress(ACHIEVEMENT_PRIZE_STREAK_10.Id, HighestPrizeStreak);

        if (FirstPuzzlePieceCollected)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PUZZLE_PIECE_COLLECTED.Id);
        }

        if (FirstPrizeLineTierOneReached)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PRIZE_LINE_TIER_ONE_REACHED.Id);
        }

        if (FirstPrizeLineTierThreeReached)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PRIZE_LINE_TIER_THREE_REACHED.Id);
        }

        if (FirstPrizeSold)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PRIZE_SOLD.Id);
        }

        if (FirstShakeUsed)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_SHAKE_USED.Id);
        }

        if (FirstBoostUsed)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_BOOST_USED.Id);
        }

        if (FirstPrizeBoxSpawned)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PRIZE_BOX_SPAWNED.Id);
        }

        if (FirstDailyRewardCollected)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_DAILY_REWARD_COLLECTED.Id);
        }

        if (FirstDoubledMysteryBox)
        {
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_DOUBLE_MYSTERY_BOX_REWARDED.Id);
        }
    }

    #endregion

    #region Protected Functions

    /// <summary>
    /// Registers a whole tier table in three phases: reached tiers with their progress, the first
    /// unreached tier with partial progress, and every later tier with zero progress. For coins at
    /// 1200, tier 500 gets 240 and tier 1000 gets 120 (both counted as reached), tier 5000 gets 24
    /// and the rest get 0. Percentage tiers use a target of 100, other tiers use their own Value.
    /// </summary>
    protected void add_incremental_achievements(AchievementData[] achievements, float progress)
    {
        var achievement_index = 0;
            
        // A tier counts as reached when its Value is less than or equal to progress, so exactly
        // 500 coins reaches the 500 tier.
        for (; achievement_index < achievements.Length && achievements[achievement_index].Value <= progress; achievement_index++)
        {
            AchievementsManager.add_achievement(
                achievements[achievement_index].Id,
                achievements[achievement_index].PercentageBased ? 100f : achievements[achievement_index].Value,
                achievements[achievement_index].PercentageBased ? (progress / achievements[achievement_index].Value) * 100f : progress,
                string.Empty);
        }

        // Only the next tier after the reached ones receives partial progress. For levels at 30,
        // tier 50 is registered with progress 30.
        if (achievement_index < achievements.Length)
        {
            AchievementsManager.add_achievement(
                achievements[achievement_index].Id,
                achievements[achievement_index].PercentageBased ? 100f : achievements[achievement_index].Value,
                achievements[achievement_index].PercentageBased ? (progress / achievements[achievement_index].Value) * 100f: progress,
                string.Empty);

            achievement_index++;
        }

        // Tiers beyond the next one are still registered, with zero progress, so they exist in
        // AchievementsManager from the start.
        for (; achievement_index < achievements.Length; achievement_index++)
        {
            AchievementsManager.add_achievement(
                achievements[achievement_index].Id,
                achievements[achievement_index].PercentageBased ? 100f : achievements[achievement_index].Value,
                0,
                string.Empty);
        }
    }

    /// <summary>
    /// Pushes progress to every reached tier and to the next one, and leaves later tiers untouched.
    /// For coins at 5000, tier 500 gets 1000, tier 1000 gets 500, tier 5000 gets 100 and tier 10000
    /// gets 50.
    /// </summary>
    protected void update_incremental_achievements(AchievementData[] achievements, float progress, bool reveal_first_achievement_no_progress = true)
    {
        var achievement_index = 0;

        for (; achievement_index < achievements.Length && achievements[achievement_index].Value <= progress; achievement_index++)
        {
            AchievementsManager.update_progress(
                achievements[achievement_index].Id,
                achievements[achievement_index].PercentageBased ? progress / achievements[achievement_index].Value * 100f : progress);
        }

        // This returns early only when no tier is reached, progress is exactly 0 and reveal is
        // false. With the default of true, a progress of 0 is still sent to the first tier.
        if (achievement_index == 0 && 
            progress == 0f && 
            !reveal_first_achievement_no_progress)
        {
            return;
        }

        if (achievement_index < achievements.Length)
        {
            AchievementsManager.update_progress(
                achievements[achievement_index].Id,
                achievements[achievement_index].PercentageBased ? progress / achievements[achievement_index].Value * 100f : progress);
        }
    }
    #endregion Protected Functions

    #region Private Functions

    /// <summary>
    /// Re-sends every achievement after a Google Play login; the silent argument is not read.
    /// </summary>
    private void on_login_complete_listener(bool silent)
    {
        update_achievements();
    }

    /// <summary>
    /// Uses the level passed with the event rather than reading Progression.Instance.CurrentLevel.
    /// </summary>
    private void on_level_change_listener(int current_level, int previous_level)
    {
        update_incremental_achievements(LEVEL_REACHED_ACHIEVEMENTS, current_level);
    }

    private void on_coin_collected_listener(Coin coin, int delta, bool rescued_from_gutter)
    {

        // Each event adds exactly one to the total, whatever the delta or rescued_from_gutter
        // values are.
        TotalCoinsCollected++;
        if (TotalCoinsCollected % COIN_COLLECT_REPORT_MODULUS == 0)
        {
            update_incremental_achievements(COINS_COLLECTED_ACHIEVEMENTS, TotalCoinsCollected);
        }
    }

    /// <summary>
    /// Only the count is used; the board id and reward values are ignored. Each completed board
    /// adds one and re-sends the puzzle tiers.
    /// </summary>
    private void on_puzzle_board_completed_listener(string board_id, int reward_coins, int reward_xp, int reward_dozer_dollars, string metrics_id)
    {
        TotalPuzzlesCompleted++;

        update_incremental_achievements(PUZZLES_COMPLETED_ACHIEVEMENTS, TotalPuzzlesCompleted);
    }

    private void on_multicoin_bonus_listener(int num_coins)
    {
        // Keeps the largest bonus seen so far, and sends progress only when a new record is set;
        // smaller bonuses send nothing.
        if (num_coins > MaxCoinAttackCoins)
        {
            MaxCoinAttackCoins = num_coins;
            AchievementsManager.update_progress(ACHIEVEMENT_20_COIN_ATTACK.Id, MaxCoinAttackCoins);
        }
    }

    /// <summary>
    /// Every collected prize extends the current streak. HighestPrizeStreak holds the best streak
    /// ever, so collecting 7, guttering one, then collecting 4 leaves the highest at 7.
    /// </summary>
    private void on_prize_collected_listener(ItemCollectable prize, int xp_earned, bool rescued_from_gutter)
    {
        CurrentPrizeStreak++;

        if (HighestPrizeStreak < CurrentPrizeStreak)
        {
            HighestPrizeStreak = CurrentPrizeStreak;
        }

        // Progress is sent on every collected prize, even when the highest streak did not change.
        AchievementsManager.update_progress(ACHIEVEMENT_PRIZE_STREAK_10.Id, HighestPrizeStreak);
    }

    /// <summary>
    /// A guttered prize resets only the current streak; the highest streak is kept.
    /// </summary>
    private void on_prize_guttered_listener(string metrics_id, int shake_points, int ftue_index)
    {
        CurrentPrizeStreak = 0;
    }

    /// <summary>
    /// Acts only on the first piece. It completes the first-piece achievement and reveals the
    /// puzzles-completed tiers, which update_achievements keeps hidden until this flag is set.
    /// </summary>
    private void on_puzzle_piece_collected_listener(string puzzle_board_id, string puzzle_piece_id, int num_collected, bool is_ride_piece, string metrics_id)
    {          
        if (!FirstPuzzlePieceCollected)
        {
            FirstPuzzlePieceCollected = true;
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PUZZLE_PIECE_COLLECTED.Id);
            update_incremental_achievements(PUZZLES_COMPLETED_ACHIEVEMENTS, TotalPuzzlesCompleted, true);
        }
    }

    /// <summary>
    /// bonus_after above 0 counts as tier one and above 2 as tier three. A jump from 0 to 3 in one
    /// event sets both flags in the same call.
    /// </summary>
    private void on_prize_bonus_level_changed_listener(string type, int bonus_before, int bonus_after)
    {
        if (bonus_after > 0 && !FirstPrizeLineTierOneReached)
        {
            FirstPrizeLineTierOneReached = true;
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PRIZE_LINE_TIER_ONE_REACHED.Id);

            // Sending 0 progress to the tier-three achievement shows it once tier one is reached.
            AchievementsManager.update_progress(ACHIEVEMENT_FIRST_PRIZE_LINE_TIER_THREE_REACHED.Id, 0);
        }

        if (bonus_after > 2 && !FirstPrizeLineTierThreeReached)
        {
            FirstPrizeLineTierThreeReached = true;
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PRIZE_LINE_TIER_THREE_REACHED.Id);
        }

        // After tier three has been reached, every bonus level change re-sends the max-tier
        // collection tiers, and the first tier is revealed even at zero progress.
        if (FirstPrizeLineTierThreeReached)
        {
            update_incremental_achievements(MAX_TIER_COLLECTIONS_ACHIEVEMENTS, CollectionsManager.Instance.TotalMaxTierCollections, true);
        }
    }

    /// <summary>
    /// Completes the first-prize-sold achievement once; sell_value is ignored.
    /// </summary>
    public void on_prize_sold_listener(int sell_value)
    {
        if (!FirstPrizeSold)
        {
            FirstPrizeSold = true;
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PRIZE_SOLD.Id);
        }
    }

    private void on_shake_points_changed_listener(int old_shake_points, ShakeSystem.ShakePointsTransactionType transaction_type, string source_name)
    {
        // Only shakes from the button or the device count; any other transaction type is ignored.
        if (transaction_type == ShakeSystem.ShakePointsTransactionType.ShakeButtonPress ||
            transaction_type == ShakeSystem.ShakePointsTransactionType.ShakeDevice)
        {
            if (!FirstShakeUsed)
            {
                FirstShakeUsed = true;
                AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_SHAKE_USED.Id);
            }
        }
    }

    private void on_purchase_made_listener(string identifier, string source, int cost)
    {
        // Any purchase reported by BonusItemButton counts, whatever its identifier, source or
        // cost.
        if (!FirstBoostUsed)
        {
            FirstBoostUsed = true;
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_BOOST_USED.Id);
        }
    }

	/// <summary>
	/// Completes the first prize box achievement on the first activation; later activations do
	/// nothing.
	/// </summary>
	private void on_prize_box_activated_listener()
	{
		if (!FirstPrizeBoxSpawned)
		{
			FirstPrizeBoxSpawned = true;
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_PRIZE_BOX_SPAWNED.Id);
        }
	}

	/// <summary>
	/// Any daily gift type counts toward the first daily reward.
	/// </summary>
	private void on_daily_gift_collected_listener(string type)
	{
		if (!FirstDailyRewardCollected)
		{
			FirstDailyRewardCollected = true;
			AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_DAILY_REWARD_COLLECTED.Id);
        }
	}

    private void on_mystery_box_reward_claimed_listener(string type, string source, int amount)
    {
        // Only rewards whose source string is exactly "Double" count; the comparison is
        // case-sensitive.
        if (source == "Double" &&
            !FirstDoubledMysteryBox)
        {
            FirstDoubledMysteryBox = true;
            AchievementsManager.complete_achievement(ACHIEVEMENT_FIRST_DOUBLE_MYSTERY_BOX_REWARDED.Id);
        }
    }

    #endregion

    #region Debug Functions

	/// <summary>
	/// Only the 1,000,000 coin tier id changes a counter, adding amount to TotalCoinsCollected. Any
	/// other id just re-sends the full state unchanged.
	/// </summary>
	public virtual void debug_increment_achievement_value(string achievement_id, int amount)
	{
		if (ACHIEVEMENT_COINS_COLLECTED_1000000.Id == achievement_id)
		{
			// For example, amount 600 from 0 gives 600, and update_achievements then marks the 500
			// tier reached and sends 60 to the 1000 tier.
			TotalCoinsCollected += amount;
        }

		update_achievements();
    }

    #endregion
}

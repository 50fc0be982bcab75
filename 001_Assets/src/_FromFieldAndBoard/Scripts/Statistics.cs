/*
 * Keeps gameplay counters per level, per run and per lifetime, and nothing but the event listeners
 * changes them after loading. init loads the saved values from PlayerPrefs once and then
 * subscribes every listener. Each listener only adjusts the properties in memory. Values reach
 * PlayerPrefs when the main before-save event fires or the level changes, and a level change first
 * raises its own event and then zeroes the this-level counters. The this-session counters are
 * never loaded or saved, and the full-moon and ghost-hunt counters are stored only on the haunted
 * platform.
 */
using UnityEngine;
using System;

public static class Statistics
{
    /// <summary>
    /// Guards init so a second call neither reloads over live values nor subscribes the listeners
    /// twice, which would count every event twice.
    /// </summary>
    private static bool m_init_called = false;

    /// <summary>
    /// Each key below pairs with one property in load and save; renaming a key leaves the old
    /// stored value unread, and the counter reads back as its default.
    /// </summary>
    private const string TIME_LAST_LEVEL_CHANGE_SAVE_KEY = "Statistics::TimeLastLevelChange";
    private const string COINS_EARNED_THIS_LEVEL_SAVE_KEY = "Statistics::CoinsEarnedThisLevel";
    private const string COINS_EARNED_LIFETIME_SAVE_KEY = "Statistics::CoinsEarnedLifetime";
    private const string OFFERWALLS_COMPLETED_THIS_LEVEL_SAVE_KEY = "Statistics::OfferwallsCompletedThisLevel";
    private const string OFFERWALLS_COMPLETED_LIFETIME_SAVE_KEY = "Statistics::OfferwallsCompletedLifetime";
    private const string COINS_EARNED_OFFERWALL_THIS_LEVEL_SAVE_KEY = "Statistics::CoinsEarnedOfferwallThisLevel";
    private const string COINS_EARNED_OFFERWALL_LIFETIME_SAVE_KEY = "Statistics::CoinsEarnedOfferwallLifetime";
    private const string COINS_DROPPED_THIS_LEVEL_SAVE_KEY = "Statistics::CoinsDroppedThisLevel";
    private const string COINS_DROPPED_LIFETIME_SAVE_KEY = "Statistics::CoinsDroppedLifetime";
    private const string COINS_DROPPED_THIS_VERSION_SAVE_KEY = "Statistics::CoinsDroppedThisVersion";
    private const string XP_EARNED_THIS_LEVEL_SAVE_KEY = "Statistics::XpEarnedThisLevel";
    private const string XP_EARNED_LIFETIME_SAVE_KEY = "Statistics::XpEarnedLifetime";
    private const string DOZER_DOLLARS_EARNED_THIS_LEVEL_SAVE_KEY = "Statistics::DozerDollarsEarnedThisLevel";
    private const string DOZER_DOLLARS_EARNED_LIFETIME_SAVE_KEY = "Statistics::DozerDollarsEarnedLifetime";
    private const string DOZER_DOLLARS_SPENT_THIS_LEVEL_SAVE_KEY = "Statistics::DozerDollarsSpentThisLevel";
    private const string DOZER_DOLLARS_SPENT_LIFETIME_SAVE_KEY = "Statistics::DozerDollarsSpentLifetime";
    private const string PRIZES_COLLECTED_THIS_LEVEL_SAVE_KEY = "Statistics::PrizesCollectedThisLevel";
    private const string PRIZES_COLLECTED_LIFETIME_SAVE_KEY = "Statistics::PrizesCollectedLifetime";
    private const string PRIZE_LINES_COMPLETED_THIS_LEVEL_SAVE_KEY = "Statistics::PrizeLinesCompletedThisLevel";
    private const string PRIZE_LINES_COMPLETED_LIFETIME_SAVE_KEY = "Statistics::PrizeLinesCompletedLifetime";
    private const string PURCHASES_COMPLETED_THIS_LEVEL_SAVE_KEY = "Statistics::PurchasesCompletedThisLevel";
    private const string PURCHASES_COMPLETED_LIFETIME_SAVE_KEY = "Statistics::PurchasesCompletedLifetime";
    private const string VIDEO_ADS_COMPLETED_THIS_LEVEL_SAVE_KEY = "Statistics::VideoAdsCompletedThisLevel";
    private const string VIDEO_ADS_COMPLETED_LIFETIME_SAVE_KEY = "Statistics::VideoAdsCompletedLifetime";
    private const string PUZZLE_BOARDS_COMPLETED_LIFETIME_SAVE_KEY = "Statistics::PuzzleBoardsCompletedLifetime";
    private const string RARE_PRIZES_COLLECTED_LIFETIME_SAVE_KEY = "Statistics::RarePrizesCollectedLifetime";
    private const string COINS_DROPPED_SINCE_LAST_RARE_PRIZE_SAVE_KEY = "Statistics::CoinsDroppedSinceLastRarePrize";
    private const string DATE_LAST_IAP_WAS_MADE_SAVE_KEY = "Statistics::DateLastIAPWasMade";
    private const string FULL_MOON_TIMES_BOUGHT_SAVE_KEY = "Statistics::FullMoonTimesBought";
    private const string GHOST_HUNT_STARTS_SAVE_KEY = "Statistics::GhostHuntStarts";
    private const string GHOST_HUNT_REPLAYS_SAVE_KEY = "Statistics::GhostHuntReplays";
    private const string GHOST_HUNT_CHESTS_OPENED_SAVE_KEY = "Statistics::GhostHuntChestsOpened";
    private const string COMMON_TREASURE_COLLECTED_LIFETIME_SAVE_KEY = "Statistics::CommonTreasureCollectedLifetime";
    private const string UNCOMMON_TREASURE_COLLECTED_LIFETIME_SAVE_KEY = "Statistics::UncommonTreasureCollectedLifetime";
    private const string RARE_TREASURE_COLLECTED_LIFETIME_SAVE_KEY = "Statistics::RareTreasureCollectedLifetime";
    private const string COIN_WALL_ACTIVATIONS_LIFETIME_SAVE_KEY = "Statistics::CoinWallActivationsLifetime";
    private const string SLOT_MINI_GAME_CONSUMABLES_LIFETIME_SAVE_KEY = "Statistics::SlotMiniGameConsumablesLifetime";
    /// <summary>
    /// Format pattern with the puzzle board id as {0} and the piece id as {1}; board "b1" and piece
    /// "p3" give "Statistics::PuzzlePieceGuttered::b1::p3", one key per pair, read and written
    /// directly rather than through load and save.
    /// </summary>
    private const string PUZZLE_PIECE_GUTTERED_TOTAL_SAVE_KEY = "Statistics::PuzzlePieceGuttered::{0}::{1}";

    /// <summary>
    /// Raised by the level-change listener before the this-level counters are zeroed, so
    /// subscribers still see the totals of the level being left.
    /// </summary>
    public static event Action on_level_changed_event;

    // Time when the player moved to the current level
    public static float TimeLastLevelChanged { get; private set; }

    /// <summary>
    /// ThisLevel values are saved and zeroed on level change; ThisSession values live only in
    /// memory and start at zero each run; Lifetime values are saved and never reset here.
    /// </summary>
    public static int CoinsEarnedThisLevel { get; private set; }
    public static int CoinsEarnedThisSession { get; private set; }
    public static int CoinsEarnedLifetime { get; private set; }

    // An offerwall is any sort of output offer - video ads, or offerwalls like Super Rewards.
    public static int OfferwallsCompletedThisLevel { get; private set; }
    public static int OfferwallsCompletedThisSession { get; private set; }
    public static int OfferwallsCompletedLifetime { get; private set; }

    // Coins earned per "Offerwall", where an offerwall is any sort of output offer - video ads, or offerwalls like Super Rewards.
    public static int CoinsEarnedOfferwallThisLevel { get; private set; }
    public static int CoinsEarnedOfferwallThisSession { get; private set; }
    public static int CoinsEarnedOfferwallLifetime { get; private set; }

    public static int CoinsDroppedThisLevel { get; private set; }
    public static int CoinsDroppedThisSession { get; private set; }
    public static int CoinsDroppedLifetime { get; private set; }
    /// <summary>
    /// Counted like the other dropped-coin totals, but init zeroes it when sGame.IsNewVersion is
    /// set.
    /// </summary>
    public static int CoinsDroppedThisVersion { get; private set; }

    public static int XpEarnedThisLevel { get; private set; }
    public static int XpEarnedThisSession { get; private set; }
    public static int XpEarnedLifetime { get; private set; }

    public static int DozerDollarsEarnedThisLevel { get; private set; }
    public static int DozerDollarsEarnedThisSession { get; private set; }
    public static int DozerDollarsEarnedLifetime { get; private set; }

    public static int DozerDollarsSpentThisLevel { get; private set; }
    public static int DozerDollarsSpentThisSession { get; private set; }
    public static int DozerDollarsSpentLifetime { get; private set; }

    public static int PrizesCollectedThisLevel { get; private set; }
    public static int PrizesCollectedThisSession { get; private set; }
    public static int PrizesCollectedLifetime { get; private set; }

    public static int PrizeLinesCompletedThisLevel { get; private set; }
    public static int PrizeLinesCompletedThisSession { get; private set; }
    public static int PrizeLinesCompletedLifetime { get; private set; }

    public static int PurchasesCompletedThisLevel { get; private set; }
    public static int PurchasesCompletedThisSession { get; private set; }
    public static int PurchasesCompletedLifetime { get; private set; }

    public static int VideoAdsCompletedThisLevel { get; private set; }
    public static int VideoAdsCompletedThisSession { get; private set; }
    public static int VideoAdsCompletedLifetime { get; private set; }

    /// <summary>
    /// The lifetime-only counters from here on are neither zeroed on level change nor kept per
    /// session.
    /// </summary>
    public static int PuzzleBoardsCompletedLifetime { get; private set; }

    public static int RarePrizesEverCollected { get; private set; }

    // Will cap at int.MaxValue when it reaches that limit
    public static int CoinsDroppedSinceLastRarePrize { get; private set; }

    /// <summary>
    /// Local time of the last successful purchase; when nothing was saved it takes the time of
    /// loading.
    /// </summary>
    public static DateTime TimeLastIAPWasMade { get; private set; }

    /// <summary>
    /// These are loaded, saved and subscribed only when Platforms.IsHaunted is true; elsewhere they
    /// stay at zero.
    /// </summary>
    public static int FullMoonTimesBought { get; private set; }

    public static int GhostHuntStarts { get; private set; }
    public static int GhostHuntReplays { get; private set; }
    public static int GhostHuntChestsOpened { get; private set; }

    public static int CommonTreasureCollectedLifetime { get; private set; }
    public static int UncommonTreasureCollectedLifetime { get; private set; }
    public static int RareTreasureCollectedLifetime { get; private set; }

    public static int CoinWallActivationsLifetime { get; private set; }

    public static int SlotMiniGameConsumablesLifetime { get; private set; }

    /// <summary>
    /// Reads the per-piece counter straight from PlayerPrefs, so it reflects guttered events at
    /// once without waiting for save, and gives 0 for a pair never recorded.
    /// </summary>
    public static int get_puzzle_piece_guttered_total(string puzzle_board_id, string puzzle_piece_id)
    {
        return PlayerPrefs.GetInt(string.Format(PUZZLE_PIECE_GUTTERED_TOTAL_SAVE_KEY, puzzle_board_id, puzzle_piece_id), 0);
    }

    public static void init()
    {
        if (m_init_called) return;
        m_init_called = true;

        // Loading comes before subscribing so no listener can add to a counter that load would
        // then overwrite.
        load();

        // These static events keep the handlers for the program's lifetime; none are removed here.
        Main.on_before_save_event += on_before_save_listener;
        Progression.on_level_change_event += on_level_change_listener;
        CoinManager.on_coins_added_event += on_coins_added_listener;
        CoinDropSystem.coin_drop_event += on_coin_dropped_listener;
        Progression.on_xp_changed_event += on_xp_changed_listener;
        DozerDollarManager.on_dozer_dollar_earned_event += on_dozer_dollar_earned_listener;
        DozerDollarManager.on_dozer_dollar_spent_event += on_dozer_dollar_spent_listener;
        CollectionsManager.on_prize_collected_event += on_prize_collected_listener;
        Collection.on_prize_bonus_level_changed_event += on_prize_bonus_level_changed_listener;
        // The IAPManager, PuzzleManager and KompuGacha events are subscribed on the instances
        // returned at this call, so events raised by any other instance later are not heard.
        IAPManager.Instance.on_purchase_successful_event += on_purchase_successful_listener;
        IncentiveManager.on_video_complete_event += on_video_complete_listener;
        MonoBehaviourSingleton<PuzzleManager>.Instance.on_puzzle_board_completed_event += on_puzzle_board_completed_listener;
        MonoBehaviourSingleton<PuzzleManager>.Instance.on_puzzle_piece_guttered_event += on_puzzle_piece_guttered_listener;
        MonoBehaviourSingleton<KompuGacha>.Instance.on_treasure_collected_event += on_treasure_collected_listener;
        Machine.on_walls_raised_event += on_walls_raised_listener;
        MiniGame.on_consumable_awarded_event += on_consumable_awarded_listener;

        // Haunted-only events are hooked up only on that platform, matching the guarded blocks in
        // load and save.
        if (Platforms.IsHaunted)
        {
            FullMoonMode.on_full_moon_time_purchased_event += on_full_moon_time_purchased_listener;
            MiniGameGhostHunt.on_ghost_hunt_played_event += on_ghost_hunt_played_listener;
            MiniGameGhostHunt.on_ghost_hunt_chest_collected_event += on_ghost_hunt_chest_collected_listener;
        }

        // Reset certain new versions
        if (sGame.IsNewVersion)
        {
            // This runs after load, so the stored this-version total is replaced by 0 in memory
            // and overwritten at the next save.
            CoinsDroppedThisVersion = 0;
        }
    }

    private static void on_level_change_listener(int current_level, int previous_level)
    {
        // Raised first so listeners read the outgoing level's counters; it passes no level
        // numbers.
        if (on_level_changed_event != null) on_level_changed_event();
        
        // Stores SessionManager.TotalSecondsInGame at the moment of change; it is a float, which
        // is why save uses SetFloat for it.
        TimeLastLevelChanged = SessionManager.TotalSecondsInGame;
        // Only the ThisLevel counters are zeroed; session and lifetime totals carry across levels.
        CoinsEarnedThisLevel = 0;

        OfferwallsCompletedThisLevel = 0;
        CoinsEarnedOfferwallThisLevel = 0;
        CoinsDroppedThisLevel = 0;

        XpEarnedThisLevel = 0;

        DozerDollarsEarnedThisLevel = 0;
        DozerDollarsSpentThisLevel = 0;

        PrizesCollectedThisLevel = 0;

        PrizeLinesCompletedThisLevel = 0;

        PurchasesCompletedThisLevel = 0;
        VideoAdsCompletedThisLevel = 0;

        // Saves at once so the zeroed counters and the new timestamp reach PlayerPrefs even if no
        // before-save event follows.
        save();
    }

    private static void load()
    {
        // A key that was never written yields the given default, so a fresh install loads every
        // counter as 0.
        TimeLastLevelChanged = PlayerPrefs.GetFloat(TIME_LAST_LEVEL_CHANGE_SAVE_KEY, 0f);
        CoinsEarnedThisLevel = PlayerPrefs.GetInt(COINS_EARNED_THIS_LEVEL_SAVE_KEY, 0);
        CoinsEarnedLifetime = PlayerPrefs.GetInt(COINS_EARNED_LIFETIME_SAVE_KEY, 0);
        OfferwallsCompletedThisLevel = PlayerPrefs.GetInt(OFFERWALLS_COMPLETED_THIS_LEVEL_SAVE_KEY, 0);
        OfferwallsCompletedLifetime = PlayerPrefs.GetInt(OFFERWALLS_COMPLETED_LIFETIME_SAVE_KEY, 0);
        CoinsEarnedOfferwallThisLevel = PlayerPrefs.GetInt(COINS_EARNED_OFFERWALL_THIS_LEVEL_SAVE_KEY, 0);
        CoinsEarnedOfferwallLifetime = PlayerPrefs.GetInt(COINS_EARNED_OFFERWALL_LIFETIME_SAVE_KEY, 0);
        CoinsDroppedThisLevel = PlayerPrefs.GetInt(COINS_DROPPED_THIS_LEVEL_SAVE_KEY, 0);
        CoinsDroppedLifetime = PlayerPrefs.GetInt(COINS_DROPPED_LIFETIME_SAVE_KEY, 0);
        // Read back here, but init may zero it straight after for a new version.
        CoinsDroppedThisVersion = PlayerPrefs.GetInt(COINS_DROPPED_THIS_VERSION_SAVE_KEY, 0);
        XpEarnedThisLevel = PlayerPrefs.GetInt(XP_EARNED_THIS_LEVEL_SAVE_KEY, 0);
        XpEarnedLifetime = PlayerPrefs.GetInt(XP_EARNED_LIFETIME_SAVE_KEY, 0);
        DozerDollarsEarnedThisLevel = PlayerPrefs.GetInt(DOZER_DOLLARS_EARNED_THIS_LEVEL_SAVE_KEY, 0);
        DozerDollarsEarnedLifetime = PlayerPrefs.GetInt(DOZER_DOLLARS_EARNED_LIFETIME_SAVE_KEY, 0);
        DozerDollarsSpentThisLevel = PlayerPrefs.GetInt(DOZER_DOLLARS_SPENT_THIS_LEVEL_SAVE_KEY, 0);
        DozerDollarsSpentLifetime = PlayerPrefs.GetInt(DOZER_DOLLARS_SPENT_LIFETIME_SAVE_KEY, 0);
        PrizesCollectedThisLevel = PlayerPrefs.GetInt(PRIZES_COLLECTED_THIS_LEVEL_SAVE_KEY, 0);
        PrizesCollectedLifetime = PlayerPrefs.GetInt(PRIZES_COLLECTED_LIFETIME_SAVE_KEY, 0);
        PrizeLinesCompletedThisLevel = PlayerPrefs.GetInt(PRIZE_LINES_COMPLETED_THIS_LEVEL_SAVE_KEY, 0);
        PrizeLinesCompletedLifetime = PlayerPrefs.GetInt(PRIZE_LINES_COMPLETED_LIFETIME_SAVE_KEY, 0);
        PurchasesCompletedThisLevel = PlayerPrefs.GetInt(PURCHASES_COMPLETED_THIS_LEVEL_SAVE_KEY, 0);
        PurchasesCompletedLifetime = PlayerPrefs.GetInt(PURCHASES_COMPLETED_LIFETIME_SAVE_KEY, 0);
        VideoAdsCompletedThisLevel = PlayerPrefs.GetInt(VIDEO_ADS_COMPLETED_THIS_LEVEL_SAVE_KEY, 0);
        VideoAdsCompletedLifetime = PlayerPrefs.GetInt(VIDEO_ADS_COMPLETED_LIFETIME_SAVE_KEY, 0);
        PuzzleBoardsCompletedLifetime = PlayerPrefs.GetInt(PUZZLE_BOARDS_COMPLETED_LIFETIME_SAVE_KEY, 0);
        RarePrizesEverCollected = PlayerPrefs.GetInt(RARE_PRIZES_COLLECTED_LIFETIME_SAVE_KEY, 0);
        CoinsDroppedSinceLastRarePrize = PlayerPrefs.GetInt(COINS_DROPPED_SINCE_LAST_RARE_PRIZE_SAVE_KEY, 0);
        // PlayerPrefHelper.get_date turns the stored text into a date; with no stored value the
        // current time is used.
        TimeLastIAPWasMade = PlayerPrefHelper.get_date(DATE_LAST_IAP_WAS_MADE_SAVE_KEY, DateTime.Now);
        CommonTreasureCollectedLifetime = PlayerPrefs.GetInt(COMMON_TREASURE_COLLECTED_LIFETIME_SAVE_KEY, 0);
        UncommonTreasureCollectedLifetime = PlayerPrefs.GetInt(UNCOMMON_TREASURE_COLLECTED_LIFETIME_SAVE_KEY, 0);
        RareTreasureCollectedLifetime = PlayerPrefs.GetInt(RARE_TREASURE_COLLECTED_LIFETIME_SAVE_KEY, 0);
        CoinWallActivationsLifetime = PlayerPrefs.GetInt(COIN_WALL_ACTIVATIONS_LIFETIME_SAVE_KEY, 0);
        SlotMiniGameConsumablesLifetime = PlayerPrefs.GetInt(SLOT_MINI_GAME_CONSUMABLES_LIFETIME_SAVE_KEY, 0);

        // On other platforms these keys are neither read nor written, so the properties keep their
        // defaults of 0.
        if (Platforms.IsHaunted)
        {
            FullMoonTimesBought = PlayerPrefs.GetInt(FULL_MOON_TIMES_BOUGHT_SAVE_KEY, 0);
            GhostHuntStarts = PlayerPrefs.GetInt(GHOST_HUNT_STARTS_SAVE_KEY, 0);
            GhostHuntReplays = PlayerPrefs.GetInt(GHOST_HUNT_REPLAYS_SAVE_KEY, 0);
            GhostHuntChestsOpened = PlayerPrefs.GetInt(GHOST_HUNT_CHESTS_OPENED_SAVE_KEY, 0);
        }
    }

    /// <summary>
    /// Writes the in-memory values into PlayerPrefs only; it does not call PlayerPrefs.Save, so
    /// flushing to disk is left to other code or to Unity's own save on quit.
    /// </summary>
    private static void save()
    {
        PlayerPrefs.SetFloat(TIME_LAST_LEVEL_CHANGE_SAVE_KEY, TimeLastLevelChanged);
        PlayerPrefs.SetInt(COINS_EARNED_THIS_LEVEL_SAVE_KEY, CoinsEarnedThisLevel);
        PlayerPrefs.SetInt(COINS_EARNED_LIFETIME_SAVE_KEY, CoinsEarnedLifetime);
        PlayerPrefs.SetInt(OFFERWALLS_COMPLETED_THIS_LEVEL_SAVE_KEY, OfferwallsCompletedThisLevel);
        PlayerPrefs.SetInt(OFFERWALLS_COMPLETED_LIFETIME_SAVE_KEY, OfferwallsCompletedLifetime);
        PlayerPrefs.SetInt(COINS_EARNED_OFFERWALL_THIS_LEVEL_SAVE_KEY, CoinsEarnedOfferwallThisLevel);
        PlayerPrefs.SetInt(COINS_EARNED_OFFERWALL_LIFETIME_SAVE_KEY, CoinsEarnedOfferwallLifetime);
        PlayerPrefs.SetInt(COINS_DROPPED_THIS_LEVEL_SAVE_KEY, CoinsDroppedThisLevel);
        PlayerPrefs.SetInt(COINS_DROPPED_LIFETIME_SAVE_KEY, CoinsDroppedLifetime);
        PlayerPrefs.SetInt(COINS_DROPPED_THIS_VERSION_SAVE_KEY, CoinsDroppedThisVersion);
        PlayerPrefs.SetInt(XP_EARNED_THIS_LEVEL_SAVE_KEY, XpEarnedThisLevel);
        PlayerPrefs.SetInt(XP_EARNED_LIFETIME_SAVE_KEY, XpEarnedLifetime);
        PlayerPrefs.SetInt(DOZER_DOLLARS_EARNED_THIS_LEVEL_SAVE_KEY, DozerDollarsEarnedThisLevel);
        PlayerPrefs.SetInt(DOZER_DOLLARS_EARNED_LIFETIME_SAVE_KEY, DozerDollarsEarnedLifetime);
        PlayerPrefs.SetInt(DOZER_DOLLARS_SPENT_THIS_LEVEL_SAVE_KEY, DozerDollarsSpentThisLevel);
        PlayerPrefs.SetInt(DOZER_DOLLARS_SPENT_LIFETIME_SAVE_KEY, DozerDollarsSpentLifetime);
        PlayerPrefs.SetInt(PRIZES_COLLECTED_THIS_LEVEL_SAVE_KEY, PrizesCollectedThisLevel);
        PlayerPrefs.SetInt(PRIZES_COLLECTED_LIFETIME_SAVE_KEY, PrizesCollectedLifetime);
        PlayerPrefs.SetInt(PRIZE_LINES_COMPLETED_THIS_LEVEL_SAVE_KEY, PrizeLinesCompletedThisLevel);
        PlayerPrefs.SetInt(PRIZE_LINES_COMPLETED_LIFETIME_SAVE_KEY, PrizeLinesCompletedLifetime);
        PlayerPrefs.SetInt(PURCHASES_COMPLETED_THIS_LEVEL_SAVE_KEY, PurchasesCompletedThisLevel);
        PlayerPrefs.SetInt(PURCHASES_COMPLETED_LIFETIME_SAVE_KEY, PurchasesCompletedLifetime);
        PlayerPrefs.SetInt(VIDEO_ADS_COMPLETED_THIS_LEVEL_SAVE_KEY, VideoAdsCompletedThisLevel);
        PlayerPrefs.SetInt(VIDEO_ADS_COMPLETED_LIFETIME_SAVE_KEY, VideoAdsCompletedLifetime);
        PlayerPrefs.SetInt(PUZZLE_BOARDS_COMPLETED_LIFETIME_SAVE_KEY, PuzzleBoardsCompletedLifetime);
        PlayerPrefs.SetInt(RARE_PRIZES_COLLECTED_LIFETIME_SAVE_KEY, RarePrizesEverCollected);
        PlayerPrefs.SetInt(COINS_DROPPED_SINCE_LAST_RARE_PRIZE_SAVE_KEY, CoinsDroppedSinceLastRarePrize);
        // Stored as DateTime.ToString() text, which follows the current culture's format, for
        // get_date to read back.
        PlayerPrefs.SetString(DATE_LAST_IAP_WAS_MADE_SAVE_KEY, TimeLastIAPWasMade.ToString());
        PlayerPrefs.SetInt(COMMON_TREASURE_COLLECTED_LIFETIME_SAVE_KEY, CommonTreasureCollectedLifetime);
        PlayerPrefs.SetInt(UNCOMMON_TREASURE_COLLECTED_LIFETIME_SAVE_KEY, UncommonTreasureCollectedLifetime);
        PlayerPrefs.SetInt(RARE_TREASURE_COLLECTED_LIFETIME_SAVE_KEY, RareTreasureCollectedLifetime);
        PlayerPrefs.SetInt(COIN_WALL_ACTIVATIONS_LIFETIME_SAVE_KEY, CoinWallActivationsLifetime);
        PlayerPrefs.SetInt(SLOT_MINI_GAME_CONSUMABLES_LIFETIME_SAVE_KEY, SlotMiniGameConsumablesLifetime);

        // Must stay in step with the guard in load so the same set of keys is read and written.
        if (Platforms.IsHaunted)
        {
            PlayerPrefs.SetInt(FULL_MOON_TIMES_BOUGHT_SAVE_KEY, FullMoonTimesBought);
            PlayerPrefs.SetInt(GHOST_HUNT_STARTS_SAVE_KEY, GhostHuntStarts);
            PlayerPrefs.SetInt(GHOST_HUNT_REPLAYS_SAVE_KEY, GhostHuntReplays);
            PlayerPrefs.SetInt(GHOST_HUNT_CHESTS_OPENED_SAVE_KEY, GhostHuntChestsOpened);
        }
    }

    private static void on_before_save_listener()
    {
        // Hooked to Main's before-save event, so statistics are written whenever the main save
        // runs.
        save();
    }

    private static void on_coins_added_listener(int amount, int delta, PlayerResourceChangeSource source)
    {
        // Changes with no source are ignored entirely, for gains and losses alike.
        if (source == PlayerResourceChangeSource.None) return;

        // Positive deltas count as earnings whatever their source; a zero delta changes nothing.
        if (delta > 0)
        {
            CoinsEarnedThisLevel += delta;
            CoinsEarnedThisSession += delta;
            CoinsEarnedLifetime += delta;

            // An offerwall award counts as one completion per event plus its coins; for example,
            // delta 50 adds 1 to each completion counter and 50 to each offerwall coin counter.
            if (source == PlayerResourceChangeSource.OfferWall)
            {
                ++OfferwallsCompletedThisLevel;
                ++OfferwallsCompletedThisSession;
                ++OfferwallsCompletedLifetime;

                CoinsEarnedOfferwallThisLevel += delta;
                CoinsEarnedOfferwallThisSession += delta;
                CoinsEarnedOfferwallLifetime += delta;
            }
        }
        else if (0 > delta && source == PlayerResourceChangeSource.CoinDrop)
        {
            // Losses count only from the CoinDrop source and are negated into a positive amount;
            // the checked block turns an overflow into an exception so the total can clamp.
            checked
            {
                try
                {
                    // Example: a total of int.MaxValue - 5 with delta -10 overflows, so the catch
                    // sets int.MaxValue; delta int.MinValue already overflows in the negation and
                    // clamps the same way.
                    CoinsDroppedSinceLastRarePrize = CoinsDroppedSinceLastRarePrize + (delta * -1);
                }
                catch (OverflowException)
                {
                    CoinsDroppedSinceLastRarePrize = int.MaxValue;
                }
            }
        }
    }

    private static void on_coin_dropped_listener(Coin coin)
    {
        // Counts coins, not value: each basic-category coin adds one, and other coin kinds add
        // nothing.
        if (coin.IsCategoryBasicCoin)
        {
            ++CoinsDroppedThisLevel;
            ++CoinsDroppedThisSession;
            ++CoinsDroppedLifetime;
            ++CoinsDroppedThisVersion;
        }
    }

    private static void on_xp_changed_listener(int amount, int delta)
    {
        // Adds the delta as given, so a negative XP change would lower these totals.
        XpEarnedThisLevel += delta;
        XpEarnedThisSession += delta;
        XpEarnedLifetime += delta;
    }

    private static void on_dozer_dollar_earned_listener(int delta, DozerDollarEarnType earn_type, string metrics_id)
    {
        // The earn type and metrics id are ignored; every earning counts in full.
        DozerDollarsEarnedThisLevel += delta;
        DozerDollarsEarnedThisSession += delta;
        DozerDollarsEarnedLifetime += delta;
    }

    private static void on_dozer_dollar_spent_listener(int delta, DozerDollarSpendType spent_type, string id, string source)
    {
        // Adds the delta as passed, so these totals grow only if callers report spending as a
        // positive amount.
        DozerDollarsSpentThisLevel += delta;
        DozerDollarsSpentThisSession += delta;
        DozerDollarsSpentLifetime += delta;
    }

    private static void on_prize_collected_listener(ItemCollectable prize, int xp_earned, bool rescued_from_gutter)
    {
        // Every collected prize counts, rare or not, including ones rescued from the gutter.
        ++PrizesCollectedThisLevel;
        ++PrizesCollectedThisSession;
        ++PrizesCollectedLifetime;

        // The rare counter needs the item to be an ItemTypePrize with IsRare set; any other
        // collectable counts only in the totals above.
        ItemTypePrize prizeType = prize as ItemTypePrize;
        if (prizeType != null && prizeType.IsRare)
        {
            checked
            {
                try
                {
                    // Clamps at int.MaxValue instead of wrapping to a negative value.
                    RarePrizesEverCollected = RarePrizesEverCollected + 1;
                }
                catch (OverflowException)
                {
                    RarePrizesEverCollected = int.MaxValue;
                }
            }

            // Restarts the dropped-coin count kept since the last rare prize.
            CoinsDroppedSinceLastRarePrize = 0;
        }
    }

    private static void on_prize_bonus_level_changed_listener(string type, int previous_level, int current_level)
    {
        // Counts levels gained, not events: moving from level 2 to 5 adds 3, and a drop or no
        // change adds nothing; the type argument is not used.
        int deltaLevel = current_level - previous_level;

        if (deltaLevel > 0)
        {
            PrizeLinesCompletedThisLevel += deltaLevel;
            PrizeLinesCompletedThisSession += deltaLevel;
            PrizeLinesCompletedLifetime += deltaLevel;
        }
    }

    private static void on_purchase_successful_listener(IAPOffer offer)
    {
        ++PurchasesCompletedThisLevel;
        ++PurchasesCompletedThisSession;
        ++PurchasesCompletedLifetime;

        // Local time, written as text by save.
        TimeLastIAPWasMade = DateTime.Now;
    }

    private static void on_video_complete_listener()
    {
        ++VideoAdsCompletedThisLevel;
        ++VideoAdsCompletedThisSession;
        ++VideoAdsCompletedLifetime;
    }

    private static void on_puzzle_board_completed_listener(string puzzle_board_id, int reward_coins, int reward_xp, int reward_dozer_dollars, string metrics_id)
    {
        // Counts completions only; the reward amounts and metrics id passed are ignored.
        ++PuzzleBoardsCompletedLifetime;
    }
    
    private static void on_full_moon_time_purchased_listener(float time)
    {
        // Counts purchases, not the amount of time bought.
        ++FullMoonTimesBought;
    }

    private static void on_ghost_hunt_played_listener(bool new_game)
    {
        // True marks a fresh start and false a replay, so each play lands in exactly one of the
        // two counters.
        if (new_game)
        {
            ++GhostHuntStarts;
        }
        else
        {
            ++GhostHuntReplays;
        }
    }

    private static void on_ghost_hunt_chest_collected_listener(int reward_tier)
    {
        // Counts chests whatever their reward tier.
        ++GhostHuntChestsOpened;
    }

    private static void on_puzzle_piece_guttered_listener(string puzzle_board_id, string puzzle_piece_id, string metrics_id)
    {
        // Increments the stored per-piece count directly in PlayerPrefs rather than in a property,
        // so save and load never touch it.
        string save_key = string.Format(PUZZLE_PIECE_GUTTERED_TOTAL_SAVE_KEY, puzzle_board_id, puzzle_piece_id);
        PlayerPrefs.SetInt(save_key, PlayerPrefs.GetInt(save_key, 0) + 1);
    }

    private static void on_treasure_collected_listener(KompuGacha.Treasure treasure)
    {
        // Any treasure value other than these three is ignored.
        switch (treasure)
        {
            case KompuGacha.Treasure.Common: ++CommonTreasureCollectedLifetime; break;
            case KompuGacha.Treasure.Uncommon: ++UncommonTreasureCollectedLifetime; break;
            case KompuGacha.Treasure.Rare: ++RareTreasureCollectedLifetime; break;
        }
    }

    private static void on_walls_raised_listener()
    {
        // One activation is counted per walls-raised event.
        ++CoinWallActivationsLifetime;
    }

    private static void on_consumable_awarded_listener(MiniGame mini_game, int num_awarded)
    {
        // The is test also accepts subclasses of MiniGameSlots; awards from other mini games are
        // not counted, and num_awarded is added as given.
        if (mini_game is MiniGameSlots)
        {
            SlotMiniGameConsumablesLifetime += num_awarded;
        }
    }
}

/*
 * Gathers per-level gameplay counts for a level-progress CSV. initialize hooks the listeners onto
 * game-wide and singleton events and sets the file name, and after that each listener only bumps
 * private counters. When Progression reports a level change, on_level_change_listener starts a
 * sample and fills its fields. It copies in the counters, a few live values from singletons and
 * the current BonusSystem upgrade levels, then zeroes most counters and calls output_csv, so each
 * row covers the play since the previous change. Quitting calls output_csv without starting a
 * sample.
 */
using System.Collections.Generic;

public class AnalyticsSamplerCoinDozer : AnalyticsSampler
{
    private const string KEY_LEVEL = "Level";
    private const string KEY_XP = "Xp";
    private const string KEY_TIME = "SecondsPlayed";
    private const string KEY_COINS = "CoinsRemaining";
    private const string KEY_COINS_DROPPED = "CoinsDropped";
    private const string KEY_BOX_COLLIDER_COINS_DROPPED = "BoxColliderCoinsDropped";
    private const string KEY_COINS_COLLECTED = "CoinsCollected";
    private const string KEY_SPECIAL_COINS_COLLECTED = "SpecialCoinsCollected";
    private const string KEY_SPECIAL_COINS_SAVED_FROM_GUTTER = "SpecialCoinsSavedFromGutter";
    private const string KEY_SPECIAL_COINS_GUTTERED = "SpecialCoinsGuttered";
    private const string KEY_SPECIAL_COINS_SPAWNED = "SpecialCoinsSpawned";
    /// <summary>
    /// Each name is both a key in m_coin_group_spawned and the stem of a column, e.g. "Blue"
    /// becomes "BlueSpawning". A special coin gets a per-group count only when its GroupId matches
    /// one of these exactly, since the dictionary uses the default case-sensitive string comparer.
    /// </summary>
    private static readonly string[] KEY_COIN_GROUP_SPAWNED = { "Blue", "Gem", "Gift", "Red", "Giant", "Wall", "XP", "Ghost", "Moon", "Silver" };
    private const string KEY_COINS_GUTTERED = "CoinsGuttered";
    private const string KEY_COINS_SAVED_FROM_GUTTER = "CoinsSavedFromGutter";
    private const string KEY_PUZZLE_PIECES_COLLECTED = "PuzzlePiecesCollected";
    private const string KEY_PUZZLE_PIECES_GUTTERED = "PuzzlePiecesGuttered";
    private const string KEY_PRIZELINE_INCREASES = "PrizelineIncreases";
    private const string KEY_PRIZES_SPAWNED = "PrizesSpawned";
    private const string KEY_PRIZES_COLLECTED = "PrizesCollected";
    private const string KEY_PRIZES_GUTTERED = "PrizesGuttered";
    private const string KEY_PRIZES_SAVED_FROM_GUTTER = "PrizesSavedFromGutter";
    private const string KEY_PUZZLES_COMPLETED = "TotalPuzzlesCompleted";
    private const string KEY_COIN_BONUS_COUNTER_TRIGGERED = "CoinBonusCounterTriggered";
    private const string KEY_DOUBLE_COINS = "DoubleCoins";
    private const string KEY_TRIPPLE_COINS = "TrippleCoins";
    private const string KEY_COIN_ATTACKS = "CoinAttacks";
    private const string KEY_SHAKES_USED = "Shakes";
    private const string KEY_SESSIONS = "Sessions";
    private const string KEY_BONUS_BARRIER_DURATION = "BonusBarrierDuration";
    private const string KEY_BONUS_SPECIAL_COINS_REWARD = "BonusSpecialCoinReward";
    private const string KEY_BONUS_SPECIAL_DROP_FREQUENCY_MODIFIER = "BonusSpecialDropFrequencyModifier";
    private const string KEY_BONUS_SAVE_FROM_GUTTER = "BonusSaveFromGutter";
    private const string KEY_BONUS_COIN_SHOWER = "BonusCoinShower";
    private const string KEY_BONUS_GIANT_COIN_REWARD = "BonusGiantCoinReward";
    private const string KEY_BONUS_SILVER_COIN_COLLECTION = "BonusSilverCoinCollection";
    private const string KEY_BONUS_EXTRA_COINS_AFTER_GIANT = "BonusExtraCoinsAfterGiant";
    private const string KEY_BONUS_SILVER_BURST = "BonusSilverBurst";
    private const string KEY_BONUS_COIN_REGEN_RATE = "BonusCoinRegenRate";
    private const string KEY_BONUS_COIN_REGEN_LIMIT = "BonusCoinRegenLimit";
    private const string KEY_BONUS_BONUS_XP = "BonusXp";
    private const string KEY_BONUS_SLOTS_WIN_CHANCE = "SlotsWinRate";
    private const string KEY_BONUS_SLOTS_REWARD = "SlotsRewardAmounts";
    private const string KEY_BONUS_CHANCE_CHIP_REWARD = "ChanceChipReward";
    private const string KEY_BONUS_CHIP_STACK_SIZE = "ChipStackSize";
    private const string KEY_BONUS_CHIP_STACK_SPAWNING = "BasicToChipStackOnLanding";
    private const string KEY_BONUS_JACKPOT_SLOTS_WIN_CHANCE = "JackpotSlotsWinChance";
    private const string KEY_BONUS_GHOST_HUNT_RARE_CHANCE = "GhostHuntRareChance";
    private const string KEY_BONUS_FULL_MOON_RARE_CHANCE = "FullMoonRareChance";

    /// <summary>
    /// The int counters from here to m_sessions are bumped by listeners and read at each level
    /// change. All of them except the three m_total_ fields are zeroed there, so those three hold
    /// running totals across every row.
    /// </summary>
    private int m_coins_dropped;
    private int m_box_collider_coins_dropped;
    private int m_coins_collected;
    private int m_coins_saved_from_gutter;
    private int m_coins_guttered;
    private int m_special_coins_collected;
    private int m_special_coins_saved_from_gutter;
    private int m_special_coins_guttered;
    private int m_special_coins_spawned;
    /// <summary>
    /// initialize fills it with a zero entry per listed group, so on_level_change_listener can
    /// index every group without a missing-key exception.
    /// </summary>
    private Dictionary<string, int> m_coin_group_spawned = new Dictionary<string, int>();
    private int m_total_puzzle_pieces_collected;
    private int m_puzzle_pieces_guttered;
    private int m_total_prizes_collected;
    private int m_prizeline_increases;
    private int m_prizes_spawned;
    private int m_prizes_guttered;
    private int m_prizes_saved_from_gutter;
    private int m_total_puzzle_boards_completed;
    private int m_coin_bonus_counter_trigger_count;
    private int m_double_coin_count;
    private int m_tripple_coin_count;
    private int m_coin_attack_count;
    private int m_shakes_used;
    private int m_sessions;

    /// <summary>
    /// Call this once. A C# event keeps one entry per +=, so a second call would register each
    /// listener again and every count would double.
    /// </summary>
    public void initialize()
    {
        Progression.on_level_change_event += on_level_change_listener;
        SessionManager.OnApplicationQuitEvent += this.on_quit_listener;
        MonoBehaviourSingleton<PuzzleManager>.Instance.on_puzzle_board_completed_event += on_puzzle_board_completed_listener;
        MonoBehaviourSingleton<PuzzleManager>.Instance.on_puzzle_piece_guttered_event += on_puzzle_piece_guttered_listener;
        MonoBehaviourSingleton<PuzzleManager>.Instance.on_puzzle_piece_collected_event += on_puzzle_piece_collected_listener;
        CoinManager.on_coin_collected_event += on_coin_collected_listener;
        Collection.on_prize_bonus_level_changed_event += on_prize_bonus_level_changed_listener;
        CollectionsManager.on_prize_spawned_event += on_prize_spawned_listener;
        CollectionsManager.on_prize_collected_event += on_prize_collected_listener;
        CoinManager.on_coin_guttered_event += on_coin_guttered_listener;
        CollectionsManager.on_prize_guttered_event += on_prize_guttered_listener;
        CoinDropSystem.coin_drop_event += on_coin_drop_listener;
        Coin.on_special_coin_spawned_event += on_special_coin_spawned_listener;
        CoinBonusSystem.on_spawn_special_event += on_coin_bonus_counter_listener;
        CoinBonusSystem.on_multicoin_bonus_event += on_multicoin_bonus_listener;
        ShakeSystem.on_shake_points_changed_event += on_shake_points_changed_listener;
        MonoBehaviourSingleton<RegenManager>.Instance.on_offline_regen_event += on_offline_regen_listener;

        // No listener writes anything, so the name only needs to be set before the first level
        // change or quit.
        Filename = "LevelProgress.csv";

        foreach (string coin_group in KEY_COIN_GROUP_SPAWNED)
        {
            m_coin_group_spawned[coin_group] = 0;
        }
    }

    /// <summary>
    /// Flushes only the samples that already exist. It does not call create_new_sample, so the
    /// counts gathered since the last level change do not become a row here.
    /// </summary>
    private void on_quit_listener()
    {
        output_csv();
    }

    /// <summary>
    /// prev_level is not used, and the row is tagged with current_level while its counters cover
    /// play up to this change. create_new_sample has to come first so the set_field calls land in
    /// the new row. The counters are zeroed only after their values reach set_field, and ints pass
    /// by value, so the zeroing does not alter the row. Example: 40 drops before reaching level 5
    /// give a row with Level 5 and CoinsDropped 40, and then m_coins_dropped restarts at 0.
    /// </summary>
    private void on_level_change_listener(int current_level, int prev_level)
    {
        // Log information from previous level
        create_new_sample();

        set_field(KEY_LEVEL, current_level);
        // XP, total seconds in game and player coins are live readings taken at the moment of the
        // change, not amounts for the stretch.
        set_field(KEY_XP, MonoBehaviourSingleton<Progression>.Instance.CurrentXP);
        set_field(KEY_TIME, GameTimeTracking.TotalSecondsInGame);
        set_field(KEY_COINS, MonoBehaviourSingleton<CoinManager>.Instance.PlayerCoins);
        set_field(KEY_COINS_DROPPED, m_coins_dropped);
        set_field(KEY_BOX_COLLIDER_COINS_DROPPED, m_box_collider_coins_dropped);
        set_field(KEY_COINS_COLLECTED, m_coins_collected);
        set_field(KEY_COINS_GUTTERED, m_coins_guttered);
        set_field(KEY_COINS_SAVED_FROM_GUTTER, m_coins_saved_from_gutter);
        set_field(KEY_SPECIAL_COINS_COLLECTED, m_special_coins_collected);
        set_field(KEY_SPECIAL_COINS_SAVED_FROM_GUTTER, m_special_coins_saved_from_gutter);
        set_field(KEY_SPECIAL_COINS_GUTTERED, m_special_coins_guttered);
        set_field(KEY_SPECIAL_COINS_SPAWNED, m_special_coins_spawned);
        set_field(KEY_PUZZLE_PIECES_COLLECTED, m_total_puzzle_pieces_collected);
        set_field(KEY_PRIZELINE_INCREASES, m_prizeline_increases);
        set_field(KEY_PRIZES_SPAWNED, m_prizes_spawned);
        set_field(KEY_PUZZLE_PIECES_GUTTERED, m_puzzle_pieces_guttered);
        set_field(KEY_PUZZLES_COMPLETED, m_total_puzzle_boards_completed);
        set_field(KEY_PRIZES_COLLECTED, m_total_prizes_collected);
        set_field(KEY_PRIZES_SAVED_FROM_GUTTER, m_prizes_saved_from_gutter);
        set_field(KEY_PRIZES_GUTTERED, m_prizes_guttered);
        set_field(KEY_COIN_BONUS_COUNTER_TRIGGERED, m_coin_bonus_counter_trigger_count);
        set_field(KEY_DOUBLE_COINS, m_double_coin_count);
        set_field(KEY_TRIPPLE_COINS, m_tripple_coin_count);
        set_field(KEY_COIN_ATTACKS, m_coin_attack_count);
        set_field(KEY_SHAKES_USED, m_shakes_used);
        set_field(KEY_SESSIONS, m_sessions);
        // Each upgrade column records that BonusSystem entry's Level as it stands now, so the row
        // shows the upgrade state at the end of the stretch.
        set_field(KEY_BONUS_COIN_REGEN_RATE, MonoBehaviourSingleton<BonusSystem>.Instance.CoinRegenRateOnlineSeconds.Level);
        set_field(KEY_BONUS_BARRIER_DURATION, MonoBehaviourSingleton<BonusSystem>.Instance.BarrierDuration.Level);
        set_field(KEY_BONUS_SPECIAL_COINS_REWARD, MonoBehaviourSingleton<BonusSystem>.Instance.SpecialCoinReward.Level);
        set_field(KEY_BONUS_SPECIAL_DROP_FREQUENCY_MODIFIER, MonoBehaviourSingleton<BonusSystem>.Instance.SpecialDropFrequencyModifier.Level);
        set_field(KEY_BONUS_SAVE_FROM_GUTTER, MonoBehaviourSingleton<BonusSystem>.Instance.SaveFromGutter.Level);
        set_field(KEY_BONUS_COIN_REGEN_LIMIT, MonoBehaviourSingleton<BonusSystem>.Instance.CoinRegenLimit.Level);
        set_field(KEY_BONUS_COIN_SHOWER, MonoBehaviourSingleton<BonusSystem>.Instance.CoinShower.Level);
        set_field(KEY_BONUS_BONUS_XP, MonoBehaviourSingleton<BonusSystem>.Instance.XpBonus.Level);
        set_field(KEY_BONUS_GIANT_COIN_REWARD, MonoBehaviourSingleton<BonusSystem>.Instance.GiantCoinReward.Level);
        set_field(KEY_BONUS_SILVER_COIN_COLLECTION, MonoBehaviourSingleton<BonusSystem>.Instance.ChanceToChangeBasicToSilverOnLanding.Level);
        set_field(KEY_BONUS_EXTRA_COINS_AFTER_GIANT, MonoBehaviourSingleton<BonusSystem>.Instance.ExtraCoinsAfterGiantBonus.Level);
        set_field(KEY_BONUS_SILVER_BURST, MonoBehaviourSingleton<BonusSystem>.Instance.SilverBurst.Level);
        set_field(KEY_BONUS_SLOTS_WIN_CHANCE, MonoBehaviourSingleton<BonusSystem>.Instance.SlotsWinRate.Level);
        set_field(KEY_BONUS_SLOTS_REWARD, MonoBehaviourSingleton<BonusSystem>.Instance.SlotsRewardAmounts.Level);
        set_field(KEY_BONUS_CHANCE_CHIP_REWARD, MonoBehaviourSingleton<BonusSystem>.Instance.ChanceChipReward.Level);
        set_field(KEY_BONUS_CHIP_STACK_SIZE, MonoBehaviourSingleton<BonusSystem>.Instance.ChipStackSize.Level);
        set_field(KEY_BONUS_CHIP_STACK_SPAWNING, MonoBehaviourSingleton<BonusSystem>.Instance.ChanceToChangeBasicToChipStackOnLanding.Level);
        set_field(KEY_BONUS_JACKPOT_SLOTS_WIN_CHANCE, MonoBehaviourSingleton<BonusSystem>.Instance.JackpotSlotsWinChance.Level);
        set_field(KEY_BONUS_GHOST_HUNT_RARE_CHANCE, MonoBehaviourSingleton<BonusSystem>.Instance.GhostHuntRareChance.Level);
        set_field(KEY_BONUS_FULL_MOON_RARE_CHANCE, MonoBehaviourSingleton<BonusSystem>.Instance.FullMoonRareChance.Level);

        // Writes and clears each group in one pass. A group with no spawns since the last change
        // writes 0.
        foreach (string coin_group in KEY_COIN_GROUP_SPAWNED)
        {
            set_field(coin_group + "Spawning", m_coin_group_spawned[coin_group]);
            m_coin_group_spawned[coin_group] = 0;
        }

        // m_total_puzzle_pieces_collected, m_total_prizes_collected and
        // m_total_puzzle_boards_completed are not in this list, so their columns keep growing from
        // row to row.
        m_coins_dropped = 0;
        m_box_collider_coins_dropped = 0;
        m_coins_collected = 0;
        m_coins_saved_from_gutter = 0;
        m_coins_guttered = 0;
        m_special_coins_collected = 0;
        m_special_coins_saved_from_gutter = 0;
        m_special_coins_guttered = 0;
        m_special_coins_spawned = 0;
        m_puzzle_pieces_guttered = 0;
        m_prizeline_increases = 0;
        m_prizes_spawned = 0;
        m_prizes_guttered = 0;
        m_prizes_saved_from_gutter = 0;
        m_coin_bonus_counter_trigger_count = 0;
        m_double_coin_count = 0;
        m_tripple_coin_count = 0;
        m_coin_attack_count = 0;
        m_shakes_used = 0;
        m_sessions = 0;

        // Runs once per level change, after every field of the row is set.
        output_csv();
    }

    /// <summary>
    /// Every dropped coin counts. The box-collider count is a subset of that, so
    /// BoxColliderCoinsDropped never exceeds CoinsDropped in the same row.
    /// </summary>
    private void on_coin_drop_listener(Coin coin)
    {
        m_coins_dropped++;

        if (coin.uses_box_collider())
        {
            m_box_collider_coins_dropped++;
        }
    }

    private void on_puzzle_board_completed_listener(string board_id, int coin_reward, int xp_reward, int dozer_dollar_reward, string metrics_id)
    {
        m_total_puzzle_boards_completed++;
    }

    private void on_puzzle_piece_guttered_listener(string board_id, string piece_id, string metrics_id)
    {
        m_puzzle_pieces_guttered++;
    }

    private void on_puzzle_piece_collected_listener(string puzzle_board_id, string puzzle_piece_id, int num_collected, bool is_ride_piece, string metric_id)
    {
        m_total_puzzle_pieces_collected++;
    }

    /// <summary>
    /// IsCategoryBasicCoin splits coins: basic ones feed CoinsCollected and all others feed
    /// SpecialCoinsCollected. A rescue also bumps the matching saved counter, so each saved count
    /// is a subset of its collected count. coins_earned is not used, so these count coins, not
    /// their value.
    /// </summary>
    private void on_coin_collected_listener(Coin coin, int coins_earned, bool rescued_from_gutter)
    {
        if (coin.IsCategoryBasicCoin)
        {
            m_coins_collected++;

            if (rescued_from_gutter)
            {
                m_coins_saved_from_gutter++;
            }
        }
        else
        {
            m_special_coins_collected++;

            if (rescued_from_gutter)
            {
                m_special_coins_saved_from_gutter++;
            }
        }
    }

    /// <summary>
    /// Uses the same basic/special split as collection, and shake_points_earned is ignored.
    /// </summary>
    private void on_coin_guttered_listener(Coin coin, int shake_points_earned)
    {
        if (coin.IsCategoryBasicCoin)
        {
            m_coins_guttered++;
        }
        else
        {
            m_special_coins_guttered++;
        }
    }

    private void on_prize_bonus_level_changed_listener(string type, int bonus_before, int bonus_after)
    {
        // Counts each event once, whatever the type or size of the change. A jump from bonus 1 to
        // 3 still adds 1.
        m_prizeline_increases++;
    }

    private void on_prize_spawned_listener(string prize_name, CollectionsManager.PrizeSpawnType spawn_type, int ftue_index)
    {
        m_prizes_spawned++;
    }

    private void on_prize_collected_listener(ItemCollectable prize, int xp_earned, bool rescued_from_gutter)
    {
        // Every collected prize counts here, and a rescued one is counted again in
        // m_prizes_saved_from_gutter.
        m_total_prizes_collected++;

        if (rescued_from_gutter)
        {
            m_prizes_saved_from_gutter++;
        }
    }

    private void on_prize_guttered_listener(string prize_name, int shake_points_earned, int ftue_index)
    {
        m_prizes_guttered++;
    }

    private void on_special_coin_spawned_listener(Coin coin)
    {
        // The total counts every special coin, but the group tally counts only coins with a listed
        // GroupId. So the Spawning columns can sum to less than SpecialCoinsSpawned.
        m_special_coins_spawned++;
        if (m_coin_group_spawned.ContainsKey(coin.GroupId))
        {
            m_coin_group_spawned[coin.GroupId]++;
        }
    }

    private void on_coin_bonus_counter_listener()
    {
        m_coin_bonus_counter_trigger_count++;
    }

    /// <summary>
    /// Sorts by coin count: 2 is a double, 3 a triple, and 4 or more (e.g. 6) a coin attack. A
    /// count of 1 or less is recorded nowhere.
    /// </summary>
    private void on_multicoin_bonus_listener(int coin_count)
    {
        if (coin_count == 2)
        {
            m_double_coin_count++;
        }
        else if (coin_count == 3)
        {
            m_tripple_coin_count++;
        }
        else if (coin_count >= 4)
        {
            m_coin_attack_count++;
        }
    }

    private void on_shake_points_changed_listener(int old_shake_points, ShakeSystem.ShakePointsTransactionType transaction_type, string source_name)
    {
        // Only ShakeButtonPress and ShakeDevice transactions count as a shake used. Other changes
        // to shake points are ignored, whatever their source_name.
        if (transaction_type == ShakeSystem.ShakePointsTransactionType.ShakeButtonPress
            || transaction_type == ShakeSystem.ShakePointsTransactionType.ShakeDevice)
        {
            m_shakes_used++;
        }
    }

    private void on_offline_regen_listener(int coins)
    {
        // A regen of 0 or fewer coins is not counted, so Sessions counts only offline regen events
        // that paid out coins.
        if (coins > 0)
        {
            m_sessions++;
        }
    }
}

using UnityEngine;

/// <summary>
/// Keeps the regen limit bonus and picks which level-up bonus the current machine shows and awards.
/// </summary>
public class LevelBonusManager : MonoBehaviour
{
    public static event System.Action<int, int> on_regen_limit_bonus_increase_event;

    public const string REGEN_LIMIT_BONUS_SAVE_KEY = "LevelBonusManager.RegenLimitBonus";
    /// <summary>
    /// - Deprecated and should not be used after migration
    /// - This value indicates if the larger max regen amount was adopted
    /// </summary>
    const string LEGACY_REGEN_LIMIT_SYSTEM_PLAYER_PREF_KEY = "ABTest::MaxRegen";
    /// <summary>
    /// - Deprecated and should not be used after migration
    /// - Larger max regen amount was adopted if LEGACY_REGEN_LIMIT_SYSTEM_PLAYER_PREF_VALUE is 1
    /// </summary>
    const int LEGACY_REGEN_LIMIT_SYSTEM_PLAYER_PREF_VALUE = 0;
    const int CURRENT_REGEN_SYSTEM_SYSTEM_PLAYER_PREF_VALUE = 1;
    const string LEVEL_BONUS_MANAGER_VERSION_SAVE_KEY = "LevelBonusManager.Version";
    const int UNKNOWN_VERSION = -1;
    const int VERSION_2 = 2;
    
    /// <summary>
    /// Gets the regen limit bonus.
    /// - Bonus is applied to the Machine.MaxCharges
    /// - Bonus is affected by the player's selected AB test of regen limits (5 vs 10)
    /// </summary>
    /// <value>The regen limit bonus.</value>
    public int RegenLimitBonus { get; private set; }
    int m_level_bonus_counter;
    bool m_is_initialized = false;
    /// <summary>
    /// Read from PlayerPrefs once per process, then cached.
    /// </summary>
    static bool? s_legacy_regen_limit_system_enabled = null;
    NamedValueString m_level_bonus_sprite_name;
    
    int m_version = UNKNOWN_VERSION;
    
    public static bool IsLegacyRegenLimitSystemEnabled
    {
        get
        {
            if (s_legacy_regen_limit_system_enabled == null)
            {
                // A missing key defaults to the current value, so only a stored 0 counts as
                // legacy.
                s_legacy_regen_limit_system_enabled = PlayerPrefs.GetInt(LEGACY_REGEN_LIMIT_SYSTEM_PLAYER_PREF_KEY, CURRENT_REGEN_SYSTEM_SYSTEM_PLAYER_PREF_VALUE) == LEGACY_REGEN_LIMIT_SYSTEM_PLAYER_PREF_VALUE;          
            }

            return s_legacy_regen_limit_system_enabled.Value;
        }
    }

	void Awake()
	{
        m_level_bonus_sprite_name = NamedValueRegistry.Root.set_string("LevelBonusManager.LevelBonusSpriteName", string.Empty);
	}

    public void init()
    {
        // Guards against double subscription to the static events.
        if (m_is_initialized)
            return;
        
        // Loaded before subscribing, so listeners start from the restored bonus.
        load();

        MachineProxy.on_post_machine_set_event += on_post_machine_set_listener;
        Progression.on_level_change_event += on_level_change_listener;
        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;

        m_is_initialized = true;
    }

    void load()
    {
        // Any stored version other than 2 or unknown leaves RegenLimitBonus at 0.
        m_version = PlayerPrefs.GetInt(LEVEL_BONUS_MANAGER_VERSION_SAVE_KEY, UNKNOWN_VERSION);

        if (m_version == VERSION_2)
        {
            RegenLimitBonus = PlayerPrefs.GetInt(REGEN_LIMIT_BONUS_SAVE_KEY, 0);
        }
        else if (m_version == UNKNOWN_VERSION)
        {
            migrate_to_version_2();
        }
    }

    void save()
    {
        // The version key is written only during migration.
        PlayerPrefs.SetInt(REGEN_LIMIT_BONUS_SAVE_KEY, RegenLimitBonus);
    }

    void on_application_pause_listener(bool start_new_session_on_next_resume)
    {
        save();
    }

    void on_application_quit_listener()
    {
        save();
    }

    /// <summary>
    /// invoke bonus during level transition only, some bonuses like max charges cannot be awarded more than once, do not give them multiple times here
    /// </summary>
    void on_level_change_listener(int current_level, int previous_level)
    {
        int level_increase_amount = current_level - previous_level;

        //Level change comes from anywhere in this range in a bulk level up application (the cheat comes up here)
        //trigger the first exactly, but attempt all others
        if (level_increase_amount > 1)
        {
            int first_new_level = previous_level + 1;
            for (int new_level = first_new_level; new_level <= current_level; new_level++)
            {
                if (new_level == first_new_level)
                    give_level_bonus(true);
                else
                    give_level_bonus(false);

                cycle_level_bonus(new_level);
            }
        }
        else
        {
            // Also runs for zero or negative changes.
            give_level_bonus(true);
            cycle_level_bonus(current_level);
        }
    }

    void on_post_machine_set_listener(Machine machine)
    {
        // Re-derives the counter for the new machine's bonus list.
        cycle_level_bonus(MonoBehaviourSingleton<Progression>.Instance.CurrentLevel);
    }

    void cycle_level_bonus(int current_level)
    {
        if (MachineProxy.CurrentMachine == null)
            return;
        var ordered_level_up_bonuses = MachineProxy.CurrentMachine.OrderedLevelUpBonuses;

        // Needs current_level at least 1 and a non-empty list; with 5 bonuses, level 7 gives
        // (7-1)%5=1.
        m_level_bonus_counter = (current_level - 1) % ordered_level_up_bonuses.Count;

        m_level_bonus_sprite_name.Value = ordered_level_up_bonuses[m_level_bonus_counter].SpriteName;
    }

    void give_level_bonus(bool should_give_unconditionally)
    {
        if (MachineProxy.CurrentMachine == null)
            return;
        var ordered_level_up_bonuses = MachineProxy.CurrentMachine.OrderedLevelUpBonuses;
        if (!ordered_level_up_bonuses.is_index_valid(m_level_bonus_counter))
            return;
        ordered_level_up_bonuses[m_level_bonus_counter].give_bonus(should_give_unconditionally);
    }

    public void increment_regen_limit_bonus(int amount)
    {
        // Non-positive amounts are ignored, so the event fires only on a real increase.
        if (amount <= 0) return;
        int previous_regen_limit_bonus = RegenLimitBonus;
        // Not saved here; persisted on pause or quit.
        RegenLimitBonus += amount;
        if (on_regen_limit_bonus_increase_event != null)
            on_regen_limit_bonus_increase_event(RegenLimitBonus, previous_regen_limit_bonus);
    }

    void migrate_to_version_2()
    {
        if (IsLegacyRegenLimitSystemEnabled)
        {
            //2 regen charge limit increae bonus per machine - trigger every 5th level 2 times in 2.2.1
            RegenLimitBonus = calc_total_times_bonus_awarded_from_level(MonoBehaviourSingleton<Progression>.Instance.CurrentLevel, bonus_level_interval: 5, num_ordered_level_bonuses: 5);
        }
        else
        {
            //1 regen charge limit increae bonus per machine - trigger every 10th level once in 2.2.0
            RegenLimitBonus = calc_total_times_bonus_awarded_from_level(MonoBehaviourSingleton<Progression>.Instance.CurrentLevel, bonus_level_interval: 10, num_ordered_level_bonuses: 10);
        }

        // The version is written with the bonus, so the next load reads the saved value instead of
        // migrating again.
        PlayerPrefs.SetInt(LEVEL_BONUS_MANAGER_VERSION_SAVE_KEY, VERSION_2);
        save();
    }

    /// <summary>
    /// Calcs the total times bonus awarded from level.
    /// </summary>
    /// <returns>The total times bonus awarded from level.</returns>
    /// <param name="current_level">Current level.</param>
    /// <param name="bonus_level_interval">How many levels need to pass between LevelBonuses trigger checks in LevelBonusManager (5 or 10).</param>
    /// <param name="num_ordered_level_bonuses">How many LevelBonus are in a level cycle.</param>
    int calc_total_times_bonus_awarded_from_level(int current_level, int bonus_level_interval, int num_ordered_level_bonuses)
    {
        // Counts trigger levels strictly below current_level: interval 5 and level 17 give 5, 10
        // and 15, which is 3. Level 15 itself gives 2.
        int total = 0;

        //level numbers that will award the given bonus - start counting at the 1st number:
        for (int level_bonus_will_trigger = bonus_level_interval; level_bonus_will_trigger < current_level; level_bonus_will_trigger += num_ordered_level_bonuses)
            total++;

        return total;
    }
}

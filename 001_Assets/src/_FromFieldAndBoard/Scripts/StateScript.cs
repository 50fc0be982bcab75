using UnityEngine;
using System;

/// <summary>
/// Player state is kept in statics, so every instance shares the same values for the whole process.
/// </summary>
public class StateScript : MonoBehaviour
{
    private static bool s_loaded_player_spending_quota_complete = false;
    private static Progression s_progression_system;
    public static bool s_is_first_app_session = false;

    private static bool s_player_spending_quota_complete_legacy = false;
    private static bool s_are_new_player_values_loaded = false;

    private static bool s_is_new_player = false;

    public static DateTime StartupTime { get; private set; }

    public static bool IsFirstAppSession
    {
        get { return s_is_first_app_session; }
        private set { s_is_first_app_session = value; }
    }

    public static bool IsNewPlayer
    {
        get
        {
            // Load the PlayerPrefs values when IsNewPlayer is checked since we don't care about the state when the game doesn't launch
            if (!s_are_new_player_values_loaded) load_new_player_values();

            return s_is_new_player;
        }
        private set { s_is_new_player = value; }
    }

    public void init(Progression progression_system, Spawner spawner, CollectionsManager collections_manager)
    {
        s_progression_system = progression_system;

        load_new_player_values();

        // load_state must come first so the saved startup date is compared, not the default
        // DateTime.
        load_state();
        update_and_save_startup_time();

        SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
        SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
        SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
        SessionManager.OnNewSessionCleanUpEvent += on_new_session_clean_up_listener;
    }

    private void load_state()
    {
        StartupTime = TimeUtility.get_date_from_key("startup_date", default(DateTime));
        load_spending_quota_complete_legacy();
    }

    private static void load_new_player_values()
    {
        // This runs once per process, so later calls from init or from the IsNewPlayer getter keep
        // the first result.
        if (s_are_new_player_values_loaded) return;

        s_are_new_player_values_loaded = true;

        // Check if this is the player's first session.
        if (!PlayerPrefs.HasKey("logoff_time"))
        {
            // A player counts as new only when no "logoff_time" key has ever been saved.
            IsNewPlayer = true;
            IsFirstAppSession = true;
        }
    }

    private void on_application_quit_listener()
    {
        save();
    }

    private static void on_application_pause_listener(bool session_ending)
    {
        save();
    }

    private static void on_application_resume_listener(bool start_new_session)
    {
        update_and_save_startup_time();
    }

    private static void on_new_session_clean_up_listener()
    {
        // Only IsNewPlayer is cleared here. IsFirstAppSession keeps its value for the rest of the
        // process.
        IsNewPlayer = false;
    }

    private static void save()
    {
    
    }

    /// <summary>
    /// Only the first launch or resume of each calendar day is kept. Example: a start at 09:00 and
    /// a resume at 15:00 on the same day keep 09:00, and a resume at 08:00 the next day saves
    /// 08:00.
    /// </summary>
    private static void update_and_save_startup_time()
    {
        // Check if the startup time has rolled over to the next day and update it if so
        if (StartupTime.Date != DateTime.Today)
        {
            StartupTime = DateTime.Now;
            TimeUtility.save_date_with_key("startup_date", StartupTime);
        }
    }

    public static bool get_spending_quota_complete()
    {
        // The legacy flag is read once and cached, so later writes to "SpendingQuota" are not
        // seen.
        if (!s_loaded_player_spending_quota_complete) load_spending_quota_complete_legacy();

        // MadePurchaseEver should only go from false to true and not back, so this check will return true if they've ever made a purchase with the new version of the game, and determine completeness based on the legacy tracking if they haven't made a purchase with the new version
        return s_player_spending_quota_complete_legacy || IAPManager.Instance.MadePurchaseEver;
    }

    private static void load_spending_quota_complete_legacy()
    {
        if (s_loaded_player_spending_quota_complete) return;

        // Only a stored 1 counts as complete. A missing key or any other value counts as
        // incomplete.
        s_player_spending_quota_complete_legacy = PlayerPrefs.GetInt("SpendingQuota", 0) == 1;
        s_loaded_player_spending_quota_complete = true;
    }

    public void save_game_state()
    {
        s_progression_system.save();

        MonoBehaviourSingleton<ItemStorage>.Instance.save_collectables_on_field();
    }
}

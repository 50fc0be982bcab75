using UnityEngine;
using System.Text;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class Progression : MonoBehaviourSingleton<Progression>
{
	private const int XP_CAP_AT_ONE_MAX_LEVEL = 3;
	private const int XP_CAP_BEFORE_LEVEL_15 = 4;
	
	// for calculate levels to reach and current level using Version 1 of the equations
	private const int MAX_LEVEL_FOR_LINEAR_XP = 3;
	private const int LINEAR_XP_INCREMENT = 60;
	private const int DEFAULT_UNLOADED_INT_VALUE = -1;

	public const int MIN_LEVEL_15_XP_COIN = 5;
	public const int MIN_LEVEL_30_XP_COIN = 12;
	public const int MIN_LEVEL_50_XP_COIN = 18;
	public const int MIN_LEVEL_75_XP_COIN = 50;
	public const int MIN_LEVEL_100_XP_COIN = 75;
	public const int MIN_LEVEL_125_XP_COIN = 100;
	public const int MIN_LEVEL_150_XP_COIN = 125;
	public const int MIN_LEVEL_200_XP_COIN = 150;
	
	// we made a change to the total xp required to reach high levels, so this keeps
	// track of the version to use for that set of equations
	private const int VERSION_1 = 1;
	private const int VERSION_2 = 2;
	
	private const int XP_REQUIRED_FOR_FIRST_LEVEL = 40;
	
	private const float LEVEL_XP_INCREASE_INCREMENT = 60;
	private const float LEVEL_REQ_INCREASE_MULTIPLIER_VERSION_2 = 1.03f;
	
	
	private const int XP_REQUIRED_FOR_FIRST_LEVEL_VERSION_1 = 40;
	private const int XP_REQUIRED_FOR_FIRST_LEVEL_VERSION_1_IPAD = 50;
	private const float LEVEL_XP_INCREASE_INCREMENT_VERSION_1 = 80;
	private const float LEVEL_XP_INCREASE_INCREMENT_VERSION_1_IPAD = 110;
	private const float LEVEL_REQ_INCREASE_MULTIPLIER_VERSION_1 = 1.02f;
	private const float LEVEL_REQ_INCREASE_MULTIPLIER_VERSION_1_IPAD = 1.025f;
	
	private static int s_xp_required_for_first_level_version_1 = 40;
	private static float s_level_xp_increase_increment_version_1 = 80;
	private static float s_level_req_increase_multiplier_version_1 = 1.02f;

	private int m_previous_level_xp_requirement;
	
	// registered here
	private NamedValueInt m_current_xp;
	private NamedValueString m_current_xp_string;
	private NamedValueInt m_current_level;
	private NamedValueInt m_next_level_xp_requirement;
	private NamedValueFloat m_level_progress;
	private NamedValueInt m_level_progress_percentage;
	
    public int Version { get; set; }
    
    public int CurrentXP
    {
        get { return m_current_xp.Value; }
        private set
        {
            m_current_xp.Value = value;
            CurrentXPString = string.Format("{0:n0}", value);
            
        }
    }
	public string CurrentXPString
	{
		get { return m_current_xp_string.Value; }
		private set
		{
			m_current_xp_string.Value = value;
		}
	}

	public int CurrentLevel
	{
		get { return m_current_level.Value; }
		private set
		{
			m_current_level.Value = value;
		}
	}

	public int NextLevelXPRequirement
	{
		get { return m_next_level_xp_requirement.Value; }
		private set
		{
			m_next_level_xp_requirement.Value = value;
		}
	}

	public float LevelProgress
	{
		get { return m_level_progress.Value; }
		private set
		{
			m_level_progress.Value = value;
		}
	}

	public int LevelProgressPercentage
	{
		get { return m_level_progress_percentage.Value; }
		private set
		{
			m_level_progress_percentage.Value = value;
		}
	}

	// is it ok to say the game has started if the player has not loaded their xp yet?
	static private bool s_has_loaded_xp;
	static public bool HasLoadedXp { get { return s_has_loaded_xp; } private set { s_has_loaded_xp = value; } }

	
	public static event System.Action<int, int> on_level_change_event;	//  new_level, old_level
	public static event System.Action<int, int> on_xp_changed_event; 	// new_totoal_xp, delta
	
	private void Awake()
	{
		Instance = this;
		m_current_xp = NamedValueRegistry.Root.set_int("Progression.CurrentXP", DEFAULT_UNLOADED_INT_VALUE);
		m_current_xp_string = NamedValueRegistry.Root.set_string("Progression.CurrentXPString", string.Empty);
		m_level_progress = NamedValueRegistry.Root.set_float("Progression.LevelProgress", 0.0f);
		m_level_progress_percentage = NamedValueRegistry.Root.set_int("Progression.LevelProgressPercentage", 0);
		m_current_level = NamedValueRegistry.Root.set_int("Progression.CurrentLevel", DEFAULT_UNLOADED_INT_VALUE);
		m_next_level_xp_requirement = NamedValueRegistry.Root.set_int("Progression.NextLevelXPRequirement", 0);
	}

    public void init(PopupManager popup_manager)
    {
        NextLevelXPRequirement = XP_REQUIRED_FOR_FIRST_LEVEL;
    	load();
		recalculate_current_level_progress();
    }
	
	private void recalculate_current_level_progress()
	{
		// this progress shows increase towards next level of XP
		int next_level_range = NextLevelXPRequirement - m_previous_level_xp_requirement;
		if (next_level_range != 0) 
		{
			LevelProgress = (CurrentXP - m_previous_level_xp_requirement) / (float) next_level_range;
			LevelProgressPercentage = Mathf.FloorToInt(LevelProgress * 100.0f);
		}
    }

	/// <summary>
	/// given xp for a level, determine how much xp should be granted this level, limited on
	/// when the player is at very low levels
	/// </summary>
	public int apply_xp_cap_for_early_levels(int xp)
	{
		if (xp < 1) { return 0; }				// part of the XP cap is disallowing any xp to be allocated below 1 xp "per level"

		if (CurrentLevel <= XP_CAP_AT_ONE_MAX_LEVEL)
		{
			return 1;
		}
		
		if (CurrentLevel < 15)
		{
			return Mathf.Min(xp, XP_CAP_BEFORE_LEVEL_15);
		}
		return xp;
	}

	public void add_xp(int delta, bool use_xp_cap)
	{
		if (use_xp_cap)
		{
			delta = apply_xp_cap_for_early_levels(delta);
		}
		
		int previous_level = CurrentLevel;
		CurrentXP += delta;
		if(on_xp_changed_event != null)
		{
			on_xp_changed_event(CurrentXP, delta);
		}
        while (CurrentXP >= NextLevelXPRequirement)
        {
            level_up();
        }
        if (CurrentLevel != previous_level)
		{
			save();
            if(on_level_change_event != null)
            {
                on_level_change_event(CurrentLevel, previous_level);
            }
        }
		recalculate_current_level_progress();
    }
    
    private void determine_platform_specific_values_version_1()
    {
        switch (Platforms.platform)
        {
            case Platform.iOS:
            case Platform.Android:
            {
                s_xp_required_for_first_level_version_1 = XP_REQUIRED_FOR_FIRST_LEVEL_VERSION_1;
                s_level_xp_increase_increment_version_1 = LEVEL_XP_INCREASE_INCREMENT_VERSION_1;
                s_level_req_increase_multiplier_version_1 = LEVEL_REQ_INCREASE_MULTIPLIER_VERSION_1;
                break;
            }
            case Platform.OSX:
            {
                s_xp_required_for_first_level_version_1 = XP_REQUIRED_FOR_FIRST_LEVEL_VERSION_1_IPAD;
                s_level_xp_increase_increment_version_1 = LEVEL_XP_INCREASE_INCREMENT_VERSION_1_IPAD;
                s_level_req_increase_multiplier_version_1 = LEVEL_REQ_INCREASE_MULTIPLIER_VERSION_1_IPAD;
                break;
            }
            default:
            {
                break;
            }
        }
    }
	
	/// <summary>
	/// Determines current level, and adds that xp level to the current xp
	/// </summary>
	private void calc_level_and_level_requirements_version_1(int xp)
	{
        m_previous_level_xp_requirement = 0;
        determine_platform_specific_values_version_1();
		NextLevelXPRequirement = s_xp_required_for_first_level_version_1;
		
        for (int i = 1; i <= MAX_LEVEL_FOR_LINEAR_XP; ++i)
        {
            if (xp < NextLevelXPRequirement)
            {
                CurrentLevel = i;
                return;
            }
            m_previous_level_xp_requirement = NextLevelXPRequirement;
            NextLevelXPRequirement += LINEAR_XP_INCREMENT;
        }		

        int level = MAX_LEVEL_FOR_LINEAR_XP + 1;
        while (xp >= NextLevelXPRequirement)
        {
            m_previous_level_xp_requirement = NextLevelXPRequirement;
            NextLevelXPRequirement = 
                Mathf.CeilToInt(NextLevelXPRequirement * s_level_req_increase_multiplier_version_1 + s_level_xp_increase_increment_version_1);
            ++level;
        }
        CurrentLevel = level;
    }

    /// <summary>
    /// Determines how much xp is actually needed to reach the next level from a certain level, xp
    /// </summary>
    /// <param name="level">    The level. </param>
    /// <param name="xp_at_level_start">    Level 2 should have xp_at_level_start = 40 (the first level).</param>
    private int calc_xp_to_reach_next_level(int level, int xp_at_level_start, int version_number)
    {
        if (level == 1)
        {
            return get_value_for_version(version_number, 
                                           s_xp_required_for_first_level_version_1, 
                                           XP_REQUIRED_FOR_FIRST_LEVEL);
        }            

        if (level <= 4)
        {
            return LINEAR_XP_INCREMENT;
        }
        
        float level_req_increase_multiplier = get_value_for_version(version_number,
                                                                      s_level_req_increase_multiplier_version_1,
                                                                      LEVEL_REQ_INCREASE_MULTIPLIER_VERSION_2);
		float level_xp_increase_increment = get_value_for_version(version_number,
                                                                    s_level_xp_increase_increment_version_1,
																	LEVEL_XP_INCREASE_INCREMENT);
        
		return Mathf.CeilToInt(xp_at_level_start * level_req_increase_multiplier + level_xp_increase_increment) - xp_at_level_start;
    }
    
    private T get_value_for_version<T>(int version_number, T version_1_value, T version_2_value)
    {
        return (version_number == VERSION_1 ? version_1_value : version_2_value);
    }
	
	private void calc_xp_requirements_from_level()
	{
        m_previous_level_xp_requirement = NextLevelXPRequirement;
        NextLevelXPRequirement = 
                    m_previous_level_xp_requirement + calc_xp_to_reach_next_level(CurrentLevel,
                                                                                   m_previous_level_xp_requirement,
                                                                                   Version);
    }

	private void level_up()
	{
		++CurrentLevel;
		recalculate_current_level_progress();
		calc_xp_requirements_from_level();
    }

	private void load()
	{
		if (HasLoadedXp) { return; }

		CurrentXP = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerXp), 0);

		bool has_saved_level = PlayerPrefs.HasKey(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerLevel));
		
		if (has_saved_level)
		{
			CurrentLevel = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerLevel), DEFAULT_UNLOADED_INT_VALUE);
			m_previous_level_xp_requirement = PlayerPrefs.GetInt(
                GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerPrevLevelXp), DEFAULT_UNLOADED_INT_VALUE);
			NextLevelXPRequirement = PlayerPrefs.GetInt(
                GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerNextLevelXp), DEFAULT_UNLOADED_INT_VALUE);
			
			// you can never be level 0, so if these were unloaded, then we should regenerate these data
			// this is a protection against US-4782
			if (CurrentLevel == DEFAULT_UNLOADED_INT_VALUE ||
				m_previous_level_xp_requirement == DEFAULT_UNLOADED_INT_VALUE ||
			 	NextLevelXPRequirement == DEFAULT_UNLOADED_INT_VALUE)
			{
                calc_level_and_level_requirements_version_1(CurrentXP);
			}
		}
		else if (CurrentXP == 0) // may not have saved level due to never gained XP; base values are for that
		{
			CurrentLevel = 1;
			m_previous_level_xp_requirement = 0;
			NextLevelXPRequirement = XP_REQUIRED_FOR_FIRST_LEVEL;
		}
        else
        {
			// We use version 1 here because there was an unfortunate bug where
			// players launching the game for the first time after the first release
			// would have levels computed using Version 1 and they'd never have this
			// computed, and calculations would go haywire
            calc_level_and_level_requirements_version_1(CurrentXP);
        }
		
		// save for future use - from now, no more versions after this
		// this is for a rollback extension where some players are logged in
		// but max level has been reached - they need to always work with the
		// same series of equations 
        Version = VERSION_2;
		HasLoadedXp = true;
	}

	// don't call this by itself,  it should be called after on_xp_changed_event, or add_xp
	public void save()
	{
		if (!HasLoadedXp) { return; }

        // prevent saving of invalid xp, a consequence of US-4782
        if (CurrentXP < 0)
        {
            CurrentXP = 0;
        }
        
        int saved_xp = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerXp), 0);
        if (saved_xp < 0)
        {
            saved_xp = 0;
        }

        // prevent saving over something that is greater
        if (CurrentXP < saved_xp)
        {
            return;
        }

        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerXp), CurrentXP);
		PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerLevel), CurrentLevel);
		PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerPrevLevelXp), m_previous_level_xp_requirement);
		PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.PlayerNextLevelXp), NextLevelXPRequirement);	
   }	
	
	#region Debug
	
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_increase_level(uint num_levels)
    {
        for (uint i = 0; i < num_levels; ++i)
        {
        }
    }

    [System.Diagnostics.Conditional("DEBUG")]
    private void debug_increase_level()
    {
        int progression_needed = NextLevelXPRequirement - CurrentXP;
        add_xp(progression_needed, false);
    }
	
	// used by debug_print_xp_for_levels - don't use elsewhere
	private int debug_calc_xp_to_reach_level_version_1(int level)
	{
        int level_beyond_linear_progression = Mathf.Max(0, Mathf.Min(level - 2, MAX_LEVEL_FOR_LINEAR_XP));
        int level_beyond_first_rnd_progression = Mathf.Max(0, (level - 3) - 2);
		
        int total_xp = 0;
        if (level > 1) total_xp += s_xp_required_for_first_level_version_1;
        total_xp += level_beyond_linear_progression * LINEAR_XP_INCREMENT;
        
        while (level_beyond_first_rnd_progression > 0)
        {
            total_xp = Mathf.CeilToInt(total_xp * s_level_req_increase_multiplier_version_1 + s_level_xp_increase_increment_version_1);
            --level_beyond_first_rnd_progression;						
        }
		
		return total_xp;
    }

	[System.Diagnostics.Conditional("DEBUG")]
    private void debug_print_xp_for_levels(int level_to_calculate_up_to)
    {
        determine_platform_specific_values_version_1();
        StringBuilder result = new StringBuilder();
        result.Append("Progression levels: " + Platforms.platform + "\n");
        
        int total_xp = 0;
        int prev_total_xp = 0;
        
        for (int i = 1; i <= level_to_calculate_up_to; ++i)
        {
            int total_xp_to_reach_level = debug_calc_xp_to_reach_level_version_1(i);
            
            result.Append(string.Format("V1: XP to reach level {0:D3}:  {1:D5}\n", 
                i, total_xp_to_reach_level));
            
            result.Append(string.Format("V1: XP to reach next level: {0:D5}\n", calc_xp_to_reach_next_level(i, total_xp_to_reach_level, VERSION_1)));
                                            
            total_xp += calc_xp_to_reach_next_level(i, prev_total_xp, VERSION_2);
            result.Append(string.Format("V2: XP to reach level {0:D3}:  {1:D5}\n", 
                i, prev_total_xp));
            
            result.Append(string.Format("V2: XP to reach next level: {0:D5}\n", total_xp - prev_total_xp));
            result.Append("\n");
        }
        
        Debug.LogWarning(result.ToString());
    }
	#endregion
}

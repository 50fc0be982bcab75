using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Singleton that holds the player's Game Center opt-in and gates achievement updates on
/// authentication. Awake assigns the instance.
/// </summary>
public class GameCenterScript : MonoBehaviourSingleton<GameCenterScript> 
{
	#region Player Prefs Keys
	/// <summary>
	/// Stored as 1 for enabled or 0 for disabled, and a missing key means disabled.
	/// </summary>
	private const string GAME_CENTER_ENABLED_PLAYER_PREF_KEY = "gc_on";
	#endregion

    private bool m_player_authenticated = false;

    private BonusSystem m_bonus_system;

	private GameCenterItemHandler m_game_center_item_handler;

    /// <summary>
    /// Whether or not game center is enabled by the player.
    /// </summary>
    private bool m_game_center_enabled;
	
	// Use this for initialization
	void Awake () 
    {
        Instance = this;
	}

	/// <summary>
	/// Initialize the Gamecenter manager.
	/// </summary>
	/// <param name='bonus_system'>
	/// Bonus System.
	/// </param>
	/// <param name='game_center_item_handler'>
	/// Game center item handler.
	/// </param>
	/// <param name='progression'>
	/// Progression for the game.
	/// </param>
    public void init(BonusSystem bonus_system, GameCenterItemHandler game_center_item_handler, Progression progression)
	{
        m_bonus_system = bonus_system;
		m_game_center_item_handler = game_center_item_handler;
		
		// Each init call subscribes again, so init must run only once or the pause listener fires
		// multiple times.
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		
		m_game_center_enabled = (PlayerPrefs.GetInt(GAME_CENTER_ENABLED_PLAYER_PREF_KEY, 0) == 1);
		
        // Startup authentication happens only on iPad, even though the enabled flag is read on
        // every platform.
        if (m_game_center_enabled == true && Platforms.platform == Platform.IPad)
        {
            authenticate_player();
        }
	}
	
	/// <summary>
	/// Toggles whether or not player's will be receiving awards for achievements and scores to game center
	/// </summary>
	public void toggle_game_center_enabled_state()
	{
		set_game_center_enabled_state(!m_game_center_enabled);
	}
	
	/// <summary>
	/// Sets the state of the game center enabled.
	/// </summary>
	/// <param name='state_in'>
	/// True (enable game center), or false (disable game center).
	/// </param>
	public void set_game_center_enabled_state(bool state_in)
	{
		// Changing the setting needs a connection. When offline the request is dropped, and both
		// the flag and the stored pref stay as they were.
		if (NetworkStateManager.isConnected == false)
		{
			StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
			return;
		}

		m_game_center_enabled = state_in;
		
		PlayerPrefs.SetInt(GAME_CENTER_ENABLED_PLAYER_PREF_KEY, m_game_center_enabled ? 1 : 0);
		
		if (m_game_center_enabled)
		{
			// Authentication is skipped when the player is already authenticated.
			if (m_player_authenticated == false)
			{
                authenticate_player();
			}
		}
		else
		{
			// Disabling only rewrites the pref. Nothing is signed out now, so the change applies
			// after a restart.
			StatusMessage.show_message("Restart for this setting to take effect.", 3.0f);
		}
	}
	
	/// <summary>
	/// Updating Game Center Achievements to the most up to date status on the server
	/// </summary>
	private void update_game_center_achievements()
	{
		// Can't post to game center if player hasn't authenticated yet.
		if (m_player_authenticated == false)
		{
			return;
		}

        init_achievements();
	}
	
	private void init_achievements()
	{
	}

	private void authenticate_player()
	{
	}
	
	private void reset_achievements()
	{
	}
	
	#region Game Center Specific Achievement Tracking
	/// <summary>
	/// Updates the coin achievements.
	/// </summary>
	/// <param name='gc_objs_collected'>
	/// Gc objecst in collection.
	/// </param>
	/// <param name='initial_update'>
	/// Initial update.
	/// </param>
	public void updateCoinAchievements(int gc_objs_collected, bool initial_update)
	{
	}

	/// <summary>
	/// Counts the owned and max level prizes for the prize achievements
	/// </summary>
	public void updatePrizeAchievements(bool initial_update)
	{
		// Prize achievements are only tracked on iPad.
		if (Platforms.platform != Platform.IPad)
		{
			return;
		}
		
		// Can't post to game center if player hasn't authenticated yet.
		if (m_player_authenticated == false)
		{
			return;
		}
		
		double num_max_level_prizes = 0;
		double num_owned_prizes = 0;

		// A prize counts as owned at level 1 or higher and as max level at 6 or higher, so a level
		// 6 prize adds one to both counts. Eleven prizes are checked.
		if (m_bonus_system.CoinRegenRateOne.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.CoinRegenRateOne.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}

		if (m_bonus_system.BarrierDuration.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.BarrierDuration.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}
		
		if (m_bonus_system.SpecialCoinReward.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.SpecialCoinReward.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}

		if (m_bonus_system.SpecialDropFrequencyModifier.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.SpecialDropFrequencyModifier.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}

		if (m_bonus_system.SaveFromGutter.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.SaveFromGutter.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}

		if (m_bonus_system.CoinRegenLimitOne.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.CoinRegenLimitOne.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}

		if (m_bonus_system.CoinShower.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.CoinShower.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}

		if (m_bonus_system.XpBonusOne.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.XpBonusOne.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}

		if (m_bonus_system.GiantCoinReward.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.GiantCoinReward.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}

		if (m_bonus_system.ChanceToChangeBasicToSilverOnLanding.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.ChanceToChangeBasicToSilverOnLanding.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}

		if (m_bonus_system.ExtraCoinsAfterGiantBonus.Level > 0)
		{
			num_owned_prizes++;
			if (m_bonus_system.ExtraCoinsAfterGiantBonus.Level >= 6)
			{
				num_max_level_prizes++;
			}
		}
	}
	#endregion

    /// <summary>
    /// Sets the different leaderboard ids.
    /// </summary>
    private void set_ids()
    {
    }
	
	/// <summary>
	/// Send player scores to game center
	/// </summary>
	private void post_scores()
	{
	}
	
	private void on_application_pause_listener(bool session_ending)
	{
	}
}

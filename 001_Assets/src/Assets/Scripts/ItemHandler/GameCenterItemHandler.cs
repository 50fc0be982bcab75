/*
 * Counts collected objects, keeps the total in PlayerPrefs, shows a status message and reports the
 * total to GameCenterScript. When the new total lands exactly on a threshold, it plays a sound,
 * shows an unlock message and grants 10 coins through the CoinManager. init must run before any
 * collection, because it stores that CoinManager and, on iOS, loads the saved count.
 */
using System.Collections;
using UnityEngine;

public class GameCenterItemHandler : MonoBehaviourSingleton<GameCenterItemHandler>
{
	// ========================================
	// PRIVATE STUFF
	
    private const string GAME_CENTER_REWARD_COLLECTED_MESSAGE		= " GC Coins Collected";
	private const string GAME_CENTER_OBJ_COLLECTED_SAVE_KEY 	    = "gc_obj_collected";

    /// <summary>
    /// Thresholds are matched exactly. A total of 50 unlocks, but 51 does not.
    /// </summary>
    private static readonly int[] GAME_CENTER_ACHIEVEMENT_LEVELS =
    {
        5,
        10,
        50,
        100,
        200,
        300,
        400,
        500
    };
	
	private const float REWARD_MESSAGE_DURATION = 1.2f;
    private const float ACHIEVEMENT_UNLOCKED_DURATION_A = 2.0f;
    private const float ACHIEVEMENT_UNLOCKED_DURATION_B = 1.0f;
	
	private int m_game_center_objects_collected;

	private CoinManager m_coin_manager;
	
	// ========================================
	// PUBLIC STUFF

	public int GameCenterObjectsCollected { get { return m_game_center_objects_collected; } }

	void Awake()
	{
		Instance = this;
	}

	public void init(CoinManager coin_manager)
	{
		if (Platforms.platform == Platform.iOS)
		{
            // On other platforms the count starts at 0 on every run, even though each collection
            // still writes it to PlayerPrefs.
            m_game_center_objects_collected = PlayerPrefs.GetInt(GAME_CENTER_OBJ_COLLECTED_SAVE_KEY, 0);
		}
		
		m_coin_manager = coin_manager;
	}
	
	public void game_center_object_recieved()
    {
        StartCoroutine(game_center_object_received_coroutine());
    }

    IEnumerator game_center_object_received_coroutine()
    {
        // Incrementing and saving before the message means the message shows the new total. For
        // example, going from 4 to 5 shows "5 GC Coins Collected".
        ++m_game_center_objects_collected;
        PlayerPrefs.SetInt(GAME_CENTER_OBJ_COLLECTED_SAVE_KEY, m_game_center_objects_collected);
        StatusMessage.show_message(m_game_center_objects_collected + GAME_CENTER_REWARD_COLLECTED_MESSAGE, REWARD_MESSAGE_DURATION);
		MonoBehaviourSingleton<GameCenterScript>.Instance.updateCoinAchievements(m_game_center_objects_collected, false);
		yield return new WaitForSeconds(REWARD_MESSAGE_DURATION);
		
		// The check runs after the wait, so the unlock message follows the collected message
		// instead of replacing it straight away.
		if (game_center_coin_achievement_reached())
        {
            MonoBehaviourSingleton<Sound>.Instance.play_sfx(Sound.SoundFX.PrizeReceived);
            StatusMessage.show_message("Achievement Unlocked!", 3.0f);
			// The coins arrive 2 seconds into the 3-second unlock message. The trailing 1-second
			// wait only ends the coroutine later.
			yield return new WaitForSeconds(ACHIEVEMENT_UNLOCKED_DURATION_A);
			apply_coin_award(10);
			yield return new WaitForSeconds(ACHIEVEMENT_UNLOCKED_DURATION_B);
        }
    }

	void apply_coin_award(int amount)
	{
		m_coin_manager.add_coin_to_player(amount, PlayerResourceChangeSource.GameCenter);
	}

	bool game_center_coin_achievement_reached()
	{
		for (int i = 0; i < GAME_CENTER_ACHIEVEMENT_LEVELS.Length; ++i)
		{
			if (m_game_center_objects_collected == GAME_CENTER_ACHIEVEMENT_LEVELS[i])
			{
				return true;
			}
		}
		
		return false;
	}
}

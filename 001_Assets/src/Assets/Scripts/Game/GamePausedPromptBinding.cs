using UnityEngine;

/// <summary>
/// Handles the game paused prompt logic.
/// </summary>
public class GamePausedPromptBinding : MonoBehaviour
{
    private float m_pause_start;
    /// <summary>
    /// Used only if activate is never called.
    /// </summary>
    private float m_num_seconds_delay = 0.25f;
    private static GameSpeed s_game_speed = null;

    /// <summary>
    /// Activates the prompt.
    /// </summary>
    public void activate(float pause_start, float num_seconds_delay)
    {
        m_pause_start = pause_start;
        m_num_seconds_delay = num_seconds_delay;
    }

    /// <summary>
    /// Saves off the game speed object.
    /// </summary>
    public static void init(GameSpeed game_speed)
    {
        // Must run before a click can resume the game.
        s_game_speed = game_speed;
    }

    /// <summary>
    /// Resumes the game.
    /// </summary>
    private void OnClick()
    {
        //Only if a particular amount of time has passed from the start of the prompt.
        if (Time.realtimeSinceStartup - m_pause_start >= m_num_seconds_delay)
        {
            s_game_speed.resume_default_game_speed();
            // Hides the prompt after the game speed is restored.
            gameObject.SetActive(false);
        }
    }
}

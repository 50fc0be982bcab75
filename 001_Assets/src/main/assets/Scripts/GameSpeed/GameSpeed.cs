/*
 * Picks a time scale from the platform and the performance level, then applies it to Unity's
 * Time.timeScale and sets Time.fixedDeltaTime. The speed is kept in a static field, so every
 * instance shares it. Call init before resume_default_game_speed; otherwise resume restores 1.0.
 */
using UnityEngine;

public class GameSpeed
{
    private const float DEFAULT_GAME_SPEED = 1.0f;

    private static float s_game_speed = DEFAULT_GAME_SPEED;

    public float Speed
    {
        get { return s_game_speed; }
        set { s_game_speed = value; }
    }

    public void init()
    {
        init_game_speed_based_on_device();
    }

    public void resume_default_game_speed()
    {
        Time.timeScale = Speed;
    }

    private void init_game_speed_based_on_device()
    {
        // If quality level is 2, run slower
        int quality = Utility.get_performance_level();

        // Other platforms, and quality levels other than 2, get 0.9. For example, Android at
        // quality 1 also gives 0.9.
        float default_game_speed = 0.9f;

        if (Platforms.platform == Platform.Android)
        {
            if (quality == 2) default_game_speed = 0.85f;
            else default_game_speed = 0.9f;
        }
        else if (Platforms.platform == Platform.iOS)
        {
            if (quality == 2) default_game_speed = 0.81f;
            else default_game_speed = 0.9f;
        }

        Speed = default_game_speed;
        Time.timeScale = default_game_speed;
        Time.fixedDeltaTime = ABVariables.FIXED_DELTA_TIME.Value;
    }
}

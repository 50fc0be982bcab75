/*
 * Simulates screen taps on the main screen in debug builds to drop coins. Setting Mode turns
 * player redirects off in TutorialPopup and PuzzleManagerUI. Random mode taps a random spot inside
 * a screen-fraction rectangle after a random delay. Intelligent mode taps six preset spots on
 * consecutive frames, then waits for the plow to fully extend before starting the next burst.
 */
using UnityEngine;
using System;

public class AutoCoinDropper : MonoBehaviour 
{
	public enum DropMode
    {
        Off,
        Random,
        Intelligent
    }

    [SerializeField] private float m_x_min = 0.232f;
    [SerializeField] private float m_x_max = 0.765f;
    [SerializeField] private float m_y_min = 0.662f;
    [SerializeField] private float m_y_max = 0.830f;
    [SerializeField] private float m_min_delay = 0.1f;
    [SerializeField] private float m_max_delay = 0.5f;
    [SerializeField] private float m_intellegent_drop_plow_delay = 0.8f;

    [SerializeField] private Vector2[] m_intellegent_drop_touch_positions = new Vector2[] {
        new Vector2(0.375f,0.71f), new Vector2(0.500f,0.71f), new Vector2(0.625f,0.71f),
        new Vector2(0.375f,0.65f), new Vector2(0.500f,0.65f), new Vector2(0.625f,0.65f),
    };
	
	private float m_next_drop_time = 0.0f;
	private Vector2 m_touch_position = MathHelper.VECTOR2_ZERO;
    private int m_touch_index = 0;
    private DropMode m_mode = DropMode.Off;

    public DropMode Mode
    {
        get{return m_mode;}
        set
        {
            // Returning when the mode is unchanged keeps the plow handler from being subscribed
            // twice.
            if(m_mode == value)
            {
                return;
            }
            m_mode = value;
            bool ignore = m_mode != DropMode.Off;
            MonoBehaviourSingleton<TutorialPopup>.Instance.IgnorePlayerRedirects = ignore;
            PuzzleManagerUI.IgnorePlayerRedirects = ignore;
            if(m_mode == DropMode.Intelligent)
            {
                // Don't drop yet. Drop when plow is moving.
                m_next_drop_time = float.MaxValue;
                // Drops stay parked at float.MaxValue until the plow listener sets a real time.
                Plow.on_plow_fully_extended_event += on_plow_fully_extended_listener;
            }
            else
            {
                // Drop now.
                m_next_drop_time = 0.0f;
                Plow.on_plow_fully_extended_event -= on_plow_fully_extended_listener;
            }
        }
    }

	private void Update() 
	{
        if(!Debug.isDebugBuild)
        {
            return;
        }
		if (
			Menus.CurrentScreen == ScreenType.Main &&
			Time.time >= m_next_drop_time)
		{
            switch(Mode)
            {
                // Off returns before the simulated touch, so no tap happens.
                case DropMode.Off: return;
                case DropMode.Random: update_random(); break;
                case DropMode.Intelligent: update_intelligent(); break;
            }
			
			// A Began followed by an Ended in the same frame makes a single tap at the chosen
			// pixel position.
			InputManager.simulate_touch(m_touch_position, TouchPhase.Began);
			InputManager.simulate_touch(m_touch_position, TouchPhase.Ended);
		}
	}

    private void update_random()
    {
        float time = Time.time;
        m_next_drop_time = time + UnityEngine.Random.Range(m_min_delay, m_max_delay);		
        float x_position = UnityEngine.Random.Range(m_x_min, m_x_max);
        float y_position = UnityEngine.Random.Range(m_y_min, m_y_max);
        // Fractions become pixels; on a 1080-wide screen, x falls between about 251 and 826.
        m_touch_position.Set(x_position * Screen.width, y_position * Screen.height);
    }

    private void update_intelligent()
    {
        // For example, (0.375, 0.71) on a 1080x1920 screen gives (405, 1363.2).
        float x_position = m_intellegent_drop_touch_positions[m_touch_index].x * Screen.width;
        float y_position = m_intellegent_drop_touch_positions[m_touch_index].y * Screen.height;
        m_touch_position.Set(x_position, y_position);
		m_touch_index++;
        // After the sixth spot the index wraps to 0 and drops park. Otherwise, a next time of 0
        // fires the next spot on the following frame.
        if(m_touch_index >= m_intellegent_drop_touch_positions.Length)
        {
            m_touch_index = 0;
            m_next_drop_time = float.MaxValue;
        }
        else
        {
            m_next_drop_time = 0;
        }
    }

    private void on_plow_fully_extended_listener()
    {
        // The listener acts only while parked, so a plow extension during a burst does not
        // reschedule it.
        if(m_next_drop_time != float.MaxValue)
        {
            return;
        }
        float drop_time = Time.time + m_intellegent_drop_plow_delay;
        // For example, at Time.time 10 with the 0.8 delay the drop is due at 10.8. If
        // NextFullIndicatorsTime is 11, this extension is skipped and the next one is awaited.
        if(drop_time < MonoBehaviourSingleton<CoinDropLimiter>.Instance.NextFullIndicatorsTime)
        {
            return;
        }
        m_next_drop_time = drop_time;
    }
}

/*
 * Moves a pit collider horizontally once, at init, according to device type, performance level,
 * player level and unlocked bonuses. On iPhone it applies one fixed translate_x for performance
 * levels 1 to 3 and nothing otherwise. On iPad it always applies the reduced-loss offset, then
 * above level 6 applies a second offset computed from the bonus count. Other platforms keep the
 * collider where it was placed. Awake must run before init, because the setup uses the cached
 * transform.
 */
using UnityEngine;

public class PitCollider : MonoBehaviour
{
    private Transform m_cached_transform;

    private BonusSystem m_bonus_system;

    // position as percentage of screen width from center
    private const float REDUCED_PRIZE_LOSS_PIT_COLLIDER_POSITION_X = -0.101048f;
    private const float NORMAL_PIT_COLLIDER_BASE_POSITION_X = 0.08f;
    private const float NORMAL_PIT_COLLIDER_POSITION_X_MULTIPLIER = 0.012f;
    private const float NORMAL_PIT_COLLIDER_MAX_POSITION_X = 0.100f;

    private const int REDUCED_PRIZE_LOSS_PIT_COLLIDER_MAX_PLAYER_LEVEL = 6;
    
    private Progression m_progression;
    
    private void Awake()
    {
        m_cached_transform = gameObject.transform;
    }
    
    /// <summary>
    /// Stores both references before the iPad branch reads them.
    /// </summary>
    public void init(BonusSystem bonus_system, Progression progression)
    {
        m_bonus_system = bonus_system;
        m_progression = progression;
        if (Platforms.platform == Platform.ios_iphone)
        {
            setup_pit_collider_position_iphone();
        }
        else if (Platforms.platform == Platform.ios_ipad)
        {
            setup_pit_collider_position_ipad();
        }
    }

    private void setup_pit_collider_position_iphone()
    {
        if (Utility.get_performance_level() == 1)
        {
            m_cached_transform.translate_x(-0.075f);
        }
        else if (Utility.get_performance_level() == 2)
        {
            m_cached_transform.translate_x(-0.045f);
        }
        else if (Utility.get_performance_level() == 3)
        {
            m_cached_transform.translate_x(-0.025f);
        }
    }

    private void setup_pit_collider_position_ipad()
    {
        m_cached_transform.translate_x(REDUCED_PRIZE_LOSS_PIT_COLLIDER_POSITION_X);
        // Levels up to 6 keep only the reduced-loss offset.
        if (m_progression.CurrentLevel > REDUCED_PRIZE_LOSS_PIT_COLLIDER_MAX_PLAYER_LEVEL)
        {
            // With 3 bonuses at performance level 3, the count becomes 4, giving 0.08 minus 0.048,
            // which is 0.032; 7 bonuses at that level give -0.016, which is clamped to 0.
            float custom_position_x = NORMAL_PIT_COLLIDER_BASE_POSITION_X;
            float num_bonuses_enabled = m_bonus_system.NumBonusesUnlocked;
            if (Utility.get_performance_level() == 3)
            {
                num_bonuses_enabled += 1;
            }
            custom_position_x -= (NORMAL_PIT_COLLIDER_POSITION_X_MULTIPLIER * num_bonuses_enabled);
            custom_position_x = Mathf.Clamp(custom_position_x, 0F, NORMAL_PIT_COLLIDER_MAX_POSITION_X);
            m_cached_transform.translate_x(custom_position_x);
        }
    }
}

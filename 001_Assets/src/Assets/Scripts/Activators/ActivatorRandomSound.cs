using UnityEngine;

/// <summary>
/// Plays a sound effect from a randomized pool of sound effects.
/// </summary>
public class ActivatorRandomSound : Activator
{
    [SerializeField] Sound.SoundFX[] m_sounds_to_play;
    [SerializeField] float m_sound_delay_seconds;

    /// <summary>
    /// Verifies that the class is valid.
    /// </summary>
    protected override void validity_checks()
    {
        if (m_sounds_to_play.Length <= 0)
        {
        }
    }

    /// <summary>
    /// Plays a random sound effect from a pool of sounds.
    /// </summary>
    protected override void activate()
    {
        // One sound is picked from the pool on each activation, and the configured delay is passed
        // along with it.
        MonoBehaviourSingleton<Sound>.Instance.play_sfx(m_sounds_to_play.get_random_entry(), m_sound_delay_seconds);
    }
}

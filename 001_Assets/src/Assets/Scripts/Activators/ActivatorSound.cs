using UnityEngine;

/// <summary>
/// Plays a sound when activated.
/// </summary>
public class ActivatorSound : Activator
{
    [SerializeField] Sound.SoundFX m_sound_to_play = Sound.SoundFX.None;
    [SerializeField] float m_sound_volume_scale = 1.0f;
    [SerializeField] float m_sound_delay_seconds;

    /// <summary>
    /// Verifies that the class is valid.
    /// </summary>
    protected override void validity_checks()
    {
        if (m_sound_to_play == Sound.SoundFX.None)
        {
        }
    }

    /// <summary>
    /// Plays the sound effect when activated.
    /// </summary>
    protected override void activate()
    {
        // Delay and volume scale are passed through unchanged. With the defaults the effect plays
        // at once at scale 1.
        MonoBehaviourSingleton<Sound>.Instance.play_sfx(m_sound_to_play, m_sound_delay_seconds, m_sound_volume_scale);
    }
}

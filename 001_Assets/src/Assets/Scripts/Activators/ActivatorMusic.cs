/*
 * Hands its serialized music data to the shared Sound instance's play_music each time the
 * activator fires.
 */
using UnityEngine;

public class ActivatorMusic : Activator
{
    [SerializeField] private Sound.SerializableMusicData m_music_data;

    protected override void validity_checks()
    {
        if (!m_music_data.IsValid)
        {
        }
    }

    protected override void activate()
    {
        MonoBehaviourSingleton<Sound>.Instance.play_music(m_music_data);
    }
}

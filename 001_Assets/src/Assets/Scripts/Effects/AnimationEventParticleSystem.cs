using UnityEngine;

/// <summary>
/// Plays a particle system through a delayed animation event (so that it does not play automatically).
/// </summary>
public class AnimationEventParticleSystem : MonoBehaviour
{
    [SerializeField] ParticleSystem m_particle_system;

    private void Awake()
    {
    }

    /// <summary>
    /// Plays the particle system.
    /// </summary>
    public void play_particle_system()
    {
        // The gameobject is activated first because a particle system on an inactive object does
        // not play.
        m_particle_system.gameObject.SetActive(true);
        m_particle_system.Play();
    }
}

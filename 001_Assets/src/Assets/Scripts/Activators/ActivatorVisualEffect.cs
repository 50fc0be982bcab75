using UnityEngine;

/// <summary>
/// Activates a particle system effect when activated.
/// </summary>
public class ActivatorVisualEffect : Activator
{
    [SerializeField] ParticleSystem m_visual_effect = null;

    /// <summary>
    /// Performs no checks.
    /// </summary>
    protected override void validity_checks()
    {
    }

    /// <summary>
    /// Plays the visual effect when the activator is activated.
    /// </summary>
    protected override void activate()
    {
        if (null != m_visual_effect)
        {
            // Only activates the effect's gameobject, and an unassigned effect is skipped. An
            // effect that is already active is not restarted.
            m_visual_effect.gameObject.SetActive(true);
        }
    }
}

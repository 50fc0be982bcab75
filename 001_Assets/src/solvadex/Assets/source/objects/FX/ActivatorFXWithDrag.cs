/*
 * Extends the drag activator so that activating also spawns a pooled particle effect at this
 * object's current position, then runs the base activation.
 */
using UnityEngine;
using System.Collections;

public class ActivatorFXWithDrag : ActivatorDrag
{
    [SerializeField] private GameObject m_fx_prefab;

    protected override void validity_checks()
    {
        base.validity_checks();
    }

    protected override void activate()
    {
        StartCoroutine(play_effect());
        base.activate();
    }

    private IEnumerator play_effect()
    {
        // With no prefab assigned there is no effect, but the activation still goes ahead.
        if (m_fx_prefab == null)
            yield break;

        ParticleSystem fx = FXPoolManager.get_fx(m_fx_prefab);
        fx.transform.position = transform.position;
        fx.Play();
    }
} // end of class ActivatorFXWithDrag

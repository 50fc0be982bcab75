using System;
using UnityEngine;

/// <summary>
/// Scales the gameobject this script is attached to up or down.
/// </summary>
public class ActivatorScale : Activator
{
    [SerializeField] Vector3 m_scale_from = Vector3.one; 
    [SerializeField] Vector3 m_scale_to = Vector3.one;
    [SerializeField] float m_duration = 1.0f;

    private bool m_is_scaling;
    private float m_timespan;
    private Transform cached_transform;

    /// <summary>
    /// Verifies that the required fields needed to make this class function are not null.
    /// </summary>
    protected override void validity_checks()
    {
    }

    /// <summary>
    /// Prepares to scale the gameobject from one scale to another.
    /// </summary>
    protected override void activate()
    {
        m_is_scaling = true;
        m_timespan = 0.0f;

        cached_transform = transform;
        // Snaps to the start scale at once, so activating again mid-scale restarts from
        // m_scale_from.
        cached_transform.localScale = m_scale_from;
    }

    /// <summary>
    /// Scales the gameobject from one scale to another.
    /// </summary>
    private void FixedUpdate()
    {
        if (m_is_scaling)
        {
            if (m_timespan < m_duration)
            {
                // t = elapsed / duration. With duration 1.0 and elapsed 0.25 the scale is a
                // quarter of the way. Time.deltaTime inside FixedUpdate is the fixed step.
                cached_transform.localScale = Vector3.Lerp(m_scale_from, m_scale_to, m_timespan / m_duration);
                m_timespan += Time.deltaTime;
            }
            else
            {
                // The lerp never reaches t = 1, so the last step sets the target exactly. A
                // duration of zero or less jumps straight here.
                cached_transform.localScale = m_scale_to;
                m_timespan = 0.0f;
                m_is_scaling = false;
            }
        }
    }
}

/*
 * Each activation starts a one-shot timer that runs m_action_to_execute after
 * m_seconds_before_action, and Update advances that timer each frame while m_timer is non-null.
 */
using System;
using UnityEngine;

/// <summary>
/// Activator to execute a timed function.
/// </summary>
public class ActivatorTimedAction : Activator
{
    [SerializeField] private float m_seconds_before_action = 1.0f;
    protected Action m_action_to_execute;

    protected Timer m_timer = null;

    protected override void validity_checks()
    {
        if (m_seconds_before_action <= 0.0f)
        {
            Debug.LogError("seconds before action should be > 0!");
        }
    }

    protected override void activate()
    {
        // A new timer replaces any pending one, so activating again before it fires restarts the
        // countdown and the old timer is no longer updated.
        m_timer = new Timer(null);
        m_timer.init_one_shot_timer(m_seconds_before_action, m_action_to_execute);
    }

    private void Update()
    {
        if (m_timer != null)
        {
            m_timer.update();
        }
    }
}

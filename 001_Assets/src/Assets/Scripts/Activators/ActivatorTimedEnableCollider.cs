using UnityEngine;

/// <summary>
/// Disables the collider attached to the script to enable the user to click through the gameobject.
/// </summary>
[RequireComponent(typeof(Collider))]
public class ActivatorTimedEnableCollider : ActivatorTimedAction
{
    Collider m_collider;
    [SerializeField] bool m_enable_collider = true;

    /// <summary>
    /// Caches the collider component.
    /// </summary>
    protected void Awake()
    {
        m_collider = GetComponent<Collider>();
        // Must be assigned before activation, because activate hands this action to the timer.
        m_action_to_execute = execute_on_timer_finish;
        base.Awake();
    }

    /// <summary>
    /// Enables or diables the button collider when the timer finishes.
    /// </summary>
    private void execute_on_timer_finish()
    {
        m_collider.enabled = m_enable_collider;
        // Clearing the timer stops Update from advancing it after it has fired.
        m_timer = null;
    }
}

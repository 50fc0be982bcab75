using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This class holds data for the Popup System, which can be found under PopupController.cs.

public class Popup : MonoBehaviour
{
	[SerializeField] private string m_popup_id = string.Empty;						// Enter this parameter to create a new popup type
    [SerializeField] private float m_popup_display_time = 4.0f;                     // The amount of time until the popup disappears
    [SerializeField] private bool m_always_animate_from_beginning = false;          // Whether the popup always animates from the beginning
	[SerializeField] private float m_cooldown_time = 0.0f;							// Float to maximize per popup experience based on cooldown
	[SerializeField] private int m_override_priority = 0;							// The priority of this popup

	public event Action<string> on_popup_complete_event;			// This event is listened for by the Popup Controller
    public event Action<string> on_popup_default_animation_done_event;
	
    private bool m_popup_active = false;
	
	public string PopupId        { get { return m_popup_id; } }
    public float  CooldownTime   { get { return m_cooldown_time; } }
    public bool   AlwaysAnimateFromBeginning { get { return m_always_animate_from_beginning; } }
	public int    OverridePriority { get { return m_override_priority; } }

	/// <summary>
	/// Both timers restart on every enable. The popup timer sets m_popup_active before its first
	/// wait.
	/// </summary>
	private void OnEnable()
	{
        StartCoroutine(popup_timer());
        StartCoroutine(animation_timer());
	}
    
	private void OnDisable()
	{
		// If only this component is disabled, its coroutines keep running. Clearing the flag stops
		// a pending timer from raising either event.
		m_popup_active = false;
	}

    // The default popup animation will determine when the popup finishes its default animation
    // and allow a custom animation to play if provided
    private IEnumerator animation_timer()
    {
        Animation default_animation = GetComponentInChildren<Animation>();
        
        // A missing Animation or a zero-length clip means the default-animation event is never
        // raised.
        if (default_animation != null && default_animation.clip.length > 0.0f)
        {
            yield return new WaitForSeconds(default_animation.clip.length);
        
            // Raised only while the display timer is still counting. A clip longer than
            // m_popup_display_time produces no event.
            if(m_popup_active && on_popup_default_animation_done_event != null)
            {
                on_popup_default_animation_done_event(m_popup_id);
            }
        }

    }

    private IEnumerator popup_timer()
    {	
		// Prevents a second timer from starting while one is still counting.
		if (m_popup_active)
		{
			yield break;
		}
		
		m_popup_active = true;
			
        yield return new WaitForSeconds(m_popup_display_time);

        // Skipped if OnDisable cleared the flag during the wait, so a hidden popup reports no
        // completion.
        if (m_popup_active)
        {
            m_popup_active = false;

            if (on_popup_complete_event != null)
            {
                on_popup_complete_event(m_popup_id);
            }
        }
    }
}

/*
 * Base state of the full-moon minigame state machine. Its update counts down the remaining time
 * held on the FullMoonMode singleton and republishes that singleton's observable HUD values each
 * frame. It also decides, once, whether to make the impulse sale offer. Subclasses override
 * begin_state, update and get_state_name, and call base.update so the countdown keeps running in
 * every state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FullMoonState
{
    static private Dictionary<string, int> jh;
    
    #region Public Interface
    
    private float m_near_miss_trigger_time = -1f;
    /// <summary>
    /// Chosen lazily on first read as a random value between the configured min and max, then kept
    /// for the life of this state object. Any value of zero or below counts as "not chosen yet".
    /// </summary>
    public float NearMissTriggerTime
    {
        get
        {
            if( 0 >= m_near_miss_trigger_time )
            {
                m_near_miss_trigger_time = UnityEngine.Random.Range(ABVariables.FULL_MOON_NEAR_MISS_TRIGGER_TIME_MIN.Value, ABVariables.FULL_MOON_NEAR_MISS_TRIGGER_TIME_MAX.Value);
            }
            
            return m_near_miss_trigger_time;
        }
    }
    
    public virtual void begin_state ()
    {
    }
    
    public virtual void update (float delta_time)
    {
        // Once time reaches zero, nothing below runs, so the HUD values stay at whatever they were
        // set to on the frame that crossed zero.
        if (MonoBehaviourSingleton<FullMoonMode>.Instance.FullMoonModeTimeRemaining <= 0)
        {
            return;
        }
        
        // Decrementing before the checks means the values published on the final frame can be
        // slightly negative.
        MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining -= delta_time;
        
        if(MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining <= MonoBehaviourSingleton< FullMoonMode >.Instance.m_low_time_warning_hud)
        {
            MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_badge_is_active.Value = true;
        }
        else
        {
            MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_badge_is_active.Value = false;
        }

        // handle impulse sale offer
		if (!MonoBehaviourSingleton< FullMoonMode >.Instance.m_impulse_offer_made 
            && MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining <= ABVariables.FULL_MOON_MODE_IMPULSE_DELAY.Value
        )
		{
			// The offer is checked only once the remaining time falls to the impulse delay. Any
			// mode string other than "always" or "rare" shows nothing.
			switch( ABVariables.FULL_MOON_MODE_SHOW_IMPULSE )
			{
				case "always":
                    MonoBehaviourSingleton< FullMoonMode >.Instance.on_full_moon_dialog_receiver( 0 );
					break;
				
				case "rare":
                    // Refreshes the items on the field before reading m_rare_prize_on_field, so
                    // the check sees the current state.
                    MonoBehaviourSingleton< FullMoonMode >.Instance.get_items_to_convert();
                    
                    if(MonoBehaviourSingleton< FullMoonMode >.Instance.m_rare_prize_on_field)
                    {
                        MonoBehaviourSingleton< FullMoonMode >.Instance.on_full_moon_dialog_receiver( 0 );
                    }
                    break;
			}
			
			// Set on every path, so the offer is evaluated at most once while this flag stays
			// true, even if no dialog was shown.
			MonoBehaviourSingleton< FullMoonMode >.Instance.m_impulse_offer_made = true;
		}
        
        // True while the remaining time exceeds max minus the purchased amount. For example, with
        // max 600 and purchased 300 it is true while more than 300 remain.
        MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_max_time_is_active.Value = MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining > (ABVariables.FULL_MOON_MAX_MODE_TIME.Value - ABVariables.PURCHASED_FULL_MOON_MODE_TIME.Value);

        // Percentage of the maximum time, capped at 100. For example, 150 remaining of 600 gives
        // 25.
        MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_dialog_fill_bar.Value = Math.Min(100, MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining / ABVariables.FULL_MOON_MAX_MODE_TIME.Value * 100);
        MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_time_remaining.Value = FullMoonMode.build_timer(MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining);
        MonoBehaviourSingleton< FullMoonMode >.Instance.m_full_moon_mode_time_remaining_seconds.Value = MonoBehaviourSingleton< FullMoonMode >.Instance.FullMoonModeTimeRemaining;
    }
    
    public virtual void end_state ()
    {
    }

    public virtual FullMoonStateIDs get_state_name()
    {
        return FullMoonStateIDs.Invalid;
    }
    
    #endregion Public Interface
}

/*
 * Shows an interstitial after a set stretch of time with no touch or hardware-button input. Each
 * frame, Update adds the frame time to a counter, and both input listeners reset it to zero. When
 * the counter reaches the threshold and the base placement checks pass, Update clears the counter
 * and asks the ad system to show this placement. A static pause count, shared by every instance,
 * stops the counting while it is above zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class IdleInterstitial : Interstitial
{
    private float m_idle_interstitial_counter = default(float);

    // While above zero (screens that hold the player without input, e.g. OnEnablePauseIdleInterstitial) idle time does not count
    private static int s_counter_pause_count = 0;

    public static void pause_counter()
    {
        s_counter_pause_count++;
    }

    public static void unpause_counter()
    {
        // Clamped at zero, so an extra unpause cannot push the count negative and stop counting
        // until a matching number of pauses.
        s_counter_pause_count = Math.Max(0, s_counter_pause_count - 1);
    }

    protected TimeSpan m_idle_time = default(TimeSpan);
    public int Counter
    {
        get
        {
            return (int)m_idle_interstitial_counter;
        }
    }

    public int ShowTimeThreshold
    {
        get
        {
            return (int)m_idle_time.TotalSeconds;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // The A/B value is in minutes; a zero or negative value falls back to 91 seconds.
        m_idle_time = TimeSpan.FromMinutes(Interstitial.get_interstitial_value(this.VariableID, "IdleDisplayTime"));

        if(this.m_idle_time.TotalSeconds <= 0.0)
        {
            this.m_idle_time = TimeSpan.FromSeconds(91); // default
        }

        InputManager.OnTouchResultEvent += on_touched_event_listener;
        HardwareButtonInputManager.on_hardware_button_pressed_event += on_hardware_button_pressed_listener;
    }

    private void Update()
    {
        if(this.Enabled && s_counter_pause_count == 0)
        {
            this.m_idle_interstitial_counter += Time.deltaTime;
            if (this.can_show_interstitial())
            {
                // Reset before showing, so the next idle interval starts from zero and Update does
                // not ask again on the following frame.
                this.m_idle_interstitial_counter = 0;
                MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.show_interstitial(this, true);
            }
        }
    }

    private void on_touched_event_listener(List<TouchResult> touch_results)
    {
        this.m_idle_interstitial_counter = 0;
    }

    private void on_hardware_button_pressed_listener()
    {
        this.m_idle_interstitial_counter = 0;
    }

    public override bool can_show_interstitial()
    {
        if (this.m_idle_interstitial_counter < this.m_idle_time.TotalSeconds)
        {
            return false;
        }
        else if (!base.can_show_interstitial())
        {
            return false;
        }
        return true;
    }
}

/*
 * Local notification set for the offline moment when coin regeneration reaches its limit. It is
 * schedulable only when the A/B switch is on and coins are still needed to reach max regen. Its
 * body is one of the serialized strings, with {0} filled with the regen limit, chosen in Awake and
 * again on each app resume. The title is the app name and the ticker repeats the body.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MaxRegenNotification : Notification
{
    private const string NOTIFICATION_NAME = "Max Regen";
    private const string NOTIFICATION_ALERT_ACTION_TEXT = "Play!";

    private const string PARAM_FIRE_TIME = "FireTime";

    private const string NOTIFICATION_ICON_NAME = "cdh_status_bar_icon";

    /// <summary>
    /// Added to the computed max-regen time, so the notification fires 5 seconds after it.
    /// </summary>
    private readonly TimeSpan ADDITIONAL_SECONDS_TO_DELAY_FIRE_TIME = TimeSpan.FromSeconds(5);

    [SerializeField]
    private string[] m_random_alert_body_text;

    private string m_selected_alert_body_text = string.Empty;

    public override string Name
    {
        get
        {
            return NOTIFICATION_NAME;
        }
    }

    public override DateTime FireTime
    {
        get
        {
            return MonoBehaviourSingleton<RegenManager>.Instance.time_to_max_regen_offline().Add(ADDITIONAL_SECONDS_TO_DELAY_FIRE_TIME);
        }
    }

    public override string AlertTypeId
    {
        get
        {
            return NOTIFICATION_NAME;
        }
    }

    public override string AlertActionText
    {
        get
        {
            return NOTIFICATION_ALERT_ACTION_TEXT;
        }
    }

    public override string AlertBodyText
    {
        get
        {
            return this.m_selected_alert_body_text;
        }
    }

    public override string AlertTitleText
    {
        get
        {
            return MonoBehaviourSingleton<Main>.Instance.AppName;
        }
    }

    public override string TickerText
    {
        get
        {
            return this.AlertBodyText;
        }
    }

    public override string IconName
    {
        get
        {
            return NOTIFICATION_ICON_NAME;
        }
    }

    public override Hashtable CustomData
    {
        get
        {
            Hashtable customData = new Hashtable();
            // Only the fire time is stored, in round-trip format, for the base processing to read.
            customData.Add(PARAM_FIRE_TIME, this.FireTime.ToString("o"));
            return customData;
        }
    }

    public override bool Schedulable
    {
        get
        { 
            return (ABVariables.NOTIFICATION_REGEN_ENABLED.Value && MonoBehaviourSingleton<RegenManager>.Instance.CoinsToMaxRegen > 0); 
        }
    }

    public override string MetricId
    {
        get
        {
            return "MaxRegen";
        }
    }

    private void Awake()
    {
        this.randomize_alert_variation();
        // The method is subscribed directly; its optional bool parameter takes the resume event's
        // argument, which is ignored.
        SessionManager.OnApplicationResumeEvent += this.randomize_alert_variation;
    }

    private void randomize_alert_variation(bool unused = false)
    {
        // The regen limit is read when the text is chosen, so the body shows the limit as of the
        // last Awake or resume.
        this.m_selected_alert_body_text = string.Format(this.m_random_alert_body_text.get_random_entry(),MonoBehaviourSingleton<RegenManager> .Instance.RegenLimit);
    }

}

/*
 * Local notification set a fixed number of days after startup, with its body text taken from a
 * randomly chosen serialized variation. The variation index is re-rolled in Awake and on each app
 * resume. The body text and CustomData both read that index, so they describe the same variation.
 * Schedulable combines a per-day A/B switch for days 1 to 3 with a regen condition.
 * process_notification may grant dozer dollars when the chosen variation rewarded them and the
 * notification fired within the last 60 minutes, then hands off to the base class.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class DayNotification : Notification
{
    [Serializable]
    private class NotificationVariationData
    {
        public bool m_does_reward_dozer_dollar = false;
        public string m_alert_body = string.Empty;
    }

    private const string NOTIFICATION_NAME = "Day Notification";
    private const string NOTIFICATION_ALERT_ACTION_TEXT = "Play!";
    private const string NOTIFICATION_ICON_NAME = "cdh_status_bar_icon";

    private const string PARAM_FIRE_TIME                = "FireTime";
    private const string PARAM_REWARDS_DOZER_DOLLAR     = "rewards_dozer_dollar";
    /// <summary>
    /// Measured from the fire time stored in CustomData when the notification was built.
    /// </summary>
    private static readonly TimeSpan TIME_WITHIN_WHICH_TO_REWARD_DOZER_DOLLAR = TimeSpan.FromMinutes(60);

    [SerializeField] private int m_num_days_from_now = 1;

    [SerializeField] private bool m_should_fire_regardless_of_regen = false;

    [SerializeField] private NotificationVariationData[] m_random_alert_variations = null;

    [SerializeField] private string m_metric_id = "Day";

    public override string    Name                        { get { return NOTIFICATION_NAME; } }
    public override DateTime  FireTime                    
    {
        get
        {
            // Counted from StateScript.StartupTime, not from the current time; with
            // m_num_days_from_now at 2, the fire time is that moment plus two days.
            DateTime fire_time = StateScript.StartupTime.AddDays(m_num_days_from_now);
            return fire_time;
        }
    }
    public override string    AlertTypeId                 { get { return NOTIFICATION_NAME; } }
    public override string    AlertActionText             { get { return NOTIFICATION_ALERT_ACTION_TEXT; } }

             private int m_selected_alert_variation_index = 0;
    public override string    AlertBodyText               
    { 
        get 
        {
            // The variation's {0} gets the singular currency name when it rewards dozer dollars,
            // and the app name otherwise.
            NotificationVariationData current_variation = m_random_alert_variations[m_selected_alert_variation_index];
            return (current_variation.m_does_reward_dozer_dollar) ?
                string.Format(current_variation.m_alert_body, MonoBehaviourSingleton<DozerDollarManager>.Instance.PremiumCurrencyNameSingular) :
                string.Format(current_variation.m_alert_body, MonoBehaviourSingleton<Main>.Instance.AppName);      
        } 
    }
    public override string    AlertTitleText              { get { return MonoBehaviourSingleton<Main>.Instance.AppName; } }
    public override string    TickerText                  { get { return this.AlertBodyText; } }
    public override string    IconName                    { get { return NOTIFICATION_ICON_NAME; } }
    public override Hashtable CustomData
    {
        get
        {
            Hashtable customData = new Hashtable();
            // The "o" round-trip format lets process_notification read the value back with
            // DateTime.TryParse.
            customData.Add(PARAM_FIRE_TIME, this.FireTime.ToString("o"));
            customData.Add(PARAM_REWARDS_DOZER_DOLLAR, m_random_alert_variations[m_selected_alert_variation_index].m_does_reward_dozer_dollar);
            return customData;
        }
    }

    public override bool   Schedulable
    { 
        get
        {
            bool enabled = true;
            // Day values other than 1, 2 and 3 keep enabled true, so only the regen condition
            // decides.
            switch (m_num_days_from_now)
            {
                case 1:
                    enabled = ABVariables.NOTIFICATION_DAY1_ENABLED.Value;
                    break;
                case 2:
                    enabled = ABVariables.NOTIFICATION_DAY2_ENABLED.Value;
                    break;
                case 3:
                    enabled = ABVariables.NOTIFICATION_DAY3_ENABLED.Value;
                    break;
            }

            // Unless set to fire regardless, this notification is scheduled only when no coins
            // remain before max regen, which is the opposite of MaxRegenNotification's condition.
            if (enabled && (this.m_should_fire_regardless_of_regen || MonoBehaviourSingleton<RegenManager>.Instance.CoinsToMaxRegen <= 0))
            {
                return true;
            }
            return false;
        } 
    }

    public override string MetricId 
    {
        get
        {
            return m_metric_id;
        }
    }

    private void Awake()
    {
        this.randomize_alert_variation();
        SessionManager.OnApplicationResumeEvent += this.on_application_resume_listener;
    }

    private void on_application_resume_listener(bool new_session)
    {
        this.randomize_alert_variation();
    }

    private void randomize_alert_variation()
    {
        m_selected_alert_variation_index = this.m_random_alert_variations.get_random_index();
    }

    public override void process_notification(Hashtable custom_data)
    {
        if (custom_data == null)
        {
            return;
        }
        // reward dozer dollar
        bool rewards_dd = false;
        // A missing or non-bool value leaves the reward off instead of failing on the cast.
        if (custom_data[PARAM_REWARDS_DOZER_DOLLAR] is bool)
        {
            rewards_dd = (bool)custom_data[PARAM_REWARDS_DOZER_DOLLAR];
        }

        // fire time
        string fire_time_string = custom_data[PARAM_FIRE_TIME] as string;
        if (string.IsNullOrEmpty(fire_time_string))
        {
            return;
        }

        DateTime fire_time;
        bool succeeded = DateTime.TryParse(fire_time_string, out fire_time);
        if (!succeeded)
        {
            return;
        }
        
        // A notification that fired 30 minutes ago is within the 60-minute window and rewards if
        // the variation says so; one opened 2 hours later gives nothing. A fire time in the future
        // gives a negative diff, which also passes.
        TimeSpan diff = DateTime.Now - fire_time;
        if (diff <= DayNotification.TIME_WITHIN_WHICH_TO_REWARD_DOZER_DOLLAR && rewards_dd)
        {
            MonoBehaviourSingleton<DozerDollarManager>.Instance.add_dozer_dollars(ABVariables.DOZER_DOLLAR_EARN_NOTIFICATIONS.Value, DozerDollarEarnType.Notification);
        }

        // Reached only when the fire time parsed; every early return above skips base processing.
        base.process_notification(custom_data);
    }
}

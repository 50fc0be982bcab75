/*
 * Schedules a local notification a set number of days after app startup and picks one of several
 * configured variations at random, on Awake and again on every resume. The chosen variation sets
 * both the body text and a premium-currency reward flag written into CustomData. When the
 * notification is later processed, that flag and the stored fire time together decide whether the
 * player is paid. Schedulable gates days 1 to 3 on their own A/B switches and, unless the override
 * is set, also requires that no coins are left to regenerate.
 */
using System.Collections;
using System;
using UnityEngine;

public class NotificationDay : Notification
{
	/// <summary>
	/// Counts days from StateScript.StartupTime. Values 1, 2 and 3 each map to an A/B switch in
	/// Schedulable, and any other value passes that check.
	/// </summary>
	[SerializeField] private int m_num_days_from_now = 1;
	[SerializeField] private bool m_should_fire_regardless_of_regen = false;
	[SerializeField] private NotificationVariationData[] m_random_alert_variations;

	[SerializeField] private string m_metric_id = "Day";
	
	/// <summary>
	/// AlertBodyText and CustomData both read this index, so the text and the reward flag come from
	/// the same entry.
	/// </summary>
	private int m_selected_alert_variation_index = 0;

	private const string PARAM_FIRE_TIME = "FireTime";
	private const string PARAM_REWARDS_DOZER_DOLLAR = "rewards_dozer_dollar";
	/// <summary>
	/// A notification processed up to 60 minutes after its stored fire time still pays out.
	/// </summary>
	private static readonly TimeSpan TIME_WITHIN_WHICH_TO_REWARD_DOZER_DOLLAR = TimeSpan.FromMinutes(60.0);

	[Serializable]
	private class NotificationVariationData
	{
		public string m_alert_body = string.Empty;
		public bool m_does_reward_dozer_dollar = false;
	}

	public override string Name
	{
		get { return "Day Notification"; }
	}
	
	public override DateTime FireTime
	{
		get
		{
			// Example: with m_num_days_from_now at 2 and startup at 10:00, the notification fires
			// at 10:00 two days later.
			DateTime fire_time = StateScript.StartupTime.AddDays(m_num_days_from_now);
			return fire_time;
		}
	}
	
	public override string AlertTypeId
	{
		get { return Name; }
	}
	
	public override string AlertActionText
	{
		get { return "Play!"; }
	}
	
	public override string AlertBodyText
	{
		get
		{
			NotificationVariationData data = m_random_alert_variations[m_selected_alert_variation_index];
			// Rewarding variations fill {0} with the premium currency's singular name, and the
			// others fill it with the app name.
			return data.m_does_reward_dozer_dollar
				? string.Format(data.m_alert_body, DozerDollarManager.Instance.PremiumCurrencyNameSingular)
				: string.Format(data.m_alert_body, Main.Instance.AppName);
		}
	}
	
	public override string AlertTitleText
	{
		get { return Main.Instance.AppName; }
	}
	
	public override string TickerText
	{
		get { return AlertBodyText; }
	}
	
	public override string IconName
	{
		get
		{
			if (Platforms.IsHaunted)
			{
				return "cdh_status_bar_icon";
			}
			return "default_notification_icon";
		}
	}
	
	public override Hashtable CustomData
	{
		get
		{
			Hashtable value = new Hashtable();
			// The round-trip "o" format lets process_notification parse the time back.
			value.Add(PARAM_FIRE_TIME, FireTime.ToString("o"));
			value.Add(PARAM_REWARDS_DOZER_DOLLAR, m_random_alert_variations[m_selected_alert_variation_index].m_does_reward_dozer_dollar);
			return value;
		}
	}
	
	public override bool Schedulable
	{
		get
		{
			bool is_day_enabled = true;
			switch (m_num_days_from_now)
			{
				case 1: is_day_enabled = ABVariables.NOTIFICATION_DAY1_ENABLED.Value; break;
				case 2: is_day_enabled = ABVariables.NOTIFICATION_DAY2_ENABLED.Value; break;
				case 3: is_day_enabled = ABVariables.NOTIFICATION_DAY3_ENABLED.Value; break;
				default: break;
			}
			
			// Requires the day to be enabled and either the override flag set or CoinsToMaxRegen
			// at zero or below.
			if (is_day_enabled &&
			    (m_should_fire_regardless_of_regen ||
			     RegenManager.Instance.CoinsToMaxRegen <= 0))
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
	
	///////////////////
	// MONO BEHAVIOR //
	///////////////////

	private void Awake()
	{
		randomize_alert_variation();
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
	}
	
	/////////////////////
	// EVENT LISTENERS //
	/////////////////////
	
	private void on_application_resume_listener(bool new_session)
	{
		randomize_alert_variation();
	}
	
	/////////////////////////
	// MEMBER FUNCS & VARS //
	/////////////////////////
	
	private void randomize_alert_variation()
	{
		m_selected_alert_variation_index = ListExtensions.get_random_index(m_random_alert_variations);
	}
	
	public override void process_notification(Hashtable custom_data)
	{
		if (custom_data == null)
		{
			return;
		}
		
		bool rewards_dozer_dollar = false;
		// A missing or non-bool entry counts as no reward.
		if (custom_data[PARAM_REWARDS_DOZER_DOLLAR] is bool)
		{
			rewards_dozer_dollar = (bool)custom_data[PARAM_REWARDS_DOZER_DOLLAR];
		}
		
		string fire_time_string = custom_data[PARAM_FIRE_TIME] as string;
		// A missing or unparsable fire time returns before base.process_notification runs.
		if (string.IsNullOrEmpty(fire_time_string))
		{
			return;
		}
		DateTime fire_time;
		if (!DateTime.TryParse(fire_time_string, out fire_time))
		{
			return;
		}
		
		// Example: fired at 12:00 and processed at 12:45 gives 45 minutes, inside the window, so
		// dollars are added; processed at 13:30 gives 90 minutes and nothing is added. A fire time
		// in the future gives a negative span, which also passes.
		TimeSpan time_since_fire = DateTime.Now - fire_time;
		if (time_since_fire <= TIME_WITHIN_WHICH_TO_REWARD_DOZER_DOLLAR && rewards_dozer_dollar)
		{
			DozerDollarManager.Instance.add_dozer_dollars(ABVariables.DOZER_DOLLAR_EARN_NOTIFICATIONS.Value, DozerDollarEarnType.Notification);
		}
		base.process_notification(custom_data);
	}
}

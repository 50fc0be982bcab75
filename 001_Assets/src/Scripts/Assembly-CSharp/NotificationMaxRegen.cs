/*
 * Schedules a notification for the time offline regeneration reaches its maximum. It is offered
 * only while CoinsToMaxRegen is above zero and the A/B switch is on. A body text is chosen at
 * random on Awake and again on every resume, with {0} filled by RegenManager.RegenLimit, so the
 * text stays fixed between those points. CustomData carries only the fire time, in round-trip
 * form.
 */
using System.Collections;
using System;
using UnityEngine;

public class NotificationMaxRegen : Notification
{
	[SerializeField] private string[] m_random_alert_body_text;

	private string m_selected_alert_body_text = string.Empty;
	/// <summary>
	/// The fire time is five seconds after the time RegenManager reports for reaching max regen
	/// offline.
	/// </summary>
	private readonly TimeSpan ADDITIONAL_SECONDS_TO_DELAY_FIRE_TIME = TimeSpan.FromSeconds(5.0);
	
	private const string NOTIFICATION_NAME = "Max Regen";
	private const string NOTIFICATION_ALERT_ACTION_TEXT = "Play!";
	
	private const string PARAM_FIRE_TIME = "FireTime";
	
	public override string Name
	{
		get { return NOTIFICATION_NAME; }
	}
	
	public override DateTime FireTime
	{
		get
		{
			// Example: if max regen is reached at 18:30:00, the notification fires at 18:30:05.
			return RegenManager.Instance.time_to_max_regen_offline().Add(ADDITIONAL_SECONDS_TO_DELAY_FIRE_TIME);
		}
	}
	
	public override string AlertTypeId
	{
		get { return Name; }
	}
	
	public override string AlertActionText
	{
		get { return NOTIFICATION_ALERT_ACTION_TEXT; }
	}
	
	public override string AlertBodyText
	{
		get { return m_selected_alert_body_text; }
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
			value.Add(PARAM_FIRE_TIME, FireTime.ToString("o"));
			return value;
		}
	}
	
	public override bool Schedulable
	{
		get
		{
			return ABVariables.NOTIFICATION_REGEN_ENABLED.Value &&
			       RegenManager.Instance.CoinsToMaxRegen > 0;
		}
	}

	public override string MetricId
	{
		get
		{
			return "MaxRegen";
		}
	}
	
	///////////////////
	// MONO BEHAVIOR //
	///////////////////

	private void Awake()
	{
		randomize_alert_variation();
		// The optional bool parameter lets this method subscribe directly to the resume event,
		// which passes a bool.
		SessionManager.OnApplicationResumeEvent += randomize_alert_variation;
	}
	
	/////////////////////////
	// MEMBER FUNCS & VARS //
	/////////////////////////
	
	private void randomize_alert_variation(bool unused = false)
	{
		m_selected_alert_body_text = string.Format(ListExtensions.get_random_entry(m_random_alert_body_text), RegenManager.Instance.RegenLimit);
	}
}

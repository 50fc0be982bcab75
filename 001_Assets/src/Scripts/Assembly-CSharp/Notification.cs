using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A local notification the game schedules when it goes to the background (NotificationsManager builds one of
/// each kind from NotificationManagerSettings). A kind says when it fires, its texts and whether it applies now,
/// and handles the player opening the game from it.
/// </summary>
public abstract class Notification : MonoBehaviour
{
	/// <summary> The player opened the game from a notification; passes its metric id. </summary>
	public static event Action<string> on_notification_pressed_event;

	public abstract string Name { get; }
	public abstract DateTime FireTime { get; }
	public abstract string AlertTypeId { get; }
	public abstract string AlertActionText { get; }
	public abstract string AlertBodyText { get; }
	public abstract string AlertTitleText { get; }
	public abstract string TickerText { get; }
	public abstract string IconName { get; }
	public abstract string MetricId { get; }
	public abstract bool Schedulable { get; }
	public abstract Hashtable CustomData { get; }

	/// <summary> The game was opened from this notification; custom_data is what CustomData gave at scheduling. </summary>
	public virtual void process_notification(Hashtable custom_data)
	{
		if (on_notification_pressed_event != null)
		{
			on_notification_pressed_event(MetricId);
		}
	}

	/// <summary> iOS alert texts read '%' as a format character: doubles it to show it. </summary>
	protected string convert_string_for_ios(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return text.Replace("%", "%%");
	}
}

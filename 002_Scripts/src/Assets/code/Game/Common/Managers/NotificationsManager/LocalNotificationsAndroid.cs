/*
 * Converts LocalNotificationAndroid objects to and from the values the Java plugin class
 * exchanges, using one AndroidJavaClass handle made on first use. Scheduling passes the fire time
 * as Unix milliseconds, the text fields as strings and the user info as JSON text. Reading back
 * decodes a JSON object whose "received" array holds one table per delivered notification, with
 * fields named by the key constants. Cancelling and clearing are static calls with no arguments.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Hands local notifications to the device through the Android notification plugin
/// (Java class com.dalratec.LocalNotifications): schedules them, gives back the ones the device delivered,
/// cancels the scheduled ones and clears the delivered ones.
/// </summary>
public static class LocalNotificationsAndroid
{
	private const string PLUGIN_CLASS_NAME = "com.dalratec.LocalNotifications";

	/// <summary>
	/// Keys of the JSON text that get_received returns: the first names the array, and the others
	/// name the fields of each entry.
	/// </summary>
	private const string RECEIVED_KEY = "received";
	private const string FIRE_TIME_KEY = "fire_ms";
	private const string ALERT_TYPE_ID_KEY = "alert_type_id";
	private const string TITLE_KEY = "title";
	private const string BODY_KEY = "body";
	private const string TICKER_KEY = "ticker";
	private const string ICON_KEY = "icon";
	private const string USER_INFO_KEY = "user_info";

	private static AndroidJavaClass s_plugin = null;

	private static AndroidJavaClass Plugin
	{
		get
		{
			// Looked up once and kept, so later calls reuse the same Java class handle.
			if (s_plugin == null)
			{
				s_plugin = new AndroidJavaClass(PLUGIN_CLASS_NAME);
			}
			return s_plugin;
		}
	}

	public static void schedule_local_notification(LocalNotificationAndroid notification)
	{
		if (notification == null)
		{
			return;
		}

		// The offset comes from the DateTime's Kind: a Local or Unspecified FireDate is read as
		// device local time, and a Utc one as UTC.
		long fire_ms = new DateTimeOffset(notification.FireDate).ToUnixTimeMilliseconds();
		string user_info_json = notification.UserInfo != null ? notification.UserInfo.to_json() : "{}";
		// Nulls become empty strings before crossing to Java, and the argument order has to match
		// the plugin's schedule method.
		Plugin.CallStatic("schedule", fire_ms, notification.AlertTypeId ?? string.Empty, notification.AlertTitle ?? string.Empty,
			notification.AlertBody ?? string.Empty, notification.TickerText ?? string.Empty, notification.IconName ?? string.Empty, user_info_json);
	}

	/// <summary> The notifications the device delivered since they were last cleared (none when the plugin gives none). </summary>
	public static LocalNotificationAndroid[] get_received_local_notifications()
	{
		string json = Plugin.CallStatic<string>("get_received");
		if (string.IsNullOrEmpty(json))
		{
			// An empty or missing answer gives an empty array, never null.
			return new LocalNotificationAndroid[0];
		}

		Hashtable answer = JSONUtility.decode_json(json) as Hashtable;
		ArrayList entries = answer != null ? answer[RECEIVED_KEY] as ArrayList : null;
		if (entries == null)
		{
			return new LocalNotificationAndroid[0];
		}

		ArrayList received = new ArrayList();
		foreach (object entry in entries)
		{
			Hashtable table = entry as Hashtable;
			if (table == null)
			{
				continue;
			}

			LocalNotificationAndroid notification = new LocalNotificationAndroid();
			// A missing fire time converts to 0, so the date falls back to the Unix epoch in local
			// time.
			notification.FireDate = DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(table[FIRE_TIME_KEY])).LocalDateTime;
			notification.AlertTypeId = table[ALERT_TYPE_ID_KEY] as string;
			notification.AlertTitle = table[TITLE_KEY] as string;
			notification.AlertBody = table[BODY_KEY] as string;
			notification.TickerText = table[TICKER_KEY] as string;
			notification.IconName = table[ICON_KEY] as string;
			string user_info_json = table[USER_INFO_KEY] as string;
			// An entry without user info gets an empty table, while text that decodes to something
			// other than an object leaves UserInfo null.
			notification.UserInfo = string.IsNullOrEmpty(user_info_json) ? new Hashtable() : (JSONUtility.decode_json(user_info_json) as Hashtable);
			received.Add(notification);
		}

		return (LocalNotificationAndroid[])received.ToArray(typeof(LocalNotificationAndroid));
	}

	public static void cancel_all_local_notifications()
	{
		Plugin.CallStatic("cancel_all");
	}

	public static void clear_local_notifications()
	{
		Plugin.CallStatic("clear");
	}
}

// Stand-in for the Android local-notification plugin (Java class com.dalratec.LocalNotifications) that the game's
// LocalNotificationsAndroid calls through the engine's Java bridge. It plays the device's notification service:
// it keeps the scheduled notifications, prints each one it schedules or cancels with its time and text, delivers
// a notification once its time has come on this machine's clock (it then shows up in get_received until clear),
// and hands the delivered ones back as JSON.
// The start registers it: com.dalratec.LocalNotifications.register().
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.dalratec
{
	public static class LocalNotifications
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.LocalNotifications";

		private class Entry
		{
			public long m_fire_ms;
			public string m_alert_type_id;
			public string m_title;
			public string m_body;
			public string m_ticker;
			public string m_icon;
			public string m_user_info_json;
		}

		private static readonly List<Entry> s_scheduled = new List<Entry>();
		private static readonly List<Entry> s_delivered = new List<Entry>();

		/// <summary> Makes new AndroidJavaClass("com.dalratec.LocalNotifications") reach this stand-in. </summary>
		public static void register()
		{
			AndroidJavaRegistry.register(JAVA_CLASS_NAME, typeof(LocalNotifications));
		}

		public static void schedule(long unix_ms, string alert_type_id, string title, string body, string ticker, string icon, string user_info_json)
		{
			Entry entry = new Entry
			{
				m_fire_ms = unix_ms,
				m_alert_type_id = alert_type_id,
				m_title = title,
				m_body = body,
				m_ticker = ticker,
				m_icon = icon,
				m_user_info_json = user_info_json
			};
			s_scheduled.Add(entry);
			Debug.Log("[notifications] scheduled " + describe(entry));
		}

		public static void cancel_all()
		{
			deliver_due();
			foreach (Entry entry in s_scheduled)
			{
				Debug.Log("[notifications] cancelled " + describe(entry));
			}
			s_scheduled.Clear();
		}

		public static void clear()
		{
			deliver_due();
			s_delivered.Clear();
		}

		/// <summary> The delivered notifications as JSON: {"received": [{fire_ms, alert_type_id, title, body, ticker, icon, user_info}, ...]}. </summary>
		public static string get_received()
		{
			deliver_due();
			JArray received = new JArray();
			foreach (Entry entry in s_delivered)
			{
				received.Add(new JObject
				{
					{ "fire_ms", entry.m_fire_ms },
					{ "alert_type_id", entry.m_alert_type_id },
					{ "title", entry.m_title },
					{ "body", entry.m_body },
					{ "ticker", entry.m_ticker },
					{ "icon", entry.m_icon },
					{ "user_info", entry.m_user_info_json }
				});
			}
			return new JObject { { "received", received } }.ToString(Newtonsoft.Json.Formatting.None);
		}

		// The device shows each scheduled notification once its time has come
		private static void deliver_due()
		{
			long now_ms = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			for (int i = 0; i < s_scheduled.Count; )
			{
				Entry entry = s_scheduled[i];
				if (entry.m_fire_ms <= now_ms)
				{
					s_scheduled.RemoveAt(i);
					s_delivered.Add(entry);
					Debug.Log("[notifications] delivered " + describe(entry));
				}
				else
				{
					i++;
				}
			}
		}

		private static string describe(Entry entry)
		{
			DateTime fire_time = DateTimeOffset.FromUnixTimeMilliseconds(entry.m_fire_ms).LocalDateTime;
			return string.Format("\"{0}\" at {1:yyyy-MM-dd HH:mm:ss}: {2}: {3}", entry.m_alert_type_id, fire_time, entry.m_title, entry.m_body);
		}
	}
}

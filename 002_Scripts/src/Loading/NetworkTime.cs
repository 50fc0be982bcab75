using System;
using UnityEngine;

/// <summary>
/// This class Class uses the NetworkStateManager to synchronize the game state to the network time
/// </summary>
public class NetworkTime : MonoBehaviour
{
	/// <summary>
	/// The Contants used for the network time class.
	/// </summary>
	private const String LAST_NETWORK_CONNECT_DATE_KEY = "NetworkStateManager::LastNetworkDate";
	/// <summary>
	/// How often to query again while connected but without a confirmed date.
	/// </summary>
	private const Single REQUERY_SECONDS = 120f;

	private static Single s_query_heartbeat = 0;

	public static DateTime LastConfirmedDate
	{
		get; private set;
	}

	public static Single TimeOfLastConfirmedDate
	{
		get; private set;
	}

	public static Boolean IsLoginDateSet
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets the ProjectedDate() based on value at application load.
	/// </summary>
	public static DateTime ProjectedDate
	{
		get 
		{
			// Default DateTime until a server date has been accepted.
			if (!IsLoginDateSet)
			{
				return new DateTime();
			}

			// Adds the whole seconds of Time.time since confirmation; 2.9 s adds 2.
			return LastConfirmedDate.Add(new TimeSpan(0, 0, Mathf.FloorToInt(Time.time - TimeOfLastConfirmedDate)));
		}
	}

	/// <summary>
	/// public event time to send when the player's date has been queried successfully
	/// </summary>
	public static event Action<DateTime> on_date_query_success_event;

	/// <summary>
	/// public event time to send when the player's date fails to be queried
	/// </summary>
	public static event Action on_date_query_fail_event;

	/// <summary>
	/// Initialize the network time listeners
	/// </summary>
	public static void initialize()
	{
		if (s_is_initialized)
			return;

		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
		NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
		NetworkStateManager.on_date_set_event += on_date_set_listener;
		UnityEventManager.Instance.on_unity_update_event += on_unity_update_listener;

		// super backup_long is obviously = default year, month, day
		long backup_long = new DateTime().ToBinary();
		// Stored as DateTime.ToBinary text; a missing key yields the default DateTime's binary.
		string str_binary_date_time = PlayerPrefs.GetString(LAST_NETWORK_CONNECT_DATE_KEY, backup_long.ToString());
		DateTime oldUTCTime;
		oldUTCTime = new DateTime();
		if (long.TryParse(str_binary_date_time, out backup_long))
		{
			try
			{
				// An unparsable string or invalid binary value leaves the default DateTime, which
				// any server date is later than.
				oldUTCTime = DateTime.FromBinary(backup_long);
			}
			catch (Exception)
			{
				// field bug fix: occasionally above statement throws an ArgumentException (Invalid DateTime Binary Value)
			}
		}
		// initialize our last_confirmed_date from last saved number from file
		LastConfirmedDate = oldUTCTime;
		// The query starts before s_is_initialized is set, with the listeners already subscribed.
		update_network_date();
		s_is_initialized = true;
	}
	private static bool s_is_initialized;

	/// <summary>
	/// this gets called to query the date again
	/// </summary>
	public static void update_network_date()
	{
		s_query_heartbeat = 0f;
		if (NetworkStateManager.isConnected)
		{
			NetworkStateManager.query_network_date();
		}
		else
		{
			if (on_date_query_fail_event != null)
			{
				IsLoginDateSet = false;
				on_date_query_fail_event();
			}
		}
	}

	private static void on_unity_update_listener(float delta_time)
	{
		if(NetworkStateManager.isConnected && !IsLoginDateSet)
		{
			// Accumulates frame time and queries again every 120 s.
			if(s_query_heartbeat < REQUERY_SECONDS)
			{
				s_query_heartbeat += delta_time;
			}
			else
			{
				update_network_date();
			}
		}
	}
	/// <summary>
	/// this gets called when the network comes back
	/// </summary>
	private static void on_network_connected_listener(bool is_connected)
	{
		if (is_connected) {
			update_network_date ();
		}
	}

	/// <summary>
	/// this gets called when the application is resumed
	/// </summary>
	private static void on_application_resume_listener(bool new_session)
	{
		IsLoginDateSet = false;
		update_network_date();
	}

	/// <summary>
	/// this gets called when the app is paused
	/// </summary>
	private static void on_application_pause_listener(bool new_session)
	{
		save_last_confirmed_date();
	}

	/// <summary>
	/// this gets called when the app closes
	/// </summary>
	private static void on_application_quit_listener()
	{
		save_last_confirmed_date();
	}

	/// <summary>
	/// this gets called from NetworkStateManager when the NTP date has been successfully queried
	/// </summary>
	private static void on_date_set_listener(DateTime date)
	{
		// Under automation the local UTC clock replaces the server date.
		if (Singleton<Automation>.Instance.IsEnabled)
			date = DateTime.UtcNow;
		
		s_query_heartbeat = 0f;

		// the game has already been subject to date tampering.
		if (LastConfirmedDate >= date)
		{
			IsLoginDateSet = false;
			LastConfirmedDate = date;
			if (on_date_query_fail_event != null)
			{
				on_date_query_fail_event();
			}
		}
		else
		{
			LastConfirmedDate = date;
			TimeOfLastConfirmedDate = Time.time;
			IsLoginDateSet = true;

			save_last_confirmed_date();
			// if listeners are registered, call them
			if (on_date_query_success_event != null)
			{
				on_date_query_success_event(LastConfirmedDate);
			}
		}
	}

	private static void save_last_confirmed_date()
	{
		if (IsLoginDateSet)
		{
			// Saves the projected date, so the stored value includes time since confirmation and
			// the next reply has to be later than it.
			PlayerPrefs.SetString(LAST_NETWORK_CONNECT_DATE_KEY, ProjectedDate.ToBinary().ToString());
		}
	}
}

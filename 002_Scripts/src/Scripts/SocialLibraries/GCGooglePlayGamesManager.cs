using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
#if UNITY_ANDROID
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#endif

/** Gets and stores all the Google Play Games data for this game.
*/
public class GCGooglePlayGamesManager : ScriptableObject
{
	#region static

	// The name of the game manager, i.e. the prefab's name.
	public const string GAMES_MANAGER_NAME = "GCGooglePlayGamesManager";

	// The path at which a GPG manager can be located via Resources.Load
	public const string GAMES_MANAGER_ASSET_PATH = "Assets/Resources/GCGooglePlayGamesManager.asset";

	public static event Action on_initialize_complete_event;
	public static event Action<bool> on_login_attempt_event;
	public static event Action<bool> on_login_complete_event;
	public static event Action<bool> on_login_failed_event;
	public static event Action on_logout_complete_event;

	public static event Action<GCGooglePlayGamesFriend> on_friend_loaded_event;
	public static event Action on_friends_loaded_event;

	public static event Action<GCGooglePlayGamesFriend> on_current_user_updated_event;

	// - MetricsManager - metric thingys
	const string METRIC_SUBTYPE_1_SOCIAL = "Social";
	const string METRIC_SUBTYPE_2_GPG = "GooglePlayGames";
	const string METRIC_ADDITIONAL_DATA_KEY = "AdditionalData";

	#endregion

	#region members

	[SerializeField] private Texture2D m_default_user_picture;

	// The number of seconds that must have elapsed since the last request for data
	// before we'll load data again when the application resumes
	const float SECONDS_BETWEEN_DATA_REQUESTS = 10f;

	// Allow the app to specify that it's okay for ConnectionManager to request game data at times other than application startup
	public bool EnableLocalRequestForUpload { get; set; }

	public bool FriendsLoaded { get; private set; }
	public bool IsInitialized { get; private set; }

	// Returns true if the user is logged in.
	public bool IsLoggedIn
	{
		get
		{
			// no play games on other platforms
			if(Platforms.IsAmazon || Platforms.IsiOS)
				return false;

			// Make sure we're connected.
			if (!NetworkStateManager.isConnected)
			{
				return false;
			}

			// Make sure we have a current user.
			if (CurrentUser == null)
			{
				return false;
			}

			// Finally, see what Google Play Games says.
			return PlayGamesPlatform.Instance.IsAuthenticated();
		}
	}

	// The Google user that this instance operates on behalf of (i.e. the player).
	private GCGooglePlayGamesFriend m_current_user;
	public GCGooglePlayGamesFriend CurrentUser
	{
		get { return m_current_user; }
	}

	private List<GCGooglePlayGamesFriend> m_friends = new List<GCGooglePlayGamesFriend>();
	public List<GCGooglePlayGamesFriend> Friends
	{
		get { return m_friends; }
	}

	// Convenience method that wraps a GCGooglePlayGamesFriend list and returns a list of
	// their ids, to simplify communication with the server.
	// Side note: This should construct the list each time so that we are always referencing
	// the most up-to-date data for a given friend
	public List<string> FriendIds
	{
		get
		{
		    return Friends.Select(friend => friend.Id).ToList();
		}
	}

	// Getter only accessor for default image inspector-assignable property.
	public Texture2D DefaultUserImage
	{
		get { return m_default_user_picture; }
	}

	private static GCGooglePlayGamesManager s_instance = null;
	public static GCGooglePlayGamesManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Resources.Load(GAMES_MANAGER_NAME) as GCGooglePlayGamesManager;
			}
			
			return s_instance;
		}
	}

	// Save key remembering whether automatic sign-in is allowed
	const string AUTO_SIGN_IN_AVAILABLE_SAVE_KEY = "GCGooglePlayGamesManager.AutoSignInAvailable";

	// The last time we asked for data, used to avoid over-requesting data.
	private DateTime m_last_data_request = new DateTime();

	#endregion

	#region methods

	public void initialize(bool automatic_signin = true, bool enable_cloud_save = false, bool enable_logging = false)
	{
		if (IsInitialized)
		{
			return;
		}

		if (Platforms.IsAmazon)
		{
			return;
		}

		if (Platforms.IsiOS)
		{
			return;
		}

		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;

		// spawn Play Service configuration object
		PlayGamesClientConfiguration config_object;

		if (enable_cloud_save)
		{
			config_object = new PlayGamesClientConfiguration.
								Builder().
								EnableSavedGames().
								Build();
		}
		else
		{
			config_object = new PlayGamesClientConfiguration.
								Builder().
								Build();
		}

		// Associate play service with our game
		PlayGamesPlatform.InitializeInstance(config_object);
		PlayGamesPlatform.DebugLogEnabled = enable_logging;

		// Active!
		PlayGamesPlatform.Activate();

		IsInitialized = true;

		// Grab the signed-in user if we're already signed in
		if (PlayGamesPlatform.Instance.IsAuthenticated())
		{
			load_data();
		}
		else if (automatic_signin && PlayerPrefs.GetInt(AUTO_SIGN_IN_AVAILABLE_SAVE_KEY, 1) == 1)
		{
			// Log the player in, but not in silent mode, since this could be the very
			// first time, in which case they're not yet set up with a GPG account.
			login(true);
		}

		// Live it up.
		if (on_initialize_complete_event != null)
		{
			on_initialize_complete_event();
		}
	}

	// Log in to Google Play Games.  The first time a player does this they will invariably need to enter their information
	// and agree to share this information with Google Play Games.  If they are not logging in in silent mode, they will be
	// asked to log in.  In silent mode, error will be returned from the API right away, but such notice will remain silent.
	public void login(bool silent = true)
	{
		if(Platforms.IsiOS)
		{
			return;
		}

		if (on_login_attempt_event != null)
		{
			on_login_attempt_event(silent);
		}

		PlayGamesPlatform.Instance.Authenticate((bool success) => { on_login_complete(success, silent); }, silent);
	}

	// Log out of Google Play Games.
	public void logout()
	{
		if (!IsLoggedIn)
		{
			return;
		}

		m_current_user = null;
		m_friends.Clear();
		PlayGamesPlatform.Instance.SignOut();

		PlayerPrefs.SetInt(AUTO_SIGN_IN_AVAILABLE_SAVE_KEY, 0);

		if(on_logout_complete_event != null)
		{
			on_logout_complete_event();
		}
	}

	// Returns the friend corresponding to the specified user id.
	public GCGooglePlayGamesFriend get_friend(string user_id)
	{
		if(String.IsNullOrEmpty(user_id))
		{
			return null;
		}

		if (m_current_user != null && user_id == m_current_user.Id)
		{
			return m_current_user;
		}

		GCGooglePlayGamesFriend data = m_friends.Find(item => item.Id == user_id);

		return data;
	}

	// Populates member variables with appropriate data in accordance
	// with the user's privacy settings.
	private void load_data()
	{
		m_last_data_request = DateTime.Now;

		load_current_user();
		load_friends();
	}

	// Requests the current user's data from the Google Play servers.
	private void load_current_user()
	{
		m_current_user = new GCGooglePlayGamesFriend(PlayGamesPlatform.Instance.localUser);

		// Inform any listeners that we've updated the current user
		if (on_current_user_updated_event != null)
		{
			on_current_user_updated_event(m_current_user);
		}
	}

	// Requests the user's friends from the Google Play servers.
	private void load_friends()
	{
		PlayGamesPlatform.Instance.LoadFriends(PlayGamesPlatform.Instance.localUser, on_friends_loaded);
	}

	// Called when we're informed of the user's current sign-in status by the Google Play Games Platform.
	private void on_login_complete(bool result, bool silent)
	{
		if(result == true && PlayGamesPlatform.Instance.IsAuthenticated() == true)
		{
			load_data();

			if(on_login_complete_event != null)
			{
				on_login_complete_event(silent);
			}

			// Allow auto sign-in the next time the player launches
			PlayerPrefs.SetInt(AUTO_SIGN_IN_AVAILABLE_SAVE_KEY, 1);

			// Let Metrics know that we connected to Google Play Games
			Dictionary<string, string> metrics_data = new Dictionary<string, string>();
			metrics_data.Add("UserId", m_current_user.Id);
			                  
			Metrics.track_event(new MetricEventData("Connect", METRIC_SUBTYPE_1_SOCIAL, METRIC_SUBTYPE_2_GPG,
						
			                                        new Dictionary<string, string>{{METRIC_ADDITIONAL_DATA_KEY, metrics_data.to_json()}}),
			                    MetricsLevel.High);
		}
		else
		{
			PlayerPrefs.SetInt(AUTO_SIGN_IN_AVAILABLE_SAVE_KEY, 0);

			if(on_login_failed_event != null)
			{
				on_login_failed_event(silent);
			}

			// If in silent mode, prompt user if silent attempt fails
			if (silent == true)
			{
				login(false);
			}
		}
	}

	// Called when we're informed about the user's friends list by the Google Play Games Platform.
	private void on_friends_loaded(bool status)
	{
		if (!status)
		{
			return;
		}

		IUserProfile[] safe_friends = PlayGamesPlatform.Instance.localUser.friends;

		if (safe_friends.Length == 0)
		{
			if (on_friends_loaded_event != null)
			{
				on_friends_loaded_event();
			}

			return;
		}

		foreach (IUserProfile user in safe_friends)
		{
			GCGooglePlayGamesFriend player = m_friends.Find(item => item.Id == user.id);

			if (player != null)
			{
				player.load_user(user); // call fills in the user data (if it is not empty)
			}
			else
			{
				// store a new user friend in the list of friends
				player = new GCGooglePlayGamesFriend(user);
				m_friends.Add(player);
			}

			// When a friend is loaded
			if (on_friend_loaded_event != null)
			{
				on_friend_loaded_event(player);
			}
		}

		// When all the friends are loaded
		if (on_friends_loaded_event != null)
		{
			on_friends_loaded_event();
		}


		FriendsLoaded = true;
	}

	// Watches for the application to resume, ensuring that data is only loaded from
	// the GPG servers once every SECONDS_BETWEEN_DATA_REQUESTS interval to avoid over-request.
	private void on_application_resume_listener(bool new_session)
	{
		// Only check GPG auth status as a first check- this is faster than SessionManager.OnConnectionStatusChangedEvent
		// and makes sure we don't try and reload data if the player is logged out.
		if (PlayGamesPlatform.Instance.IsAuthenticated())
		{
			// Only update data if enough time has elapsed
		    if (DateTime.Now >= m_last_data_request.AddSeconds(SECONDS_BETWEEN_DATA_REQUESTS))
		    {
			    load_data();
		    }
		}
	}

	/** Used on the level select screen to make sure the list is always in the right order.
	*/
	public List<GCGooglePlayGamesFriend> get_friends_sorted_by_name()
    {
        return Friends.OrderBy(x => x.UserName).ToList();
    }

	#endregion
}

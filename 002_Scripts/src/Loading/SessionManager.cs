using UnityEngine;
using System;

/// <summary>
/// Session manager keeps track of user sessions and stats.
/// </summary>
public class SessionManager : MonoBehaviour
{
	private const String SESSION_OBJECT_NAME = "SessionManager";
	private const String SESSION_NUMBER_SAVE_KEY = "Sessions:num_played";
	private const String TOTAL_ELAPSED_GAME_TIME_SAVE_KEY = "SessionManager.GameTime.Elapsed";
	private static bool s_start_new_session_on_next_resume;
	private static bool s_is_elasped_time_loaded;
	private static float s_total_seconds_in_game;
	private static SessionManager s_instance;
	private int m_num_sessions;

	static SessionManager()
	{
		// Makes the first resume of the process count as a new session.
		s_start_new_session_on_next_resume	= true;
	}

	/// <summary>
	/// Events that are used to send notification of events that a session manager manages.
	/// </summary>	

	public static event Action<bool> OnApplicationPauseEvent
	{
		// Both subscribing and unsubscribing go through Instance, which creates the manager and
		// bumps the session count when none exists yet.
		add		{ Instance.on_application_pause_event += value; }
		remove	{ Instance.on_application_pause_event -= value; }
	}
	private event Action<bool> on_application_pause_event;

	public static event Action<bool> OnApplicationResumeEvent
	{
		add		{ Instance.on_application_resume_event += value; }
		remove	{ Instance.on_application_resume_event -= value; }
	}
	private event Action<bool> on_application_resume_event;

	public static event Action OnApplicationQuitEvent
	{
		add		{ Instance.on_application_quit_event += value; }
		remove	{ Instance.on_application_quit_event -= value; }
	}
	private event Action on_application_quit_event;

	public static event Action OnNewSessionCleanUpEvent
	{
		add		{ Instance.on_new_session_clean_up_event += value; }
		remove	{ Instance.on_new_session_clean_up_event -= value; }
	}
	private event Action on_new_session_clean_up_event;

	public static float TotalSecondsInGame
	{
		get
		{ 
			if(!s_is_elasped_time_loaded)
			{
				// Loaded on demand so a read before the first Update still sees the saved total.
				Instance.load();
			}
			return s_total_seconds_in_game; 
		}
		private set { s_total_seconds_in_game = value; }
	}

	/// <summary>
	/// When a new session is requested just let the session be new
	/// </summary>
	public static void set_start_new_session_on_resume(bool new_session_on_resume)
	{
		s_start_new_session_on_next_resume = new_session_on_resume;
	}

	/// <summary>
	/// Start is called just before any of the Update methods is called the first time.
	/// </summary>
	private void Start()
	{
		if((s_instance != null) && (s_instance != this)) {
			GameObject.Destroy(this);
			return;
		}
	}

	/// <summary>
	/// OnApplicationPause is called when the application is paused (ie closed but potentially not killed)
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	private void OnApplicationPause(bool pause)
	{
		// Saved on both pause and resume.
		save();
		if(pause)
		{
			// Cleanup runs only when the next resume will start a new session.
			if (on_new_session_clean_up_event != null && s_start_new_session_on_next_resume)
			{
				on_new_session_clean_up_event();
			}
			if (on_application_pause_event != null)
			{
				on_application_pause_event( s_start_new_session_on_next_resume );
			}
		}
		else
		{
			// when a game shuts down before a session has ended, the begin session and end session events are not matched up
			// this is a fix for the end session event not firing on next launch, ending the session immediately
			bool requires_new_session = s_start_new_session_on_next_resume;
			// Reset to true before the events run, so set_start_new_session_on_resume(false)
			// covers one resume only.
			s_start_new_session_on_next_resume = true;
			if (requires_new_session)
			{
				increment_session_played();
			}
			if (on_application_resume_event != null)
			{
				on_application_resume_event(requires_new_session);
			}
		}
	}

	/// <summary>
	/// OnApplicationQuit is called when the player quits the game
	/// </summary>
	private void OnApplicationQuit()
	{
		save();
		if (on_application_quit_event != null)
		{
			on_application_quit_event();
		}
	}

	private void Update()
	{
		if(!s_is_elasped_time_loaded)
		{
			load();
		}

		// Unscaled so time-scale changes don't affect the total.
		TotalSecondsInGame += Time.unscaledDeltaTime;
	}

	private void load()
	{
		// Loads only once; loading again would overwrite the time accumulated since.
		if(s_is_elasped_time_loaded)
			return;
		TotalSecondsInGame = PlayerPrefs.GetFloat(TOTAL_ELAPSED_GAME_TIME_SAVE_KEY, 0f);
		s_is_elasped_time_loaded = true;
	}

	private void save()
	{
		PlayerPrefs.SetFloat(TOTAL_ELAPSED_GAME_TIME_SAVE_KEY, TotalSecondsInGame);
	}
	
	/// <summary>
	/// Gets the num sessions played.
	/// </summary>
	/// <returns>The num sessions played.</returns>
	public static int get_num_sessions_played()
	{
		// Creating Instance already increments the count, so this branch covers a count still at 0
		// or below.
		if(Instance.m_num_sessions <= 0)
		{
			increment_session_played();
		}
		return Instance.m_num_sessions;
	}

	/// <summary>
	/// Increments the session counter
	/// </summary>
	private static void increment_session_played()
	{
		// Each call reads the saved count and stores it plus one, so the counter carries across
		// launches.
		Instance.m_num_sessions = PlayerPrefs.GetInt(SESSION_NUMBER_SAVE_KEY, 0) + 1;
		PlayerPrefs.SetInt(SESSION_NUMBER_SAVE_KEY, Instance.m_num_sessions);
	}

	/// <summary>
	/// Instance auto creates a session manager if one haven't been already created and set up
	/// </summary>
	private static SessionManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				// when the application starts, look for the object first
				GameObject go = GameObject.Find(SESSION_OBJECT_NAME);
				
				// if the object doesn't exist (yet), then create it
				if (go == null)
				{
					go = new GameObject(SESSION_OBJECT_NAME);
				}
				
				// get the session manager component off of the object
				s_instance = go.GetComponent<SessionManager>();
				
				// if the session manager component doesn't exist it's possible that the game object existed but didn't have a session manager
				if (s_instance == null)
				{
					// and in this case we just need to add on the component
					s_instance = go.AddComponent<SessionManager>();
				}
				// Loaded before anything reads TotalSecondsInGame, and the session count goes up
				// once each time the manager is created.
				s_instance.load();
				
				// we increment our session counter on creation, because all the creation of something happens only once (ever)
				increment_session_played();
				
				// ensure that our manager object never gets destroyed
				DontDestroyOnLoad(go);
			}
			return s_instance;
		}
	}
}

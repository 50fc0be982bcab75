using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using CyleBex.NativeUtilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class Loading : MonoBehaviour {

	private const string LOADING_TEXT 				= "Loading";
	private const string LOADING_TEXT_APPENDIX 		= ".";
	private const int NUM_LOADING_APPENDIX 			= 3;
	private const float APPENDIX_WAIT_TIME 			= 0.3f; 

	private const string USER_DENIED_PERMISSION_ACCESS_COARSE_LOCATION_COUNT_KEY 	= "Loading::UserDeniedPermissionAccessCoarseLocationCount";
	
	[SerializeField] private string m_scene_to_load 	= "Main";
	[SerializeField] private TextMesh m_loading_text;
	[SerializeField] private int m_var_loaded_timeout 	= 15;

	static private bool s_downloads_finished 					= false;
	static private bool s_timeout_called 						= false;
	static private bool s_metric_called 						= false;

	static private DateTime s_started_at;
	static private DateTime s_ended_at;

	public static TimeSpan VariableDownloadTime { get; private set; }

	static private bool s_main_scene_loaded 					= false;
	static private Thread s_main_thread;
	static private Thread s_downloads_thread;

	static private int s_user_denied_permission_access_coarse_location_count	= 0;
	static private bool s_currently_requesting_permissions 						= false;

	void Awake () {
		if (Debug.isDebugBuild)
		{
			DebugManager.LogLevel = LogLevel.VERBOSE;
			ErrorDisplay.Instance.initialize();
		}

		if ( PlayerPrefHelper.load_bool( GameSaveKeys.get_save_key(GameSaveKeys.Ids.QuitInterstitialDisplayed), false) )
		{
			PlayerPrefHelper.save_bool( GameSaveKeys.get_save_key(GameSaveKeys.Ids.QuitInterstitialDisplayed), false);
			Main.quit_game();
		}
		else
		{
			s_main_thread = Thread.CurrentThread;
		}
	}

	[Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (m_loading_text == null)
		{
			Debug.LogError("TextMesh not hooked up!", this);
		}
	}

	void Start ()
	{
		m_loading_text.text = LOADING_TEXT;
		s_started_at = DateTime.UtcNow;

		s_user_denied_permission_access_coarse_location_count = PlayerPrefs.GetInt(USER_DENIED_PERMISSION_ACCESS_COARSE_LOCATION_COUNT_KEY, 0);
		request_android_permissions();
		
		CoroutineManager.Instance.start_coroutine        ( 	new object(), "loading_coroutine", loading_coroutine() );
		CoroutineManager.Instance.start_coroutine        ( 	new object(), "timeout_leanplum_call", timeout_leanplum_call() );
		
		ABTestManager.OnDownloadsFinished 					+= variable_downloads_complete;
		
		DeviceUtilities.OnAdvertiserIDObtained       += 	delegate (string id)
		{
			bool is_newLeanplumConversion = false;

			if (PlayerPrefs.HasKey(GameSaveKeys.get_save_key(GameSaveKeys.Ids.LeanplumConvert)))
			{
				is_newLeanplumConversion = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.LeanplumConvert), 0) == 1;
			}
			else
			{
				is_newLeanplumConversion = !StateScript.IsNewPlayer;
				PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.LeanplumConvert), is_newLeanplumConversion ? 1 : 0);
			}

			Dictionary<string, object> startArguments = new Dictionary<string, object>
			{
				{"NewLeanplumConversion", is_newLeanplumConversion.ToString()}
			};

			if (Platforms.IsiOS)
			{
				string platformID = string.Empty;

				if (CoinDozerPlatforms.IsPro == false)
				{
					platformID += "free";
				} else
				{
					platformID += "pro";	
				}

				startArguments["ios_platform_identifier"] = platformID;
			}
		
			ABTestManager.Instance.initialize(id, startArguments);
			
			#if !DEBUG_NO_METRIC_EVENT_SENT
			Metrics.initialize(id, StateScript.IsNewPlayer, false);
			#endif
		};

		CoroutineManager.Instance.start_coroutine(new object(), "leanplum_waiter", leanplum_waiter());
	}
	
	private IEnumerator loading_coroutine()
	{
		while (!s_main_scene_loaded)
		{
			for( int dots = 0; dots < NUM_LOADING_APPENDIX; dots++ )
			{
				yield return new WaitForSeconds( APPENDIX_WAIT_TIME );

				if (m_loading_text != null)
				{
					m_loading_text.text += LOADING_TEXT_APPENDIX;
				}
			}

			if (m_loading_text != null)
			{
				m_loading_text.text = LOADING_TEXT;
			}
		}
	}

	private void load_scene()
	{
		StartCoroutine(load_scene_coroutine());
	}

	private IEnumerator load_scene_coroutine()
	{
		while (s_currently_requesting_permissions)
		{
			yield return new WaitForEndOfFrame();
		}

		if (!s_main_scene_loaded)
		{	
			s_main_scene_loaded = true;
			SceneManager.LoadScene(m_scene_to_load);
		}
	}

	private IEnumerator leanplum_waiter()
	{
		while (!s_metric_called)
		{
			if (s_downloads_finished && !s_metric_called)
			{
				s_metric_called = true;
				s_ended_at      = DateTime.UtcNow;

				TimeSpan total_time = s_ended_at.Subtract(s_started_at);

				#if !DEBUG_NO_METRIC_EVENT_SENT
				var dict        = new Dictionary<string, string>() {{ "Source", "LeanPlum" }};

				dict["Type"]    = "VariableDownloadComplete";
				dict["Count"]   = VariableDownloadTime.TotalSeconds.ToString();
				Metrics.track_event( new MetricEventData("Plugins", "Performance", dict), MetricsLevel.Medium);

				if (s_main_thread != s_downloads_thread)
				{
					dict["Type"]  = "VariableDownloadThreadError";
					dict["Count"] = total_time.TotalSeconds.ToString();
					Metrics.track_event( new MetricEventData("Plugins", "Performance", dict), MetricsLevel.Medium);
				}

				dict["Type"]    = "FullBootupComplete";
				dict["Count"]   = total_time.TotalSeconds.ToString();
				Metrics.track_event( new MetricEventData("Plugins", "Performance", dict), MetricsLevel.Medium);
				#endif

				load_scene();
			}

			yield return new WaitForSeconds( 1f );
		}
		
	}

	private static void variable_downloads_complete()
	{
		VariableDownloadTime = DateTime.UtcNow.Subtract(s_started_at);
		Debug.Log("Load Time: Leanplum Download Complete: " + VariableDownloadTime);
		s_downloads_thread = Thread.CurrentThread;

		ABTestManager.OnDownloadsFinished 					-= variable_downloads_complete;
		s_downloads_finished = true;
	}

	private IEnumerator timeout_leanplum_call()
	{
		while (!s_downloads_finished && !s_timeout_called)
		{
			var now         = DateTime.UtcNow;
			TimeSpan diff   = now.Subtract(s_started_at);

			if ( diff.TotalSeconds > m_var_loaded_timeout )
			{
				s_ended_at      = now;
				s_timeout_called= true;
				#if !DEBUG_NO_METRIC_EVENT_SENT
				Metrics.track_event( new MetricEventData("VariableDownloadTimeout", "Performance", "LeanPlum", new Dictionary<string, string>() { { "Count", diff.TotalSeconds.ToString() }}), MetricsLevel.Medium);
				#endif
			}
			else
			{
				yield return new WaitForSeconds( 1f );
			}
		}

		load_scene();
	}

	private void request_android_permissions()
	{
		if (s_user_denied_permission_access_coarse_location_count < 2)
		{
			s_currently_requesting_permissions = true;

			NativeUtilitiesCallbackManager.OnRequestPermissionsResultGranted 	+= on_request_permissions_result_granted_listener;
			NativeUtilitiesCallbackManager.OnRequestPermissionsResultDenied 	+= on_request_permissions_result_denied_listener;
			
			DeviceUtilities.check_and_request_permission(AndroidDangerousPermissions.ACCESS_COARSE_LOCATION);
		}
	}

	private void on_request_permissions_result_granted_listener(AndroidDangerousPermissions permission)
	{
		finish_requesting_permissions();
	}
	
	private void on_request_permissions_result_denied_listener(AndroidDangerousPermissions permission)
	{
		if (permission == AndroidDangerousPermissions.ACCESS_COARSE_LOCATION)
		{
			s_user_denied_permission_access_coarse_location_count++;
			PlayerPrefs.SetInt(USER_DENIED_PERMISSION_ACCESS_COARSE_LOCATION_COUNT_KEY, s_user_denied_permission_access_coarse_location_count);
		}
		
		finish_requesting_permissions();
	}	

	private void finish_requesting_permissions()
	{
		NativeUtilitiesCallbackManager.OnRequestPermissionsResultGranted 	-= on_request_permissions_result_granted_listener;
		NativeUtilitiesCallbackManager.OnRequestPermissionsResultDenied 	-= on_request_permissions_result_denied_listener;

		s_currently_requesting_permissions = false;
	}
}

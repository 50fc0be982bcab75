using UnityEngine;

/// <summary>
/// App-version bookkeeping: tells whether this run is the first one of a new app version (an update) and which
/// version ran before. The version of the previous run is kept in the player prefs; init() records the current one.
/// </summary>
public class sGame : MonoBehaviour
{
	private const string PREVIOUS_VERSION_SAVE_KEY = "sGame::Version";

	private static bool s_version_loaded = false;
	private static bool s_is_new_version = false;
	private static float s_previous_version = 0.0f;

	/// <summary>True when the version that ran before this one differs from the current one (the app was updated).</summary>
	public static bool IsNewVersion
	{
		get
		{
			load_version();
			return s_is_new_version;
		}
	}

	/// <summary>The version that ran before this session (the current one for a new player).</summary>
	public static float PreviousVersion
	{
		get
		{
			load_version();
			return s_previous_version;
		}
	}

	private static float CurrentVersion
	{
		get
		{
			AppInfo app_info = AppInfo.Instance;
			return app_info != null ? app_info.Version : 0.0f;
		}
	}

	private static void load_version()
	{
		if (s_version_loaded)
		{
			return;
		}

		s_version_loaded = true;

		// a new player never ran an older version; a player with saves from before the version was recorded did
		float default_previous_version = StateScript.IsNewPlayer ? CurrentVersion : 0.0f;
		s_previous_version = PlayerPrefs.GetFloat(PREVIOUS_VERSION_SAVE_KEY, default_previous_version);
		s_is_new_version = s_previous_version != CurrentVersion;
	}

	public void init()
	{
		// read the previous version before recording the current one for the next session
		load_version();

		PlayerPrefs.SetFloat(PREVIOUS_VERSION_SAVE_KEY, CurrentVersion);
	}
}

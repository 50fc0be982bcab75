using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdSystem : MonoBehaviour
	{
	#region Static Callback Delegates
	public static event Action on_banner_loaded_event;
	public static event Action on_banner_clicked_event;

	public static event Action<string, string> on_incentivized_failed_event;
	public static event Action<string, string> on_incentivized_loaded_event;
	public static event Action<string, string> on_incentivized_displayed_event;
	public static event Action<string, string> on_incentivized_dismissed_event;
	public static event RewardGrantedAction on_reward_granted_event;
	public static event RewardFailedAction on_reward_failed_to_grant_event;

	public static event Action<string, string> on_interstitial_failed_event;
	public static event Action<string, string> on_interstitial_loaded_event;
	public static event Action<string, string> on_interstitial_displayed_event;
	public static event Action<string, string> on_interstitial_dismissed_event;
	public static event Action on_interstitial_quit_cancelled_event;
	#endregion

	#region Static Front
	//The game calls the ad system through these statics; they forward to the one AdSystem in the scene
	//and map the events onto the snake_case ones above.
	public static AdSystem Instance { get; private set; }

	//The placement of the banner when the game enables it by alias alone
	private const AdSystemBannerPosition DEFAULT_BANNER_POSITION = AdSystemBannerPosition.Top;

	/// <summary>
	/// These accessors add to and remove from the snake_case events, so a handler subscribed
	/// through either name lands in the same list.
	/// </summary>
	public static event Action OnBannerLoadedEvent { add { on_banner_loaded_event += value; } remove { on_banner_loaded_event -= value; } }
	public static event Action OnBannerClickedEvent { add { on_banner_clicked_event += value; } remove { on_banner_clicked_event -= value; } }
	public static event Action<string, string> OnIncentivizedFailedEvent { add { on_incentivized_failed_event += value; } remove { on_incentivized_failed_event -= value; } }
	public static event Action<string, string> OnIncentivizedDisplayedEvent { add { on_incentivized_displayed_event += value; } remove { on_incentivized_displayed_event -= value; } }
	public static event Action<string, string> OnIncentivizedDismissedEvent { add { on_incentivized_dismissed_event += value; } remove { on_incentivized_dismissed_event -= value; } }
	public static event RewardGrantedAction OnRewardGrantedEvent { add { on_reward_granted_event += value; } remove { on_reward_granted_event -= value; } }
	public static event RewardFailedAction OnRewardFailedToGrantEvent { add { on_reward_failed_to_grant_event += value; } remove { on_reward_failed_to_grant_event -= value; } }
	public static event Action<string, string> OnInterstitialFailedEvent { add { on_interstitial_failed_event += value; } remove { on_interstitial_failed_event -= value; } }
	public static event Action<string, string> OnInterstitialDisplayedEvent { add { on_interstitial_displayed_event += value; } remove { on_interstitial_displayed_event -= value; } }
	public static event Action<string, string> OnInterstitialDismissedEvent { add { on_interstitial_dismissed_event += value; } remove { on_interstitial_dismissed_event -= value; } }
	public static event Action OnInterstitialQuitCancelledEvent { add { on_interstitial_quit_cancelled_event += value; } remove { on_interstitial_quit_cancelled_event -= value; } }

	//A rewarded video (or offerwall) is under way; a new one waits until it ends, unless the game clears this
	public static bool IsBusy
		{
		// Without an instance the system reads as not busy and assignments are ignored.
		get { return Instance != null && Instance.m_incentivized_is_active; }
		set
			{
			if (Instance != null)
				Instance.m_incentivized_is_active = value;
			}
		}

	private bool m_initialized = false;
	private bool m_interstitials_enabled = true;

	//The static front's start: loads the ad profiles and brings up the SDK wrappers, once
	public static void initialize()
		{
		// Does nothing until Awake has set Instance. A call made too early leaves m_initialized
		// false, so a later call still initializes.
		if (Instance == null || Instance.m_initialized)
			return;

		Instance.m_initialized = true;
		Instance.init_core();
		}

	public static bool request_profile(string profile_name)
		{
		return Instance != null && Instance.do_request_profile(profile_name);
		}

	public static bool enable_banner(string placement_alias)
		{
		// Banners enabled through the static front always start at DEFAULT_BANNER_POSITION.
		return Instance != null && Instance.enable_banner(placement_alias, DEFAULT_BANNER_POSITION);
		}

	public static void show_banner()
		{
		if (Instance != null)
			Instance.do_show_banner();
		}

	public static void hide_banner()
		{
		if (Instance != null)
			Instance.do_hide_banner();
		}

	public static void next_banner()
		{
		if (Instance != null)
			Instance.do_next_banner();
		}

	public static void reset_banner_priority_cycle()
		{
		if (Instance != null)
			Instance.do_reset_banner_priority_cycle();
		}

	public static bool cache_interstitial(string placement_alias)
		{
		return Instance != null && Instance.load_interstitial(placement_alias, false);
		}

	public static bool show_interstitial(string placement_alias)
		{
		// Disabling interstitials only blocks showing; cache_interstitial still loads.
		if (Instance == null || !Instance.m_interstitials_enabled)
			return false;

		return Instance.load_interstitial(placement_alias, true);
		}

	public static void enable_interstitials()
		{
		if (Instance != null)
			Instance.m_interstitials_enabled = true;
		}

	public static void disable_interstitials()
		{
		if (Instance != null)
			Instance.m_interstitials_enabled = false;
		}

	//A video that cannot start (no ad system, no mediation or provider for the placement) reports failed, as a failed load does
	public static bool show_incentivized(string placement_alias, Dictionary<string, string> additional_data)
		{
		// A busy system refuses without raising the failed event, unlike the other refusals below.
		if (IsBusy)
			return false;

		if (Instance != null && Instance.load_incentivized(placement_alias, true, additional_data))
			return true;

		// Here the provider argument is empty and the second argument is the placement alias,
		// whereas listener-raised failures pass a split provider and placement id.
		if (on_incentivized_failed_event != null)
			on_incentivized_failed_event(string.Empty, placement_alias);
		return false;
		}

	public static void quit_game()
		{
		// Without an AdSystem the app quits at once, with no interstitial.
		if (Instance != null)
			Instance.do_quit_game();
		else
			Application.Quit();
		}
	#endregion

	#region JSON Keys
	//These keys are used to inject extra information into the JSON data that is passed from the AdSystem knowledge of
	//the current request to the Platform Ad System request in the specific requested SDK wrapper.
	public const string JSON_PROVIDER_NAME_KEY = "GC_PROVIDER_NAME";
	public const string JSON_PLACEMENT_ALIAS_KEY = "GC_PLACEMENT_ALIAS";
	public const string JSON_PLACEMENT_ID_KEY = "GC_PLACEMENT_ID";
	public const string JSON_PROVIDER_ID_KEY = "GC_PROVIDER_ID";

	public const string JSON_REWARD_AMOUNT_KEY = "REWARD_AMOUNT";
	public const string JSON_REWARD_FAILED_MESSAGE_KEY = "REWARD_FAILED_MESSAGE";
	public const string JSON_ADDITIONAL_DATA_KEY = "ADDITIONAL_DATA";
	#endregion

	#region Metric Keys
	private const string METRIC_PROVIDER_KEY = "Provider";
	private const string METRIC_PLACEMENT_KEY = "Placement";
	private const string METRIC_ADDITIONAL_DATA_KEY = "AdditionalData";
	private const string METRIC_REWARD_DATA_KEY = "RewardData";
	private const string METRIC_ERROR_KEY = "Error";
	#endregion

	#region AdSystem Core Members & Data
	/// <summary>
	/// Keyed by each wrapper's get_identity(); filled once by init_sdks.
	/// </summary>
	private Dictionary<string, AdWrapperBase> m_ad_sdk_wrappers = new Dictionary<string, AdWrapperBase>();

	private Dictionary<string, string> m_profiles = new Dictionary<string, string>();

	private AdSystemProfile m_curr_profile = null;
	private string m_curr_profile_json = string.Empty;

	private bool m_test_mode = false;
	#endregion

	#region Banner Data
	//Banner Data
	private AdProvider m_banner_provider = null;
	private AdMediation m_banner_mediation = null;
	private IBanner m_banner_interface = null;

	private AdSystemBannerPosition m_curr_position;
	private bool m_banner_shown = false;
	private bool m_banner_shown_internal = true; //internal system for requesting temporary cessation of banner display showing

	private Dictionary<string, string> m_additional_event_data_banner = null;
	#endregion

	#region Incentivized Data
	//Incentivized Data
	private AdProvider m_incentivized_provider = null;
	private AdMediation m_incentivized_mediation = null;

	private bool m_incentivized_is_active = false;
	private Dictionary<string, string> m_additional_event_data_incentivized = null;
	#endregion

	#region Interstitial Data
	//Interstitial Data
	private AdProvider m_interstitial_provider = null;
	private AdMediation m_interstitial_mediation = null;

	private bool m_interstitial_is_active = false;
	private Dictionary<string, string> m_additional_event_data_interstitial = null;

	//Closing Game on Interstitial Event
	private string m_quit_game_interstitial_placement = DEFAULT_QUIT_GAME_INTERSTITIAL_PLACEMENT;
	private const string DEFAULT_QUIT_GAME_INTERSTITIAL_PLACEMENT = "game_quit";
	private const float MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT = 20; //When the user is sent to the Google Play dialog, this is the minimum accepted amount of time that we need to wait in seconds before cancelling the ability to quit from an interstitial (they choose not to quit the game)

	private bool m_quitting_timer_running = false;
	/// <summary>
	/// Seconds the quit timer waits for the quit interstitial before closing the app.
	/// </summary>
	private const int SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL = 5;

	/// <summary>
	/// These are static, so a pending quit and its time survive a change of Instance.
	/// </summary>
	private static bool QuitOnInterstitial { get; set; }
	private static DateTime QuitTime { get; set; }
	#endregion

	#region AdSystem Core Functions
	void Awake()
		{
		// The most recently awakened AdSystem becomes Instance.
		Instance = this;
		}

	private void init_core()
		{
		// Profiles load before the SDKs start. enable_test_mode must be called before initialize
		// to reach the wrappers, because init_sdks reads m_test_mode only here.
		add_profiles();
		init_sdks();

		//Banner Init
		init_banners();

		//Interstitial Init
		init_interstitials();

		//Incentivized Init
		init_incentivized();

		SessionManager.OnApplicationQuitEvent += on_application_quit_event_listener;
		}

	public void load_profile(string json_profile_in)
		{
		// Re-requesting the loaded profile text is a no-op, so a running banner keeps its state.
		if (json_profile_in == m_curr_profile_json)
			return;

		#region Profile Uninit
		// The banner is torn down before the new profile is parsed. If parsing yields null, every
		// enable and load returns false until another profile loads.
		uninit_profile();
		#endregion

		#region Profile init
		m_curr_profile_json = json_profile_in;
		m_curr_profile = AdSystemProfileParserJSON.parse(json_profile_in);
		#endregion
		}

	private void init_sdks()
		{
		foreach (AdWrapperBase wrapper in AdSystemConfig.AdSDKs)
			{
			// Every configured wrapper is initialized with this GameObject's name, even one whose
			// identity repeats.
			wrapper.initialize(gameObject.name);

			if (m_test_mode)
				wrapper.enable_test_mode();

			// A wrapper with a repeated identity replaces the earlier one in the map. Provider
			// m_provider names must equal these identities to be found.
			m_ad_sdk_wrappers[wrapper.get_identity()] = wrapper;
			}
		}

	private void uninit_profile()
		{
		//Banners
		disable_banner();

		m_curr_profile = null;
		}

	private void add_profiles()
		{
		UnityEngine.Object[] obj = Resources.LoadAll("AdProfiles", typeof(TextAsset));

		foreach (TextAsset text in obj)
			{
			if (text == null)
				continue;
			// Removing first makes a repeated asset name replace the earlier text instead of
			// making Dictionary.Add throw.
			remove_profile(text.name);
			m_profiles.Add(text.name, text.text);
			}
		}

	private void remove_profile(string profile_name)
		{
		m_profiles.Remove(profile_name);
		}

	private bool do_request_profile(string profile_name)
		{
		string profile;
		// An unknown profile name returns false and keeps the current profile loaded.
		if (!m_profiles.TryGetValue(profile_name, out profile))
			return false;

		load_profile(profile);
		return true;
		}

	public void enable_test_mode(bool status)
		{
		m_test_mode = status;
		}

	private void on_application_quit_event_listener()
		{
		uninit_profile();
		}

	private string[] split_provider_and_placement(string provider_and_placement)
		{
		//The array returned should always be { "Provider", "Placement" }
		string[] provider_and_placement_array = new string[] { string.Empty, string.Empty };
		if (string.IsNullOrEmpty(provider_and_placement))
			return provider_and_placement_array;

		// Only the first underscore splits, so provider names must not contain one. Example:
		// "Net_slot_1" gives { "Net", "slot_1" }, and "Net" alone gives { "Net", "" }.
		int first_index = provider_and_placement.IndexOf('_'); //don't like hardcoding the underscore, but need a reasonable guarantee that this is separating in the proper place
		if (first_index < 0) //returned no index, everything is the provider, no placement
			{
			provider_and_placement_array[0] = provider_and_placement;
			return provider_and_placement_array;
			}

		provider_and_placement_array[0] = provider_and_placement.Substring(0, first_index);
		provider_and_placement_array[1] = provider_and_placement.Substring(first_index + 1);
		return provider_and_placement_array;
		}

	private T get_sdk_as<T>(string sdk_name) where T : class
		{
		// Dictionary lookups throw on a null key, so null is answered directly. An unknown name,
		// or a wrapper not implementing T, also gives null.
		if (sdk_name == null)
			return null;

		AdWrapperBase wrapper;
		m_ad_sdk_wrappers.TryGetValue(sdk_name, out wrapper);

		return wrapper as T;
		}
	#endregion

	#region Banner
	public static bool BannerVisible
		{
		// Reports the requested visibility only; it can be true while no banner wrapper is
		// enabled.
		get { return Instance != null && Instance.m_banner_shown && Instance.m_banner_shown_internal; }
		}

	public static AdSystemBannerPosition BannerPosition
		{
		get { return Instance != null ? Instance.m_curr_position : DEFAULT_BANNER_POSITION; }
		}

	#region Banner Calls
	public void request_banner(string json)
		{
		//This function is independent of an Ad Profile or Ad Mediation.
		//It will cause all banners on the target platform to spawn and to attempt to retrieve an ad. Nothing will be shown until enable_banner is used to dictate what banner configuration the AdSystem should default to (including the banner position).

		//find wrapper, get object to call create_platform_banner with
		Hashtable request_data = JSONUtility.decode_json(json) as Hashtable;

		// The placement id from the active provider is written over any value in the request. A
		// provider name with no registered wrapper drops the request.
		string provider_name = request_data[JSON_PROVIDER_NAME_KEY] as string;

		// Without an enabled banner provider there is no placement id to inject, so the request is
		// dropped.
		if (m_banner_provider == null)
			return;

		#region Inject info to request data
		//This injection will put data that is relevant to the AdSystem's perspective of this banner request.
		//This is necessary because the internal AdSystem knowledge of this request includes data about the currently requested profile, the request itself with mediation, and how the provider fits within this hierarchy.
		//The platform systems do not and should not have this data, but may need it to inform the rest of the ad system of certain details.
		request_data[JSON_PLACEMENT_ID_KEY] = m_banner_provider.m_placement_id; //this is necessary so that the platform Ad will know which placement to request for
		#endregion

		AdWrapperBase module;
		if (m_ad_sdk_wrappers.TryGetValue(provider_name, out module))
			module.create_platform_banner(request_data);
		}

	//Init Banner memory
	public void init_banners()
		{
		// Every connectivity change, whether connected or not, restarts the banner priority cycle.
		NetworkStateManager.OnConnectedEvent += on_connected_event_listener;
		}

	private void on_connected_event_listener(bool connected)
		{
		reset_banner_priority_cycle();
		}

	//This function is used to reset the state of the current banner by duplicating the current banner state,
	//destroying all banner instances, and then starting again as a new ad display request. This facilitates the reset
	//of prioritization in cases where successful display occurs slightly lower in the pool than a higher priority
	//option that may due to circumstances (such as re-enabling the internet connection while the game is running),
	//successfully display only after one or more the lower priority ads initially succeed in loading and displaying.
	private void do_reset_banner_priority_cycle()
		{
		if (m_banner_mediation == null)
			return;

		// The alias, position and shown flag are cached first, because disable_banner clears the
		// mediation they are read from.
		string cached_alias = m_banner_mediation.get_placement_alias();
		AdSystemBannerPosition cached_position = m_curr_position;
		bool cached_shown_status = m_banner_shown;
		// After disabling, m_banner_provider is null, so enable_banner takes the fresh-enable path
		// from the first provider rather than calling next().
		disable_banner();

		//these collapse or eliminate previously set internal state (such as model index of the mediation)
		enable_banner(cached_alias, cached_position);
		// Shown state is reapplied explicitly so the reset does not change what the player sees.
		if (cached_shown_status)
			show_banner();
		else
			hide_banner();
		}

	//Public Banner Functions
	//additional_data was added for supporting network level optimizations. It is not required under normal circumstances.
	public bool enable_banner(string placement_alias, AdSystemBannerPosition position, Dictionary<string, string> additional_data = null)
		{
		if (m_curr_profile == null)
			return false;

		m_banner_mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Banner);
		if (m_banner_mediation == null)
			return false;
		AdProvider first_provider = m_banner_mediation.get_first_provider();
		// The position is stored even when no provider is found, so BannerPosition can change
		// without a banner.
		m_curr_position = position;
		if (first_provider == null)
			return false;

		// Additional data is replaced only once a provider exists; earlier failures keep the
		// previous data for metrics.
		m_additional_event_data_banner = additional_data;

		// A first provider without an IBanner wrapper makes enable_banner return false without
		// trying later providers.
		IBanner banner = get_sdk_as<IBanner>(first_provider.m_provider);
		if (banner != null)
			{
			//on enable, if the banner provider definition and the banner object are the same then we are re-enabling an already running banner
			//therefore, we should refresh the banner with the next in the queue. this allows auto-refresh priority promotion for slot 1.
			if (m_banner_provider == first_provider && m_banner_interface == banner)
				{
				// The same provider and wrapper means this banner is already running, so it
				// advances instead of re-enabling.
				next_banner();
				}
			else
				{
				m_banner_provider = first_provider;
				m_banner_interface = banner;
				//we need another check in case enabling this banner failed
				if (!m_banner_interface.enable((int)AdSystemConfig.BannerCycleRefreshFrequency, m_curr_position, m_banner_provider.m_params))
					return try_next_banner();
				}
			//make sure we conform to the set state; this perpetuates the state of banner display across enable/disable; the idea being that the user controls this
			if (m_banner_shown)
				show_banner();
			else
				hide_banner();
			return true;
			}

		return false;
		}

	private bool try_next_banner()
		{
		//This handles trying to reinitialize enable a wrapper if the designated provider fails to enable the banner
		if (m_banner_mediation == null)
			return false;
		// Recurses down the mediation list until a wrapper enables or the list ends. A provider
		// with no IBanner wrapper ends the walk with false instead of skipping ahead.
		m_banner_provider = m_banner_mediation.get_next_provider();
		if (m_banner_provider == null)
			return false;
		IBanner banner = get_sdk_as<IBanner>(m_banner_provider.m_provider);
		if (banner != null)
			{
			m_banner_interface = banner;
			//need to immediately check the returned success status of enable and then try again if almost
			if (!m_banner_interface.enable((int)AdSystemConfig.BannerCycleRefreshFrequency, m_curr_position, m_banner_provider.m_params))
				return try_next_banner();
			//make sure we perpetuate the current display state on next banner
			if (m_banner_shown)
				show_banner();
			else
				hide_banner();
			return true;
			}
		return false;
		}

	public void disable_banner()
		{
		// With no active banner, nothing is cleared, including the mediation.
		if (m_banner_provider == null || m_banner_interface == null)
			return;
		m_banner_interface.disable();
		m_banner_provider = null;
		m_banner_mediation = null;
		m_banner_interface = null;
		}

	private void do_show_banner()
		{
		m_banner_shown = true;
		resolve_banner_visibility();
		}

	private void do_hide_banner()
		{
		m_banner_shown = false;
		resolve_banner_visibility();
		}

	public void show_banner_internal()
		{
		m_banner_shown_internal = true;
		resolve_banner_visibility();
		}

	public void hide_banner_internal()
		{
		m_banner_shown_internal = false;
		resolve_banner_visibility();
		}

	public void resolve_banner_visibility()
		{
		if (m_banner_interface == null)
			return;

		// Showing needs both the caller's request and the internal flag. Full-screen ads lower the
		// internal flag and their dismissal or final failure raises it.
		if (m_banner_shown == true && m_banner_shown_internal == true)
			m_banner_interface.show();
		else
			m_banner_interface.hide();
		}

	private void do_next_banner()
		{
		if (m_banner_interface != null)
			m_banner_interface.next();
		}

	//Banner is currently using a standardized name for the ad placement parameter
	private void track_banner_metrics(string provider, string action_type, MetricsLevel level)
		{
		if (string.IsNullOrEmpty(provider) || string.IsNullOrEmpty(action_type))
			return;

		var event_object = new Dictionary<string, string>();
		event_object[METRIC_PROVIDER_KEY] = provider;
		string additional_data_str = string.Empty;
		if (m_additional_event_data_banner != null && m_additional_event_data_banner.Count > 0)
			additional_data_str = m_additional_event_data_banner.to_json();
		event_object[METRIC_ADDITIONAL_DATA_KEY] = additional_data_str;

		Metrics.track_event(new MetricEventData(action_type, "Ads", "Banner", event_object), level);
		}
	#endregion

	#region Banner Listeners
	public void banner_failed_to_load_listener(string provider_and_placement)
		{
		// The failed banner is disabled before the next is tried, so only one wrapper holds the
		// banner.
		m_banner_interface.disable();
		try_next_banner();
		}

	public void banner_clicked_listener(string provider_and_placement)
		{ }

	public void banner_loaded_listener(string provider_and_placement)
		{
		resolve_banner_visibility();
		}
	#endregion

	#region Banner Metrics Listeners
	public void track_banner_failed_to_load_listener(string provider_and_placement)
		{
		track_banner_metrics(provider_and_placement, "FailedToLoad", MetricsLevel.Normal);
		}

	public void track_banner_clicked_listener(string provider_and_placement)
		{
		track_banner_metrics(provider_and_placement, "Pressed", MetricsLevel.Vital);
		}

	public void track_banner_loaded_listener(string provider_and_placement)
		{
		// Loads while the caller has the banner hidden are not counted as displays.
		if (m_banner_shown)
			track_banner_metrics(provider_and_placement, "Displayed", MetricsLevel.Vital);
		}
	#endregion
	#endregion

	#region Incentivized
	/// <summary>
	/// RewardInfo is passed by ref, so a handler that changes it affects later handlers in the same
	/// invocation list.
	/// </summary>
	public delegate void RewardGrantedAction(ref RewardInfo info);
	public delegate void RewardFailedAction(ref RewardInfo info);
	public void request_incentivized(string json)
		{
		//find wrapper, get object to call create_platform_incentivized with
		Hashtable request_data = JSONUtility.decode_json(json) as Hashtable;

		string provider_name = request_data[JSON_PROVIDER_NAME_KEY] as string;

		#region Inject info to request data
		//This injection will put data that is relevant to the AdSystem's perspective of this incentivized request.
		//This is necessary because the internal AdSystem knowledge of this request includes data about the currently requested profile, the request itself with mediation, and how the provider fits within this hierarchy.
		//The platform systems do not and should not have this data, but may need it to inform the rest of the ad system of certain details.
		request_data[JSON_PLACEMENT_ID_KEY] = m_incentivized_provider.m_placement_id; //this is necessary so that the platform Ad will know which placement to request for
		if (!request_data.ContainsKey(JSON_PLACEMENT_ALIAS_KEY) && m_incentivized_mediation != null) //needs this one in case the placement is executed inline (avoiding the use of show_incentivized)
			request_data[JSON_PLACEMENT_ALIAS_KEY] = m_incentivized_mediation.m_placement_alias;
		#endregion

		AdWrapperBase module;
		if (m_ad_sdk_wrappers.TryGetValue(provider_name, out module))
			module.create_platform_incentivized(request_data);
		}

	//Init Incentivized memory
	public void init_incentivized()
		{
		SessionManager.OnApplicationPauseEvent += on_application_pause_incentivized;
		SessionManager.OnApplicationResumeEvent += on_application_resume_incentivized;
		}

	private void on_application_pause_incentivized(bool should_start_new_session)
		{
		if (m_incentivized_mediation == null || m_incentivized_provider == null)
			return;
		// Pause and resume reach only the current provider's wrapper, and only after a load has
		// set a mediation.
		IIncentivized incentivized = get_sdk_as<IIncentivized>(m_incentivized_provider.m_provider);
		if (incentivized != null)
			incentivized.on_pause();
		}

	private void on_application_resume_incentivized(bool should_start_new_session)
		{
		if (m_incentivized_mediation == null || m_incentivized_provider == null)
			return;
		IIncentivized incentivized = get_sdk_as<IIncentivized>(m_incentivized_provider.m_provider);
		if (incentivized != null)
			incentivized.on_unpause();
		}

	public bool has_cached_incentivized(string placement_alias)
		{
		//Iterate through mediation if it needs to
		if (m_curr_profile == null)
			return false;

		AdMediation mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Incentivized);
		if (mediation == null)
			return false;

		AdProvider provider = mediation.get_first_provider();
		if (provider == null)
			return false;

		// Walks the mediation from first to last provider and stops at the first wrapper reporting
		// a cached ad. Providers without an IIncentivized wrapper are skipped.
		while (provider != null)
			{
			IIncentivized ad = get_sdk_as<IIncentivized>(provider.m_provider);
			if (ad != null)
				{
				bool has_cached = ad.has_cached(provider.m_placement_id);
				if (has_cached)
					return true;
				}
			provider = mediation.get_next_provider();
			}

		return false;
		}

	public bool load_incentivized(string placement_alias, bool show_immediate, Dictionary<string, string> additional_data = null)
		{
		if (m_curr_profile == null)
			return false;

		m_incentivized_mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Incentivized);
		if (m_incentivized_mediation == null)
			return false;

		// The mode is stored on the mediation so fallbacks in try_next_incentivized show or cache
		// just as the first request did.
		m_incentivized_mediation.m_cache_placement = !show_immediate;
		m_incentivized_provider = m_incentivized_mediation.get_first_provider();

		if (m_incentivized_provider == null)
			return false;

		m_additional_event_data_incentivized = additional_data;

		//Iterate through mediation if it needs to
		if (show_or_cache_incentivized(show_immediate))
			return true;

		return false;
		}

	private bool try_next_incentivized()
		{
		if (m_incentivized_mediation == null)
			return false;

		m_incentivized_provider = m_incentivized_mediation.get_next_provider();
		if (m_incentivized_provider != null && show_or_cache_incentivized(!m_incentivized_mediation.m_cache_placement))
			{
			return true;
			}
		return false;
		}

	private bool show_or_cache_incentivized(bool show_immediate)
		{
		// Callers must have set m_incentivized_provider and m_incentivized_mediation; both load
		// paths check them first.
		IIncentivized incentivized = get_sdk_as<IIncentivized>(m_incentivized_provider.m_provider);
		if (incentivized != null)
			{
			if (show_immediate)
				{
				// The active flag and banner hide come before show. The dismissed and
				// final-failure listeners undo both, while caching touches neither.
				m_incentivized_is_active = true;
				hide_banner_internal();
				incentivized.show(m_incentivized_mediation.m_placement_alias, m_incentivized_provider.m_placement_id);
				}
			else
				{
				// Caching leaves IsBusy false, so a later show_incentivized is not blocked by it.
				incentivized.cache(m_incentivized_mediation.m_placement_alias, m_incentivized_provider.m_placement_id);
				}
			return true;
			}
		return false;
		}

	private void track_incentivized_metrics(string provider_and_placement, string action_type, MetricsLevel level)
		{
		if (string.IsNullOrEmpty(provider_and_placement))
			return;
		if (string.IsNullOrEmpty(action_type))
			return;

		// Metrics log the split placement id, not the placement alias.
		string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
		string provider = provider_and_placement_split[0];
		string placement_id = provider_and_placement_split[1];

		var event_object = new Dictionary<string, string>();
		event_object[METRIC_PROVIDER_KEY] = provider;
		event_object[METRIC_PLACEMENT_KEY] = placement_id;
		string additional_data_str = string.Empty;
		if (m_additional_event_data_incentivized != null && m_additional_event_data_incentivized.Count > 0)
			additional_data_str = m_additional_event_data_incentivized.to_json();
		event_object[METRIC_ADDITIONAL_DATA_KEY] = additional_data_str;

		// Video and offerwall metrics go under "Monetization", while banners and interstitials go
		// under "Ads".
		Metrics.track_event(new MetricEventData(action_type, "Monetization", is_offerwall(provider) ? "Offerwall" : "Video", event_object), level);
		}

	private void track_reward_granted_metrics(ref RewardInfo info)
		{
		var event_object = new Dictionary<string, string>();
		event_object[METRIC_PROVIDER_KEY] = info.m_provider_name ?? string.Empty;
		event_object[METRIC_PLACEMENT_KEY] = info.m_placement_alias ?? string.Empty;
		event_object[METRIC_REWARD_DATA_KEY] = info.m_additional_data ?? string.Empty;

		string additional_data_str = string.Empty;
		if (m_additional_event_data_incentivized != null && m_additional_event_data_incentivized.Count > 0)
			additional_data_str = m_additional_event_data_incentivized.to_json();
		event_object[METRIC_ADDITIONAL_DATA_KEY] = additional_data_str;

		Metrics.track_event(new MetricEventData("RewardGranted", "Monetization", info.m_is_offerwall ? "Offerwall" : "Video", event_object, info.m_reward_amount), MetricsLevel.Vital);

		// Offerwall completions carry the reward amount; video completions are tracked without
		// one.
		if (info.m_is_offerwall)
			{
			AppsFlyer.track_event("OfferCompleted", info.m_reward_amount);
			}
		else
			{
			AppsFlyer.track_event("VideoCompleted");
			}
		}

	private void track_reward_failure_metrics(ref RewardInfo info)
		{
		var event_object = new Dictionary<string, string>();
		event_object[METRIC_PROVIDER_KEY] = info.m_provider_name ?? string.Empty;
		event_object[METRIC_PLACEMENT_KEY] = info.m_placement_alias ?? string.Empty;
		event_object[METRIC_ERROR_KEY] = info.m_error_message ?? string.Empty;
		event_object[METRIC_REWARD_DATA_KEY] = info.m_additional_data ?? string.Empty;

		string additional_data_str = string.Empty;
		if (m_additional_event_data_incentivized != null && m_additional_event_data_incentivized.Count > 0)
			additional_data_str = m_additional_event_data_incentivized.to_json();
		event_object[METRIC_ADDITIONAL_DATA_KEY] = additional_data_str;

		Metrics.track_event(new MetricEventData("RewardFailed", "Monetization", info.m_is_offerwall ? "Offerwall" : "Video", event_object), MetricsLevel.Vital);
		}

	private RewardInfo parse_reward_info(string json_data)
		{
		string provider = string.Empty;
		string placement_alias = string.Empty;
		string placement_id = string.Empty;
		int reward_amount = 0;
		string error_message = string.Empty;

		Hashtable response_data = JSONUtility.decode_json(json_data) as Hashtable;

		// Missing keys read as empty strings. A present value that is not a string after decoding
		// reads as null.
		provider = response_data.ContainsKey(JSON_PROVIDER_NAME_KEY) ? response_data[JSON_PROVIDER_NAME_KEY] as string : string.Empty;
		placement_alias = response_data.ContainsKey(JSON_PLACEMENT_ALIAS_KEY) ? response_data[JSON_PLACEMENT_ALIAS_KEY] as string : string.Empty;
		//if this isn't explicitly a placement request, we're relying on the AdProvider to properly represent the placement alias  it is attached to in its structure
		placement_id = m_incentivized_provider != null ? m_incentivized_provider.m_placement_id : "unknown";

		// An amount key wins over a failure message; when both are present the message is ignored.
		if (response_data.ContainsKey(JSON_REWARD_AMOUNT_KEY))
			{
			string reward_amount_str = response_data[JSON_REWARD_AMOUNT_KEY] as string;
			// The amount must arrive as a string holding an integer. "12" gives 12, while "12.5",
			// "" or a non-string gives 0 with an error message set.
			bool parsed_reward_amount_suceeded = !string.IsNullOrEmpty(reward_amount_str) && int.TryParse(reward_amount_str, out reward_amount);
			if (!parsed_reward_amount_suceeded)
				error_message = "Reward string failed to parse into an integer. String: " + reward_amount_str;
			}
		else if (response_data.ContainsKey(JSON_REWARD_FAILED_MESSAGE_KEY))
			{
			error_message = response_data[JSON_REWARD_FAILED_MESSAGE_KEY] as string;
			if (string.IsNullOrEmpty(error_message))
				error_message = "Unknown reward error; failure message was not provided";
			}

		// Additional data is never null in the result, so metrics can store it directly.
		string additional_data = string.Empty;
		if (response_data.ContainsKey(JSON_ADDITIONAL_DATA_KEY))
			{
			additional_data = response_data[JSON_ADDITIONAL_DATA_KEY] as string;
			if (string.IsNullOrEmpty(additional_data))
				additional_data = string.Empty;
			}

		return new RewardInfo(provider, placement_alias, placement_id, is_offerwall(provider), reward_amount, error_message, additional_data);
		}

	#region Incentivized Listeners
	public void incentivized_failed_to_load_listener(string provider_and_placement)
		{
		if (m_incentivized_mediation == null || m_incentivized_provider == null)
			return;
		// A failure counts for the active request on an exact provider_placement match, or when
		// the message merely starts with the active provider's name.
		string identifier = m_incentivized_provider.m_provider + "_" + m_incentivized_provider.m_placement_id;

		//platform messages may not include the placement; prefix should be sufficient
		if (identifier == provider_and_placement || provider_and_placement.StartsWith(m_incentivized_provider.m_provider))
			{
			// Failure moves down the mediation list first. Only when no provider is left is the
			// video cleared as inactive, the banner restored and the failure raised.
			if (!try_next_incentivized())
				{
				m_incentivized_is_active = false;
				show_banner_internal();
				if (on_incentivized_failed_event != null)
					{
					string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
					on_incentivized_failed_event(provider_and_placement_split[0], provider_and_placement_split[1]);
					}
				}
			}
		}

	public void incentivized_loaded_listener(string provider_and_placement)
		{
		if (on_incentivized_loaded_event != null)
			{
			string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
			on_incentivized_loaded_event(provider_and_placement_split[0], provider_and_placement_split[1]);
			}
		}

	public void incentivized_displayed_listener(string provider_and_placement)
		{
		if (on_incentivized_displayed_event != null)
			{
			string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
			on_incentivized_displayed_event(provider_and_placement_split[0], provider_and_placement_split[1]);
			}
		}

	public void incentivized_clicked_listener(string provider_and_placement)
		{ }

	public void incentivized_dismissed_listener(string provider_and_placement)
		{
		// Dismissal clears the video state whatever provider reports it; there is no identity
		// check as in the failure listener.
		m_incentivized_is_active = false;
		show_banner_internal();
		if (on_incentivized_dismissed_event != null)
			{
			string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
			on_incentivized_dismissed_event(provider_and_placement_split[0], provider_and_placement_split[1]);
			}
		}

	public void incentivized_reward_granted_listener(string reward_granted_json)
		{
		RewardInfo info = parse_reward_info(reward_granted_json);
		// A parse error turns a granted message into a failed one. A message with neither amount
		// nor failure key counts as granted with amount 0.
		if (string.IsNullOrEmpty(info.m_error_message))
			{
			if (on_reward_granted_event != null)
				on_reward_granted_event(ref info);
			}
		else
			{
			if (on_reward_failed_to_grant_event != null)
				on_reward_failed_to_grant_event(ref info);
			}
		}

	public void incentivized_reward_failed_to_grant_listener(string reward_failed_json)
		{
		RewardInfo info = parse_reward_info(reward_failed_json);
		if (on_reward_failed_to_grant_event != null)
			on_reward_failed_to_grant_event(ref info);

		track_reward_failure_metrics(ref info); //redundant with track_incentivized_reward_failed_to_grant_listener
		}
	#endregion

	#region Incentivized Metrics Listeners
	public void track_incentivized_failed_to_load_listener(string provider_and_placement)
		{
		track_incentivized_metrics(provider_and_placement, "FailedToLoad", MetricsLevel.Normal);
		}

	public void track_incentivized_loaded_listener(string provider_and_placement)
		{
		}

	public void track_incentivized_already_loaded_listener(string provider_and_placement)
		{
		}

	public void track_incentivized_displayed_listener(string provider_and_placement)
		{
		track_incentivized_metrics(provider_and_placement, "Displayed", MetricsLevel.Vital);
		}

	public void track_incentivized_clicked_listener(string provider_and_placement)
		{
		track_incentivized_metrics(provider_and_placement, "Pressed", MetricsLevel.Vital);
		}

	public void track_incentivized_dismissed_listener(string provider_and_placement)
		{
		track_incentivized_metrics(provider_and_placement, "Dismissed", MetricsLevel.Normal);
		}

	public void track_incentivized_reward_granted_listener(string reward_granted_json)
		{
		RewardInfo info = parse_reward_info(reward_granted_json);

		if (string.IsNullOrEmpty(info.m_error_message))
			track_reward_granted_metrics(ref info);
		else
			track_reward_failure_metrics(ref info);
		}

	public void track_incentivized_reward_failed_to_grant_listener(string reward_failed_json)
		{
		RewardInfo info = parse_reward_info(reward_failed_json);

		track_reward_failure_metrics(ref info);
		}
	#endregion

	public bool is_incentivized_active()
		{
		return m_incentivized_is_active;
		}

	/// <summary>
	/// A provider counts as an offerwall when its name contains the checked substring. This picks
	/// the "Offerwall" metric category and the reward tracking path.
	/// </summary>
	private bool is_offerwall(string provider_name)
		{
		//The following offerwalls are valid options:
		//	Tapjoy
		//	Tapjoy (Android)
		if (!string.IsNullOrEmpty(provider_name))
			{
			if (provider_name.Contains("Tapjoy"))
				return true;
			}
		return false;
		}
	#endregion

	#region Interstitials
	public string QuitInterstitialPlacement
		{
		get { return m_quit_game_interstitial_placement; }
		set
			{
			// Null or empty restores DEFAULT_QUIT_GAME_INTERSTITIAL_PLACEMENT, so the quit flow
			// always has an alias to look up.
			if (string.IsNullOrEmpty(value))
				m_quit_game_interstitial_placement = DEFAULT_QUIT_GAME_INTERSTITIAL_PLACEMENT;
			else
				m_quit_game_interstitial_placement = value;
			}
		}

	public void request_interstitial(string json)
		{
		//find wrapper, get object to call create_platform_interstitial with
		Hashtable request_data = JSONUtility.decode_json(json) as Hashtable;

		string provider_name = request_data[JSON_PROVIDER_NAME_KEY] as string;

		if (m_interstitial_provider == null)
			return;

		#region Inject info to request data
		//This injection will put data that is relevant to the AdSystem's perspective of this interstitial request.
		//This is necessary because the internal AdSystem knowledge of this request includes data about the currently requested profile, the request itself with mediation, and how the provider fits within this hierarchy.
		//The platform systems do not and should not have this data, but may need it to inform the rest of the ad system of certain details.
		request_data[JSON_PLACEMENT_ID_KEY] = m_interstitial_provider.m_placement_id; //this is necessary so that the platform Ad will know which placement to request for
		if (!request_data.ContainsKey(JSON_PLACEMENT_ALIAS_KEY) && m_interstitial_mediation != null) //needs this one in case the placement is executed inline (avoiding the use of show_incentivized)
			request_data[JSON_PLACEMENT_ALIAS_KEY] = m_interstitial_mediation.m_placement_alias;
		#endregion

		AdWrapperBase module;
		if (m_ad_sdk_wrappers.TryGetValue(provider_name, out module))
			module.create_platform_interstitial(request_data);
		}

	//Init Interstitial memory
	public void init_interstitials()
		{
		SessionManager.OnApplicationPauseEvent += on_application_pause_interstitials;
		SessionManager.OnApplicationResumeEvent += on_application_resume_interstitials;
		}

	private void on_application_pause_interstitials(bool should_start_new_session)
		{
		call_interstitial_paused();
		}

	private void call_interstitial_paused()
		{
		if (m_interstitial_mediation == null || m_interstitial_provider == null)
			return;
		IInterstitial interstitial = get_sdk_as<IInterstitial>(m_interstitial_provider.m_provider);
		if (interstitial != null)
			interstitial.on_pause();
		}

	/// <summary>
	/// On Android, a resume more than MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT after QuitTime means
	/// the player stayed, so the pending quit is dropped. Example: quit requested at 10:00:00,
	/// resumed at 10:00:25, and 25 &gt; 20 cancels it. Resumed at 10:00:12, the quit stays armed.
	/// </summary>
	private void on_application_resume_interstitials(bool should_start_new_session)
		{
		call_interstitial_unpaused();

		//Check to see if we have discontinued Quitting. Don't want to accidently quit the game later
		if (Platforms.platform == Platform.Android && QuitOnInterstitial)
			{
			//Check if "20 seconds" has transpired. If so, it wasn't google. Or the user cancelled.
			if (DateTime.Now > QuitTime.AddSeconds(MIN_TIME_SPAN_IN_SECONDS_TO_CANCEL_QUIT))
				on_user_avoided_quit_interstitial();
			}
		}

	private void call_interstitial_unpaused()
		{
		if (m_interstitial_mediation == null || m_interstitial_provider == null)
			return;
		IInterstitial interstitial = get_sdk_as<IInterstitial>(m_interstitial_provider.m_provider);
		if (interstitial != null)
			interstitial.on_unpause();
		}

	public bool has_cached_interstitial(string placement_alias)
		{
		//Iterate through mediation if it needs to
		if (m_curr_profile == null)
			return false;

		AdMediation mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Interstitial);
		if (mediation == null)
			return false;

		AdProvider provider = mediation.get_first_provider();
		if (provider == null)
			return false;

		// Same walk as for videos, with IInterstitial wrappers.
		while (provider != null)
			{
			IInterstitial ad = get_sdk_as<IInterstitial>(provider.m_provider);
			if (ad != null)
				{
				bool has_cached = ad.has_cached(provider.m_placement_id);
				if (has_cached)
					return true;
				}
			provider = mediation.get_next_provider();
			}

		return false;
		}

	public bool load_interstitial(string placement_alias, bool show_immediate, Dictionary<string, string> additional_data = null)
		{
		if (m_curr_profile == null)
			return false;

		m_interstitial_mediation = m_curr_profile.get_mediation(placement_alias, AdMediation.ServiceType.Interstitial);
		if (m_interstitial_mediation == null)
			return false;

		// The mode is stored so fallback providers keep showing or caching as the first did.
		m_interstitial_mediation.m_cache_placement = !show_immediate;
		m_interstitial_provider = m_interstitial_mediation.get_first_provider();

		if (m_interstitial_provider == null)
			return false;

		m_additional_event_data_interstitial = additional_data;

		if (show_or_cache_interstitial(show_immediate))
			return true;

		return false;
		}

	private bool try_next_interstitial()
		{
		if (m_interstitial_mediation == null)
			return false;

		m_interstitial_provider = m_interstitial_mediation.get_next_provider();
		if (m_interstitial_provider != null && show_or_cache_interstitial(!m_interstitial_mediation.m_cache_placement))
			{
			return true;
			}

		// Running out of interstitial providers while a quit is pending ends the app here, so the
		// player is never left in a game they asked to leave.
		if (QuitOnInterstitial) //If we are quitting on interstitial, but couldn't show it. Just Quit.
			Application.Quit();

		return false;
		}

	private bool show_or_cache_interstitial(bool show_immediate)
		{
		IInterstitial interstitial = get_sdk_as<IInterstitial>(m_interstitial_provider.m_provider);
		if (interstitial != null)
			{
			if (show_immediate)
				{
				// Same ordering as for videos: flag and banner hide before show, undone on dismiss
				// or final failure.
				m_interstitial_is_active = true;
				hide_banner_internal();
				interstitial.show(m_interstitial_mediation.m_placement_alias, m_interstitial_provider.m_placement_id);
				}
			else
				{
				interstitial.cache(m_interstitial_mediation.m_placement_alias, m_interstitial_provider.m_placement_id);
				}
			return true;
			}
		return false;
		}

	private void track_interstitial_metrics(string provider_and_placement, string action_type, MetricsLevel level)
		{
		if (string.IsNullOrEmpty(provider_and_placement))
			return;
		if (string.IsNullOrEmpty(action_type))
			return;

		string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
		string provider = provider_and_placement_split[0];
		string placement_id = provider_and_placement_split[1];

		var event_object = new Dictionary<string, string>();
		event_object[METRIC_PROVIDER_KEY] = provider;
		event_object[METRIC_PLACEMENT_KEY] = placement_id;
		string additional_data_str = string.Empty;
		if (m_additional_event_data_interstitial != null && m_additional_event_data_interstitial.Count > 0)
			additional_data_str = m_additional_event_data_interstitial.to_json();
		event_object[METRIC_ADDITIONAL_DATA_KEY] = additional_data_str;

		Metrics.track_event(new MetricEventData(action_type, "Ads", "Interstitial", event_object), level);
		}

	#region Interstitial Listeners
	public void interstitial_failed_to_load_listener(string provider_and_placement)
		{
		if (m_interstitial_mediation == null || m_interstitial_provider == null)
			return;
		string identifier = m_interstitial_provider.m_provider + "_" + m_interstitial_provider.m_placement_id;

		//platform messages may not include the placement; prefix should be sufficient
		if (identifier == provider_and_placement || provider_and_placement.StartsWith(m_interstitial_provider.m_provider))
			{
			// The same fallback order applies as for videos. During a quit, try_next_interstitial
			// has already quit the app when the list runs out.
			if (!try_next_interstitial())
				{
				m_interstitial_is_active = false;
				show_banner_internal();
				if (on_interstitial_failed_event != null)
					{
					string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
					on_interstitial_failed_event(provider_and_placement_split[0], provider_and_placement_split[1]);
					}
				}
			}
		}

	public void interstitial_loaded_listener(string provider_and_placement)
		{
		if (on_interstitial_loaded_event != null)
			{
			string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
			on_interstitial_loaded_event(provider_and_placement_split[0], provider_and_placement_split[1]);
			}
		}

	public void interstitial_displayed_listener(string provider_and_placement)
		{
		if (on_interstitial_displayed_event != null)
			{
			string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
			on_interstitial_displayed_event(provider_and_placement_split[0], provider_and_placement_split[1]);
			}
		}

	public void interstitial_clicked_listener(string provider_and_placement)
		{ }

	public void interstitial_dismissed_listener(string provider_and_placement)
		{
		// Any interstitial dismissed while QuitOnInterstitial is set ends the app, not only the
		// one shown for quitting. Clearing the flag first is the only way to keep the game
		// running.
		if (QuitOnInterstitial)
			Application.Quit();

		m_interstitial_is_active = false;
		show_banner_internal();
		if (on_interstitial_dismissed_event != null)
			{
			string[] provider_and_placement_split = split_provider_and_placement(provider_and_placement);
			on_interstitial_dismissed_event(provider_and_placement_split[0], provider_and_placement_split[1]);
			}
		}
	#endregion

	#region Interstitial Metrics Listeners
	public void track_interstitial_failed_to_load_listener(string provider_and_placement)
		{
		track_interstitial_metrics(provider_and_placement, "FailedToLoad", MetricsLevel.Normal);
		}

	public void track_interstitial_loaded_listener(string provider_and_placement)
		{
		}

	public void track_interstitial_already_loaded_listener(string provider_and_placement)
		{
		}

	public void track_interstitial_displayed_listener(string provider_and_placement)
		{
		track_interstitial_metrics(provider_and_placement, "Displayed", MetricsLevel.Vital);
		}

	public void track_interstitial_clicked_listener(string provider_and_placement)
		{
		track_interstitial_metrics(provider_and_placement, "Pressed", MetricsLevel.Vital);
		}

	public void track_interstitial_dismissed_listener(string provider_and_placement)
		{
		track_interstitial_metrics(provider_and_placement, "Dismissed", MetricsLevel.Normal);
		}
	#endregion

	public static bool is_interstitial_active()
		{
		return Instance != null && Instance.m_interstitial_is_active;
		}

	private void on_user_avoided_quit_interstitial()
		{
		// Clearing the flag also stops a running quit timer at its next one-second check.
		QuitOnInterstitial = false;

		if (on_interstitial_quit_cancelled_event != null)
			on_interstitial_quit_cancelled_event();
		}

	private void do_quit_game()
		{
		// QuitTime is stamped before the early return, so a repeated quit request restarts the
		// resume window that on_application_resume_interstitials measures.
		QuitTime = DateTime.Now;

		// While a quit interstitial is pending, further quit requests only refresh QuitTime and
		// never load a second ad.
		if (QuitOnInterstitial) //already displaying interstitial, don't attempt to retrieve another one
			return;

		// Offline there is no ad to wait for, so the app quits at once.
		if (!NetworkStateManager.isConnected)
			Application.Quit();
		else
			{
			// The flag must be set before load_interstitial, because a failing mediation chain
			// reads it in try_next_interstitial to decide to quit.
			QuitOnInterstitial = true;
			// This calls load_interstitial directly, so the quit ad ignores disable_interstitials.
			if (!load_interstitial(QuitInterstitialPlacement, true))
				Application.Quit();
			// The timer quits the app if neither a dismissal nor a cancel arrives within
			// SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL seconds.
			StartCoroutine(quitting_timeout_coroutine());
			}
		}

	/// <summary>
	/// Quits after SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL one-second waits, or stops early once
	/// QuitOnInterstitial is cleared. With 5, the app quits about 5 seconds after the request.
	/// </summary>
	private IEnumerator quitting_timeout_coroutine()
		{
		// Only one timer runs at a time; a second coroutine started meanwhile exits without
		// counting.
		if (m_quitting_timer_running)
			yield break; //another coroutine is handling it
		else
			m_quitting_timer_running = true;

		// WaitForSeconds counts scaled time, so a Time.timeScale of 0 stalls this countdown.
		int quitting_popup_timer = 0;
		while (quitting_popup_timer < SECONDS_TO_WAIT_FOR_QUIT_INTERSTITIAL)
			{
			yield return new WaitForSeconds(1f);
			// The flag is read only after each whole second, so a cancel takes effect up to one
			// second late.
			if (!QuitOnInterstitial) //returned early
				{
				m_quitting_timer_running = false;
				yield break;
				}
			quitting_popup_timer++;
			}

		m_quitting_timer_running = false;

		Application.Quit();
		}
    #endregion
    }

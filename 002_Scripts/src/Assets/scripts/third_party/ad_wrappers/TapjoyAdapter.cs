/*
 * Wraps the Tapjoy SDK as an incentivized ad provider. initialize connects, retrying after
 * failures until the first success, then creates the offer wall placement and subscribes to SDK
 * events; show displays the wall when content is ready and otherwise reports a load failure to the
 * callback object. Once connected, a heartbeat coroutine polls the currency balance at growing
 * intervals, and each balance is turned into points according to the static RewardMethod, then
 * either spent (MethodOne, rewarded when the spend succeeds) or rewarded directly. Lifetime totals
 * persist in PlayerPrefs under keys that include the advertiser ID, so they are only loaded after
 * that ID arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapjoyAdapter : AdWrapperBase, IIncentivized {
	/// <summary>
	/// Names under which CoroutineManager tracks the polling and reconnect coroutines, so shutdown
	/// can stop them by name.
	/// </summary>
	private const string TAPJOY_HEARTBEAT_COROUTINE_NAME = "tapjoy_heartbeat_coroutine";
	private const string TAPJOY_CONNECTION_COROUTINE_NAME = "connect_to_tapjoy_coroutine";
	/// <summary>
	/// Prefixes of the PlayerPrefs keys; "::" and the advertiser ID are appended once the ID is
	/// known.
	/// </summary>
	private const string LIFETIME_TAPJOY_POINTS_SAVE_KEY = "TapjoyAdapter::LifeTimeTapjoyPoints";
	private const string LIFETIME_TAPJOY_POINTS_AWARDED_SAVE_KEY = "TapjoyAdapter::LifeTimeTapjoyPointsAwarded";
	private const string OFFERWALL_PLACEMENT = "offer_wall";
	private const string PARAM_PLACEMENT = "Placement";
	private const string PARAM_ADDITIONAL_DATA = "AdditionalData";

	/// <summary>
	/// Extra pause the heartbeat inserts after a spend is issued, before its next balance poll.
	/// </summary>
	private const float SPEND_POINT_TIMEOUT = 10.0f;
	/// <summary>
	/// Delay before each reconnect attempt after a failed connection.
	/// </summary>
	private const float CONNECTION_TIMEOUT = 10.0f;

	/// <summary>
	/// Delays between balance polls; the index moves one step per poll and stops on the last entry,
	/// so after show resets it the polls are spaced 1, 2, 4, 8, 10, 15, 15... seconds.
	/// </summary>
	[SerializeField]
	private float[] m_get_tap_points_heartbeat_seconds = new float[] { 1f, 2f, 4f, 8f, 10f, 15f };
	/// <summary>
	/// Index whose poll sends "incentivized_delayed_listener"; with the defaults that is the fifth
	/// poll after a reset, once 1+2+4+8 = 15 seconds have been waited.
	/// </summary>
	[SerializeField]
	private int m_heartbeat_warn_index = 4;
	/// <summary>
	/// Starts on the last index, so before any show the heartbeat polls at the slowest interval.
	/// </summary>
	private int m_heartbeat_index = 5;
	/// <summary>
	/// Set by the first successful connect; after that, failures no longer schedule reconnects and
	/// the reconnect coroutine skips its wait.
	/// </summary>
	private bool m_connected_to_tapjoy_once = false;
	/// <summary>
	/// Keeps at most one balance request outstanding; both the success and failure responses clear
	/// it.
	/// </summary>
	private bool m_loading_tap_points = false;
	/// <summary>
	/// Set when a spend is issued and cleared by the heartbeat as it takes the extra pause.
	/// </summary>
	private bool m_spending_points = false;
	/// <summary>
	/// Prevents subscribing the content-ready handler more than once; that handler clears it when
	/// it runs.
	/// </summary>
	private bool m_content_ready_listener_attached = false;
	private string m_placement_alias = string.Empty;
	
	private GameObject m_ad_system_object = null;
	/// <summary>
	/// Sum of the heartbeat delays since show last reset it, reported as the time-to-reward metric
	/// value.
	/// </summary>
	private float m_heartbeat_elapsed = 0;

	private TapjoyUnity.TJPlacement m_offerwall_placement = null;

	private int m_lifetime_tapjoy_points = 0;
	private string m_lifetime_tapjoy_points_save_key = null;
	private int m_lifetime_tapjoy_points_awarded;
	/// <summary>
	/// Amount of the latest SpendCurrency call, so a failed spend can be subtracted back out of the
	/// lifetime total.
	/// </summary>
	private int m_pending_spend_points = 0;
	private string m_lifetime_tapjoy_points_awarded_save_key = null;

	/// <summary>
	/// Advertiser and vendor IDs, serialized into m_additional_data_string and attached to every
	/// debug metric.
	/// </summary>
	private Dictionary<string, string> m_additional_data_dictionary = new Dictionary<string, string>();
	private string m_additional_data_string = String.Empty;

	private static bool s_initialized = false;
	/// <summary>
	/// Maps game action keys to Tapjoy action IDs, filled from "key:id" pairs in initialize and
	/// read by action_complete.
	/// </summary>
	private static Dictionary<string, string> s_action_ids = new Dictionary<string, string>();

	/// <summary>
	/// True between the wall's content-show and content-dismiss events.
	/// </summary>
	public static bool IsViewShowing { get; private set; }

	public static bool IsConnected { get { return TapjoyUnity.Tapjoy.IsConnected; } }

	public enum Method {
		/// <summary>
		/// The SDK's currency balance is spent, and the reward is granted once the spend succeeds.
		/// </summary>
		MethodOne,
		/// <summary>
		/// The balance above the stored lifetime total is rewarded without spending the SDK's currency.
		/// </summary>
		MethodTwo,
		/// <summary>
		/// The amount reported when currency is earned is rewarded directly.
		/// TapjoyAdapter will not spend the SDK's currency balance.
		/// </summary>
		MethodThree,
	}

	/// <summary>
	/// The setter writes through to PlayerPrefs only once a save key exists; until the advertiser
	/// ID arrives, changes stay in memory.
	/// </summary>
	int LifeTimeTapjoyPoints {
		get { return m_lifetime_tapjoy_points; }
		set {
			m_lifetime_tapjoy_points = value;
			if(!string.IsNullOrEmpty (m_lifetime_tapjoy_points_save_key)) {
				PlayerPrefs.SetInt(m_lifetime_tapjoy_points_save_key, m_lifetime_tapjoy_points);
			}
		}
	}
	int LifeTimeTapjoyPointsAwarded {
		get { return m_lifetime_tapjoy_points_awarded; }
		set {
			m_lifetime_tapjoy_points_awarded = value;
			if(!string.IsNullOrEmpty (m_lifetime_tapjoy_points_awarded_save_key)) {
				PlayerPrefs.SetInt(m_lifetime_tapjoy_points_awarded_save_key, m_lifetime_tapjoy_points_awarded);
			}
		}
	}

	/// <summary>
	/// Static, so every instance shares it; it is read on each balance and earned-currency event,
	/// so a change affects the next event handled.
	/// </summary>
	private static TapjoyAdapter.Method s_reward_method = TapjoyAdapter.Method.MethodOne;
	public static Method RewardMethod {
		get { return s_reward_method; }
		set { s_reward_method = value; }
	}

	// ---------- IIncentivized ----------
	void IIncentivized.show(string placement_alias, string placement_id) {
		// Resetting the index makes the running heartbeat switch back to the short delays after
		// its current wait, so points earned on the wall are polled quickly; elapsed restarts the
		// time-to-reward measure.
		m_heartbeat_index = 0;
		m_heartbeat_elapsed = 0;

		m_placement_alias = placement_alias;
		if(!IsConnected) {
			m_ad_system_object.SendMessage("incentivized_failed_to_load_listener", get_current_event_identifier());
			return;
		}

		// When content is not ready, the ready handler is attached once (it only logs and
		// detaches) and failure is reported, so the caller has to call show again later.
		if (!m_offerwall_placement.IsContentReady ()) {
			Metrics.track_event(new MetricEventData ("TapjoyContentNotReady", "Monetization", "Offerwall", 
				new Dictionary<string, string> () { 
					{ PARAM_PLACEMENT, m_offerwall_placement.GetName() }, 
					{ PARAM_ADDITIONAL_DATA, m_additional_data_string }
				}), MetricsLevel.Debug);

			if(!m_content_ready_listener_attached) {
				m_content_ready_listener_attached = true;
				TapjoyUnity.TJPlacement.OnContentReady += on_placement_content_ready_listener;
			}
			m_ad_system_object.SendMessage("incentivized_failed_to_load_listener", get_current_event_identifier());
			return;
		}
		// Display and dismissal are reported through view_opened_listener and
		// view_closed_listener.
		m_offerwall_placement.ShowContent();
	}

	void IIncentivized.cache(string placement_alias, string placement_id) {}

	bool IIncentivized.has_cached(string placement_id) {
		// Content is requested on connect and again after each dismissal, which is why cache has
		// nothing to do.
		if(!IsConnected || m_offerwall_placement == null) {
			return false;
		}
		return m_offerwall_placement.IsContentReady();
	}

	void IIncentivized.on_pause() {}

	void IIncentivized.on_unpause() {}

	void IIncentivized.on_quit() {}

	// ---------- Static Methods ----------
	public static void action_complete(string action_id_key) {
		// Silently does nothing when not connected or when the key was not among the configured
		// pairs.
		if(!IsConnected) {
			return;
		}
		string action_id = string.Empty;
		if (!s_action_ids.TryGetValue (action_id_key, out action_id)) {
			return;
		}
		TapjoyUnity.Tapjoy.ActionComplete (action_id);
	}

	public static void on_level_change(int level) {
		if(IsConnected) {
			TapjoyUnity.Tapjoy.SetUserLevel (level);
		}
	}

	// ---------- Adapter ----------
	public override string get_identity() {
		return "Tapjoy";
	}

	private string get_current_event_identifier() {
		return get_identity () + "_" + m_placement_alias;
	}
	
	/// <summary>
	/// Install is called before any other SDK call, and the callback object is looked up by name
	/// for all later SendMessage calls.
	/// </summary>
	public override void initialize(string callback_handler) {
		TapjoyUnity.Internal.ApiBindingAndroid.Install();
		m_ad_system_object = GameObject.Find(callback_handler);

		if(AppIDs.has_string_id(ValidAppIDs.TapjoyPayPerActionIDs)) {
			foreach(string pair in AppIDs.TapjoyPayPerActionIDs) {
				// Each entry must be "key:id"; entries that do not split into exactly two parts
				// are skipped, and a repeated key keeps the last id.
				string[] split_pair = pair.Split(new char[] { ':' });
				if(split_pair.Length != 2) {
					continue;
				}
				s_action_ids[split_pair[0]] = split_pair[1];
			}
		}

		// If the SDK is already connected, the success path runs at once, creating the placement
		// and starting the heartbeat without waiting for an event.
		if(!TapjoyAdapter.IsConnected) {
			TapjoyUnity.Tapjoy.OnConnectSuccess += this.on_connect_success_listener;
			TapjoyUnity.Tapjoy.OnConnectFailure += this.on_connect_failure_listener;
			TapjoyUnity.Tapjoy.Connect (AppIDs.TapjoySdkKey);
		} else {
			on_connect_success_listener ();
		}

		if(Debug.isDebugBuild) {
			TapjoyUnity.Tapjoy.SetDebugEnabled (true);
		}

		TapjoyUnity.Tapjoy.OnEarnedCurrency += this.on_tap_points_earned_listener;
		TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse += this.get_tap_points_succeeded_listener;
		TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponseFailure += this.get_tap_points_failed_listener;
		TapjoyUnity.Tapjoy.OnSpendCurrencyResponseFailure += this.spend_tap_points_failed_listener;
		TapjoyUnity.Tapjoy.OnSpendCurrencyResponse += this.spend_tap_points_succeeded_listener;		

		TapjoyUnity.TJPlacement.OnContentShow += this.view_opened_listener;
		TapjoyUnity.TJPlacement.OnContentDismiss += this.view_closed_listener;
		TapjoyUnity.TJPlacement.OnPurchaseRequest += on_purchase_request_listener;
		TapjoyUnity.TJPlacement.OnRewardRequest += on_reward_request_listener;

		// Filled now and rebuilt when the advertiser ID arrives.
		refresh_additional_data_metrics();

		// load from storage before operations
		load_lifetime_total();

		s_initialized = true;
	}

	private void refresh_additional_data_metrics() {
		m_additional_data_dictionary["AdvertiserID"] = DeviceUtilities.AdvertiserID;
		m_additional_data_dictionary["VendorID"] = DeviceUtilities.get_vendor_id ();
		m_additional_data_string = m_additional_data_dictionary.to_json ();
	}

	// retries the connection; waits first unless a connection has already succeeded once
	IEnumerator connect_to_tapjoy_coroutine() {
		if(!m_connected_to_tapjoy_once) {
			yield return new WaitForSeconds(CONNECTION_TIMEOUT);
		}
		TapjoyUnity.Tapjoy.Connect (AppIDs.TapjoySdkKey);
	}

	// TAPJOY Call back methods
	public void on_connect_success_listener() {
		// Unsubscribing the connection handlers keeps later Connect calls from running this
		// success path again.
		m_connected_to_tapjoy_once = true;
		TapjoyUnity.Tapjoy.OnConnectSuccess -= on_connect_success_listener;
		TapjoyUnity.Tapjoy.OnConnectFailure -= on_connect_failure_listener;

		create_placement();

		CoroutineManager.Instance.start_coroutine (this, TAPJOY_HEARTBEAT_COROUTINE_NAME,
		                                           get_tap_points_coroutine());
	}

	/// <summary>
	/// Each failure before the first success schedules another attempt, so connecting repeats every
	/// ten seconds until it succeeds.
	/// </summary>
	public void on_connect_failure_listener() {
		if(!m_connected_to_tapjoy_once) {
			CoroutineManager.Instance.start_coroutine (this, TAPJOY_CONNECTION_COROUTINE_NAME, 
			                                           connect_to_tapjoy_coroutine());
		}
	}

	/// <summary>
	/// The request handlers detach on the first response of either kind, so only the initial
	/// request reports its outcome; the request made after each dismissal gets no result handler.
	/// </summary>
	void create_placement() {
		m_offerwall_placement = TapjoyUnity.TJPlacement.CreatePlacement (OFFERWALL_PLACEMENT);

		TapjoyUnity.TJPlacement.OnRequestFailure += on_placement_request_failure_listener;
		TapjoyUnity.TJPlacement.OnRequestSuccess += on_placement_request_success_listener;
		m_offerwall_placement.RequestContent ();
	}

	/// <summary>
	/// A failed initial request logs a metric and reports a load failure for the current alias.
	/// </summary>
	public void on_placement_request_failure_listener(TapjoyUnity.TJPlacement placement, string error) {
		Metrics.track_event(new MetricEventData ("TapjoyFailedToLoadPlacement", "Monetization", "Offerwall", 
			new Dictionary<string, string> () { 
			{ PARAM_ADDITIONAL_DATA, m_additional_data_string }
		}, placement.GetName()), MetricsLevel.Debug);
		
		TapjoyUnity.TJPlacement.OnRequestFailure -= on_placement_request_failure_listener;
		TapjoyUnity.TJPlacement.OnRequestSuccess -= on_placement_request_success_listener;
		offer_wall_failed_to_load_listener();

	}
	public void on_placement_request_success_listener(TapjoyUnity.TJPlacement placement) {
		TapjoyUnity.TJPlacement.OnRequestFailure -= on_placement_request_failure_listener;
		TapjoyUnity.TJPlacement.OnRequestSuccess -= on_placement_request_success_listener;
	}

	/// <summary>
	/// Purchase and reward requests from the placement are received but ignored.
	/// </summary>
	public void on_purchase_request_listener(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string productId){
	}
	public void on_reward_request_listener(TapjoyUnity.TJPlacement placement, TapjoyUnity.TJActionRequest request, string itemId, int quantity) {
	}
	/// <summary>
	/// Stops both the heartbeat and any pending reconnect attempt.
	/// </summary>
	public override void shutdown() {
		TapjoyUnity.TJPlacement.OnContentShow -= view_opened_listener;
		TapjoyUnity.TJPlacement.OnContentDismiss -= view_closed_listener;
		TapjoyUnity.Tapjoy.OnEarnedCurrency -= on_tap_points_earned_listener;
		TapjoyUnity.Tapjoy.OnGetCurrencyBalanceResponse -= get_tap_points_succeeded_listener;
		TapjoyUnity.Tapjoy.OnSpendCurrencyResponseFailure -= spend_tap_points_failed_listener;
		TapjoyUnity.Tapjoy.OnSpendCurrencyResponse -= spend_tap_points_succeeded_listener;		

		CoroutineManager.Instance.stop_coroutine(this, TAPJOY_HEARTBEAT_COROUTINE_NAME);
		CoroutineManager.Instance.stop_coroutine (this, TAPJOY_CONNECTION_COROUTINE_NAME);
	}

	private void load_lifetime_total() {
		// Without a key, wait for the advertiser ID; removing before adding keeps a repeated call
		// from subscribing the handler twice.
		if (string.IsNullOrEmpty (m_lifetime_tapjoy_points_save_key)) {
			DeviceUtilities.OnAdvertiserIDObtained -= this.on_advertiser_id_obtained_listener;
			DeviceUtilities.OnAdvertiserIDObtained += this.on_advertiser_id_obtained_listener;
			return;
		}
		if(PlayerPrefs.HasKey (m_lifetime_tapjoy_points_save_key)) {
			// Stored values go straight into the fields, bypassing the setters so nothing is
			// written back; missing keys leave the in-memory values unchanged.
			m_lifetime_tapjoy_points = PlayerPrefs.GetInt (m_lifetime_tapjoy_points_save_key);
		}
		if (PlayerPrefs.HasKey (m_lifetime_tapjoy_points_awarded_save_key)) {
			m_lifetime_tapjoy_points_awarded = PlayerPrefs.GetInt (m_lifetime_tapjoy_points_awarded_save_key);
		}
	}
	private void on_advertiser_id_obtained_listener(string id) {
		DeviceUtilities.OnAdvertiserIDObtained -= this.on_advertiser_id_obtained_listener;
		refresh_additional_data_metrics ();
		// With id "abc", the key becomes "TapjoyAdapter::LifeTimeTapjoyPoints::abc".
		m_lifetime_tapjoy_points_save_key = LIFETIME_TAPJOY_POINTS_SAVE_KEY + "::" + id;
		m_lifetime_tapjoy_points_awarded_save_key = LIFETIME_TAPJOY_POINTS_AWARDED_SAVE_KEY + "::" + id;
		load_lifetime_total ();
	}
	
	public override void enable_test_mode() {}
	
	public override void create_platform_interstitial(Hashtable value_table) {}
	/// <summary>
	/// A missing or non-string entry gives null through the as cast.
	/// </summary>
	public override void create_platform_incentivized(Hashtable value_table) {
		(this as IIncentivized).show (
			value_table["GC_PLACEMENT_ALIAS"] as string, 
			value_table["GC_PLACEMENT_ID"] as string);
	}
	public override void create_platform_banner(Hashtable value_table) {}

	// ---------- Offer Wall related events ----------
	public void on_placement_content_ready_listener(TapjoyUnity.TJPlacement placement) {
		// Only logs and detaches; it does not show the wall, and a later show call must do that.
		string name = placement != null ? placement.GetName () : "unknown";

		Metrics.track_event(new MetricEventData ("TapjoyContentReady", "Monetization", "Offerwall", 
			new Dictionary<string, string> () { 
				{ PARAM_PLACEMENT, name }, { PARAM_ADDITIONAL_DATA, m_additional_data_string }
			}), MetricsLevel.Debug);

		TapjoyUnity.TJPlacement.OnContentReady -= this.on_placement_content_ready_listener;
		m_content_ready_listener_attached = false;
	}

	private void send_get_tap_points_request() {
		if(!m_loading_tap_points) {
			m_loading_tap_points = true;
			TapjoyUnity.Tapjoy.GetCurrencyBalance ();
		}
	}

	/// <summary>
	/// Runs until stopped; the delay for each poll is taken from the index before it is advanced.
	/// </summary>
	private IEnumerator get_tap_points_coroutine() {
		while(true) {
			// After a spend, one extra ten-second pause comes before the next poll.
			if(m_spending_points) {
				m_spending_points = false;
				yield return new WaitForSeconds(SPEND_POINT_TIMEOUT);
			}
			send_get_tap_points_request();
			int current_index = m_heartbeat_index;
			// The index advances only up to Length-1, so the last delay repeats; with defaults,
			// index 5 keeps giving 15 seconds.
			if(m_heartbeat_index < m_get_tap_points_heartbeat_seconds.Length - 1) {
				m_heartbeat_index ++;
			} 
			if(current_index == m_heartbeat_warn_index) {
				m_ad_system_object.SendMessage("incentivized_delayed_listener", get_current_event_identifier ());
			}
			// Elapsed time is added before the wait, so it includes the delay still to come.
			m_heartbeat_elapsed += m_get_tap_points_heartbeat_seconds[current_index];

			yield return new WaitForSeconds(m_get_tap_points_heartbeat_seconds[current_index]);
		}
	}

	/// <summary>
	/// Sends the load failure to the callback object under the current alias, skipping it when no
	/// callback object was found.
	/// </summary>
	private void offer_wall_failed_to_load_listener() {
		// a failure means the requested content could not be obtained
		if(m_ad_system_object != null) {
			m_ad_system_object.SendMessage ("incentivized_failed_to_load_listener", get_current_event_identifier ());
			m_ad_system_object.SendMessage ("track_incentivized_failed_to_load_listener", get_current_event_identifier ());
		}
	}

	private void view_opened_listener(TapjoyUnity.TJPlacement placement) {
		// this notification tells you about the presentation of the offer wall
		if(m_ad_system_object != null) {
			m_ad_system_object.SendMessage ("incentivized_displayed_listener", get_current_event_identifier ());
			m_ad_system_object.SendMessage ("track_incentivized_displayed_listener", get_current_event_identifier ());
		}
		IsViewShowing = true;
	}

	/// <summary>
	/// Closing the wall polls the balance at once to catch points earned there, then requests new
	/// content so the next show may find it ready.
	/// </summary>
	private void view_closed_listener(TapjoyUnity.TJPlacement placement) {
		send_get_tap_points_request ();
		if(m_ad_system_object != null) {
			m_ad_system_object.SendMessage ("incentivized_dismissed_listener", get_current_event_identifier ());
			m_ad_system_object.SendMessage ("track_incentivized_dismissed_listener", get_current_event_identifier ());
		}
		IsViewShowing = false;
		m_offerwall_placement.RequestContent ();
	}

	private void on_tap_points_earned_listener(string currency_name, int amount) {
		// Only MethodThree rewards here; the other methods pick up earned points through balance
		// polling.
		if(amount <= 0) {
			return;
		}
		if(s_reward_method == TapjoyAdapter.Method.MethodThree) {
			reward_points (amount);
		}
	}

	// tapjoy api calls in for this particular callback when it is ready to tell you how much currency is currently available
	// to spend
	private void get_tap_points_succeeded_listener(string currency_name, int balance) {
		// Clearing the flag first allows the next heartbeat poll to send a request even when
		// nothing is spendable.
		m_loading_tap_points = false;
		int spendable_points = get_spendable_points(balance);
		if(spendable_points == 0) {
			return;
		}
		spend_points (spendable_points);
	}

	/// <summary>
	/// The failure only clears the flag; the next heartbeat retries.
	/// </summary>
	void get_tap_points_failed_listener(string error) {
		m_loading_tap_points = false;
	}

	/// <summary>
	/// Under MethodOne the whole balance is spendable, and under MethodTwo only the part above the
	/// lifetime total. With MethodTwo, a first balance of 50 seeds the total at 50 and gives 0; a
	/// later balance of 70 gives 20.
	/// </summary>
	int get_spendable_points(int points) {
		// no lifetime total stored yet, set lifetime points to be the balance
		if(!PlayerPrefs.HasKey(m_lifetime_tapjoy_points_save_key)) {
			LifeTimeTapjoyPoints = (s_reward_method == TapjoyAdapter.Method.MethodOne) ? 0 : points;
		}
		if(points == 0) {
			return 0;
		}
		// A balance below the lifetime total logs an error metric; under MethodTwo the negative
		// difference is then clamped to 0.
		if(points < LifeTimeTapjoyPoints) {
			Metrics.track_event(new MetricEventData ("TapjoyLifetimePointError", "Monetization", "Offerwall",
				new Dictionary<string,string>() {
					{ PARAM_ADDITIONAL_DATA, m_additional_data_string }
			}), MetricsLevel.Debug);
		}
		if(s_reward_method == TapjoyAdapter.Method.MethodTwo) {
			points -= LifeTimeTapjoyPoints;
		}
		return (points > 0) ? points : 0;
	}

	/// <summary>
	/// The lifetime total grows by the amount before the method is checked, for every method.
	/// </summary>
	void spend_points(int points_to_spend) {
		if(points_to_spend <= 0) {
			return;
		}
		LifeTimeTapjoyPoints += points_to_spend;
		if(s_reward_method == TapjoyAdapter.Method.MethodOne) {
			// call point spend message. By sending this, you guarantee a call to 
			// spend_tap_points_failed_listener or spend_tap_points_succeeded_listener
			m_spending_points = true;
			m_pending_spend_points = points_to_spend;
			TapjoyUnity.Tapjoy.SpendCurrency (points_to_spend);
		} else if (s_reward_method == TapjoyAdapter.Method.MethodTwo) {
			// trust that the SDK number is correct, award these points
			reward_points(points_to_spend);
		}
		// otherwise, points have already been rewarded and spent
	}
	
	/// <summary>
	/// The awarded total grows and the callback object gets a JSON payload with provider, alias,
	/// amount and the SDK currency multiplier; the time-to-reward metric carries the heartbeat
	/// seconds since show.
	/// </summary>
	private void reward_points(int points) {
		LifeTimeTapjoyPointsAwarded += points;
		Dictionary<string, object> additional_data = new Dictionary<string, object>();
		additional_data.Add ("TapjoySaleMultiplier", TapjoyUnity.Tapjoy.GetCurrencyMultiplier ());

		Dictionary<string,string> data = new Dictionary<string, string>();
		data.Add("GC_PROVIDER_NAME", get_identity());
		data.Add("GC_PLACEMENT_ALIAS", m_placement_alias);
		data.Add("REWARD_AMOUNT", points.ToString ());
		data.Add("ADDITIONAL_DATA", additional_data.to_json ());
		if(m_ad_system_object != null) {
			string json = data.to_json ();
			m_ad_system_object.SendMessage ("incentivized_reward_granted_listener", json);
			m_ad_system_object.SendMessage ("track_incentivized_reward_granted_listener", json);
		}
		Metrics.track_event(new MetricEventData ("TapjoyTimeToReward", "Monetization", "Offerwall", 
			new Dictionary<string, string>() {
				{ PARAM_ADDITIONAL_DATA, m_additional_data_string }
			}, (double)m_heartbeat_elapsed), MetricsLevel.Debug);
	}

	// a successful spend means the spent points are rewarded
	private void spend_tap_points_succeeded_listener(string currency_name, int balance) {
		// The reward is the lifetime total minus the remaining balance. For example, after
		// spending 30 the total is 30; a remaining balance of 0 rewards 30 and resets the total to
		// 0, while a remaining balance of 5 logs a partial spend, rewards 25 and sets the total to
		// 5.
		if(LifeTimeTapjoyPoints <= 0) {
			Metrics.track_event(new MetricEventData ("TapjoyErrorOverdrawnSpend", "Monetization", "Offerwall",
				new Dictionary<string,string>() {
					{ PARAM_ADDITIONAL_DATA, m_additional_data_string }
			}, (double)m_heartbeat_elapsed), MetricsLevel.Debug);
		}
		int error_amount = LifeTimeTapjoyPoints - balance;
		if(balance != 0) {
			Metrics.track_event(new MetricEventData ("TapjoyErrorPartialSpend", "Monetization", "Offerwall", 
				new Dictionary<string,string>() {
					{ PARAM_ADDITIONAL_DATA, m_additional_data_string }
			}, balance), MetricsLevel.Debug);
		}
		if(error_amount <= 0) {
			Metrics.track_event(new MetricEventData ("TapjoyErrorZeroSpend", "Monetization", "Offerwall",
				new Dictionary<string,string>() {
					{ PARAM_ADDITIONAL_DATA, m_additional_data_string }
			}), MetricsLevel.Debug);
			return;
		}
		reward_points (error_amount);
		LifeTimeTapjoyPoints = balance;
	}

	/// <summary>
	/// Rolls the lifetime total back by the spend that failed, then reports the failure to the
	/// callback object as JSON.
	/// </summary>
	public void spend_tap_points_failed_listener(string error) {
		LifeTimeTapjoyPoints -= m_pending_spend_points;
		m_pending_spend_points = 0;
		Dictionary<string, string> data = new Dictionary<string,string>();
		data.Add("GC_PROVIDER_NAME", get_identity());
		data.Add("GC_PLACEMENT_ALIAS", m_placement_alias);
		data.Add("REWARD_FAILED_MESSAGE", "Tapjoy failed to spend points");
		if(m_ad_system_object != null) {
			string json = data.to_json ();
			m_ad_system_object.SendMessage("incentivized_reward_failed_to_grant_listener", json);
			m_ad_system_object.SendMessage("track_incentivized_reward_failed_to_grant_listener", json);
		}
	}
}

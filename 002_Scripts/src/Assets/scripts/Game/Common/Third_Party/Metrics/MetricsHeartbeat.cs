/*
 * Sends a periodic JSON heartbeat over HTTP POST and remembers failed sends between runs. Once
 * initialize has run, a coroutine calls send_heartbeat every 30 seconds, and each resume sends one
 * more. Each send carries an increasing counter, app and device ids, play time, the optional
 * progression level and the first and last failed send times. Only one request is in flight at a
 * time. The counter and failure times are written to PlayerPrefs on pause and quit and read back
 * by load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class MetricsHeartbeat : Singleton<MetricsHeartbeat> {
  private const string HEARTBEAT_DEVELOPMENT_URL = "https://heartbeat-dev.example";
  private const string HEARTBEAT_PRODUCTION_URL = "https://heartbeat.example";
  private const string HEARTBEAT_COUNTER_SAVE_KEY = "CyleBex.Metrics.HeartbeatCounter";
  private const string HEARTBEAT_FAILURE_TIMESTAMPS_SAVE_KEY = "CyleBex.Metrics.HeartbeatFailureTimestamps";
  private const string HEARTBEAT_FAILURE_FIRST_KEY = "FIRST:";
  private const string HEARTBEAT_FAILURE_LAST_KEY = "LAST:";

  private static readonly YieldInstruction HEARTBEAT_POLL_YIELD = new WaitForSeconds(30);

  public string HeartbeatUrl {
    // Picks the development or production address by build type and passes it through
    // GCServerSettings.redirect.
    get { return GCServerSettings.redirect(UnityEngine.Debug.isDebugBuild ? HEARTBEAT_DEVELOPMENT_URL : HEARTBEAT_PRODUCTION_URL); }
  }

  private bool m_is_sending_heartbeat;
  private bool m_is_initialized;

  private long m_heartbeat_counter;
  /// <summary>
  /// Null until set_progression_level is called; while null, no "lvl" field is sent.
  /// </summary>
  private int? m_progression_level;

  /// <summary>
  /// Both stay empty while no failure is outstanding. Otherwise they hold the send timestamps of
  /// the earliest and the latest failed heartbeat since the last success.
  /// </summary>
  private string m_first_failure_timestamp = string.Empty;
  private string m_last_failure_timestamp = string.Empty;

  public void initialize() {
    if (m_is_initialized) {
      return;
    }

    // When the variable is off this returns without setting m_is_initialized, so save() writes
    // nothing and a later call checks the variable again.
    if (!ABVariables.METRICS_HEARTBEAT_ENABLED.Value) {
      return;
    }

    load();

    SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
    SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
    SessionManager.OnApplicationQuitEvent += on_application_quit_listener;

    CoroutineManager.Instance.start_coroutine(this, "heartbeat_poll_coroutine", heartbeat_poll_coroutine());

    m_is_initialized = true;
  }

  private void load() {
    string counter = PlayerPrefs.GetString(HEARTBEAT_COUNTER_SAVE_KEY, string.Empty);
    // A missing or unparsable value leaves the counter at 0, because TryParse sets its out value
    // to 0 on failure.
    long.TryParse(counter, out m_heartbeat_counter);

    string serialized_timestamps = PlayerPrefs.GetString(HEARTBEAT_FAILURE_TIMESTAMPS_SAVE_KEY, string.Empty);

    if (string.IsNullOrEmpty(serialized_timestamps)) {
      return;
    }

    // The saved format is "FIRST:<a>|LAST:<b>"; empty pieces between separators are skipped.
    string[] timestamps = serialized_timestamps.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
    foreach (string key_and_timestamp in timestamps) {
      bool parsed_successfully = false;
      if (key_and_timestamp.StartsWith(HEARTBEAT_FAILURE_FIRST_KEY)) {
        parsed_successfully = parse_saved_timestamp(key_and_timestamp, HEARTBEAT_FAILURE_FIRST_KEY, out m_first_failure_timestamp);
      } else if (key_and_timestamp.StartsWith(HEARTBEAT_FAILURE_LAST_KEY)) {
        parsed_successfully = parse_saved_timestamp(key_and_timestamp, HEARTBEAT_FAILURE_LAST_KEY, out m_last_failure_timestamp);
      }

      // Failed to parse.
      if (!parsed_successfully) {
        // A piece with an unknown prefix or an unparsable date stops parsing; the check below then
        // discards any half-loaded pair.
        break;
      }
    }

    // We did not have a last without a first, or vice versa.
    if (string.IsNullOrEmpty(m_first_failure_timestamp) || string.IsNullOrEmpty(m_last_failure_timestamp)) {
      m_first_failure_timestamp = string.Empty;
      m_last_failure_timestamp = string.Empty;
    }
  }

  private bool parse_saved_timestamp(string key_and_timestamp, string key, out string out_timestamp) {
    // Only checks that the text parses as a DateTime; the original text, not a reformatted date,
    // is kept so it is resent exactly as it was recorded.
    string timestamp = key_and_timestamp.Substring(key.Length);

    DateTime date_time;
    if (!DateTime.TryParse(timestamp, out date_time)) {
      out_timestamp = string.Empty;
      return false;
    }

    out_timestamp = timestamp;
    return true;
  }

  private void save() {
    if (!m_is_initialized) {
      return;
    }

    PlayerPrefs.SetString(HEARTBEAT_COUNTER_SAVE_KEY, m_heartbeat_counter.ToString());

    // With no outstanding failure the saved pair is deleted, so the next load starts clean.
    if (string.IsNullOrEmpty(m_first_failure_timestamp)) {
      PlayerPrefs.DeleteKey(HEARTBEAT_FAILURE_TIMESTAMPS_SAVE_KEY);
      return;
    }

    string failures_str = HEARTBEAT_FAILURE_FIRST_KEY + m_first_failure_timestamp + "|" + "LAST:" + m_last_failure_timestamp;
    PlayerPrefs.SetString(HEARTBEAT_FAILURE_TIMESTAMPS_SAVE_KEY, failures_str);
  }

  private IEnumerator heartbeat_poll_coroutine() {
    while (true) {
      send_heartbeat();
      yield return HEARTBEAT_POLL_YIELD;
    }
  }

  private void send_heartbeat() {
    if (m_is_sending_heartbeat) {
      return;
    }

    // Cleared again only by send_heartbeat_coroutine, on success or through on_heartbeat_failure;
    // until then, polls and resumes skip sending.
    m_is_sending_heartbeat = true;

    // The round-trip "O" format is also the failure timestamp recorded for this send.
    string send_timestamp = DateTime.Now.ToString("O");

    Dictionary<string, object> kv_pairs = new Dictionary<string, object>();

    kv_pairs["a_id"] = AppIDs.InternalCrossPromotionID;
    kv_pairs["d_id"] = DeviceUtilities.get_vendor_id();
    kv_pairs["idfa"] = DeviceUtilities.AdvertiserID;
    kv_pairs["ts"] = send_timestamp;
    kv_pairs["time"] = SessionManager.TotalSecondsInGame;
    // Post-increment: after a fresh start the first heartbeat reports 0 and the next reports 1.
    // The advanced count reaches PlayerPrefs only through save() on pause or quit.
    kv_pairs["hb_count"] = m_heartbeat_counter++;

    if (!string.IsNullOrEmpty(m_first_failure_timestamp)) {
      kv_pairs["hb_fail_first"] = m_first_failure_timestamp;
      kv_pairs["hb_fail_last"] = m_last_failure_timestamp;
    }

    if (m_progression_level != null) {
      kv_pairs["lvl"] = m_progression_level.Value.ToString();
    }

    string json = kv_pairs.to_json();
    CoroutineManager.Instance.start_coroutine(this, "send_heartbeat_coroutine", send_heartbeat_coroutine(json, send_timestamp));
  }

  private IEnumerator send_heartbeat_coroutine(string json, string send_timestamp) {
    byte[] send_bytes = Encoding.UTF8.GetBytes(json);
    UnityWebRequest request = new UnityWebRequest(HeartbeatUrl, "POST");
    request.uploadHandler = new UploadHandlerRaw(send_bytes);
    request.uploadHandler.contentType = "application/json";

    request.downloadHandler = new DownloadHandlerBuffer();
    
    yield return request.Send();

    if (request.isError) {
      on_heartbeat_failure(send_timestamp);
      yield break;
    }

    byte[] response_bytes = request.downloadHandler.data;
    if (response_bytes == null || response_bytes.Length <= 0) {
      on_heartbeat_failure(send_timestamp);
      yield break;
    }

    string response_text = Encoding.UTF8.GetString(response_bytes, 0, response_bytes.Length);

    // Success requires a body of exactly "1"; any other body counts as a failure, as do a network
    // error and an empty response.
    if (response_text != "1") {
      on_heartbeat_failure(send_timestamp);
      yield break;
    }

    // Success.
    m_first_failure_timestamp = string.Empty;
    m_last_failure_timestamp = string.Empty;
    m_is_sending_heartbeat = false;
  }

  private void on_heartbeat_failure(string send_timestamp) {
    // The first failure fills both timestamps; later failures move only the last one, so the pair
    // spans the whole run of failures.
    if (string.IsNullOrEmpty(m_first_failure_timestamp)) {
      m_first_failure_timestamp = send_timestamp;
      m_last_failure_timestamp = send_timestamp;
    } else {
      m_last_failure_timestamp = send_timestamp;
    }

    m_is_sending_heartbeat = false;
  }

  private void on_application_resume_listener(bool should_start_new_session) {
    send_heartbeat();
  }

  private void on_application_pause_listener(bool start_new_session_on_next_resume) {
    save();
  }

  private void on_application_quit_listener() {
    save();
  }

  public void set_progression_level(int level) {
    m_progression_level = level;
  }
}

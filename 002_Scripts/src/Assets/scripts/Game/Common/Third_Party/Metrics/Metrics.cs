using System;
using UnityEngine;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections;
using System.Text;

/// <summary>
/// Handles providing simple interface to interact with the underlying metric adapters.
/// </summary>
public partial class Metrics : Singleton<Metrics> {
  public const string VALUE = "Value";
  public const string TIME_IN_APP = "TimeInApp";

  /// <summary>
  /// Persisted so a device keeps the same sampling threshold across launches.
  /// </summary>
  private const string RANDOM_SAMPLING_THRESHOLD_SAVE_KEY = "CyleBex.Metrics.RandomSamplingThreshold";

  /// <summary>
  /// add_global_event_data ignores these keys. MetricEventData writes its own value under VALUE.
  /// </summary>
  public static readonly HashSet<string> RESERVED_KEYS = new HashSet<string>() {VALUE, TIME_IN_APP};

  /// <summary>
  /// A handler added after initialization runs at once and is not stored. Removal only has an
  /// effect before initialization.
  /// </summary>
  public static event Action OnInitializedEvent {
		add {
			if (!Instance.Initialized) {
				Instance.m_on_initialized_action +=	value;
			} else {
				value();
			}
		}

    remove {
      if (!Instance.Initialized) {
        Instance.m_on_initialized_action -= value;
      }
    }
  }

  public ReadOnlyDictionary<string, string> GlobalEventData { get; private set; }
  public string GlobalEventDataJsonString { get; private set; }

  /// <summary>
  /// Gets a value indicating whether this <see cref="Metrics"/> is been initied at least once.
  /// </summary>
  /// <value><c>true</c> if been initieted at least once; otherwise, <c>false</c>.</value>
  public bool Initialized { get; private set; }

  /// <summary>
  /// The metrics adapters.
  /// </summary>
  private ReadOnlyCollection<MetricsAdapterBase> m_metrics_adapters;

  /// <summary>
  /// Actions to invoke once initialized.
  /// </summary>
  private Action m_on_initialized_action;

  private MetricsLevel m_metrics_level = MetricsLevel.Normal;

  /// <summary>
  /// Gets or sets the metrics level. -- essentially filters the tracked data by level
  /// </summary>
  /// <value>The metrics level.</value>
  public MetricsLevel MetricsLevel {
    get { return m_metrics_level; }
    set { m_metrics_level = value; }
  }

  /// <summary>
  /// Key/Values sent along with all events.
  /// </summary>
  private Dictionary<string, string> m_global_event_data = new Dictionary<string, string>();

  /// <summary>
  /// The threshold for whether or not an event could go across.
  /// </summary>
  private int m_random_sampling_threshold = -1;

  /// <summary>
  /// Gets the adapter random sampling threshold.
  /// </summary>
  public int RandomSamplingThreshold {
    // -1 until load_random_sampling_threshold runs, then 1 to 100.
    get { return m_random_sampling_threshold; }
  }

  #region Event trackers.
  /// <summary>
  /// Convenience function to track a debug metric.
  /// </summary>
  public static void track_event_debug(MetricEventData event_data) {
    track_event(event_data, MetricsLevel.Debug);
  }

  /// <summary>
  /// Convenience function to track a low metric.
  /// </summary>
  public static void track_event_low(MetricEventData event_data) {
    track_event(event_data, MetricsLevel.Low);
  }

  /// <summary>
  /// Convenience function to track a normal metric.
  /// </summary>
  public static void track_event_normal(MetricEventData event_data) {
    track_event(event_data, MetricsLevel.Normal);
  }

  /// <summary>
  /// Convenience function to track a high metric.
  /// </summary>
  public static void track_event_high(MetricEventData event_data) {
    track_event(event_data, MetricsLevel.High);
  }

  /// <summary>
  /// Convenience function to track a vital metric.
  /// </summary>
  public static void track_event_vital(MetricEventData event_data) {
    track_event(event_data, MetricsLevel.Vital);
  }
  #endregion

  #region UserId
  /// <summary>
  /// Sets the user identifier.
  /// </summary>
  /// <param name="user_id">User identifier.</param>
  public static void set_user_id(string user_id) {
    // Requires m_metrics_adapters to be set. Every adapter receives the same id.
    foreach (MetricsAdapterBase adapter in Instance.m_metrics_adapters) {
      adapter.set_user_id(user_id);
    }
  }
  #endregion

  #region Global Event Data
	/// <summary>
	/// Adds dictionary global event data. These will get sent with all subsequent events.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="data">Data.</param>
	public static void add_global_event_data(string key, string data) {
    // Reserved keys are ignored without any error.
    if (RESERVED_KEYS.Contains(key)) {
      return;
    }

		Instance.m_global_event_data[key] = data;
    // The whole JSON string is rebuilt on every add, so the cost grows with the number of global
    // keys.
    Instance.GlobalEventDataJsonString = Instance.m_global_event_data.to_json();
	}

	/// <summary>
	/// Removes global event data specified by the key.
	/// </summary>
	/// <param name="key">Key.</param>
	public static void remove_global_event_data(string key) {
    // Removing an absent key leaves the cached JSON untouched.
    bool removed = Instance.m_global_event_data.Remove(key);
    if (!removed) {
      return;
    }

    Instance.refresh_global_event_data_json_string();
	}

  private void refresh_global_event_data_json_string() {
    // An empty dictionary is cached as an empty string rather than serialized.
    if (m_global_event_data.Count == 0) {
      GlobalEventDataJsonString = String.Empty;
      return;
    }

    GlobalEventDataJsonString = m_global_event_data.to_json();
  }
  #endregion

  #region Random Sampling
  /// <summary>
  /// Sets the adapter random sampling threshold.
  /// </summary>
  /// <param name="adapter_name">The adapter name to set it on.</param>
  /// <param name="threshold">Threshold.</param>
  public static void set_random_sampling_threshold(string adapter_name, int threshold) {
    // Every adapter whose AdapterName equals adapter_name gets the threshold. With no match,
    // nothing happens.
    foreach (MetricsAdapterBase adapter in Instance.m_metrics_adapters) {
      if (adapter.AdapterName == adapter_name) {
        adapter.set_random_sampling_threshold(threshold);
      }
    }
  }


  /// <summary>
  /// Loads the random sampling threshold, if set.
  /// </summary>
  private void load_random_sampling_threshold() {
    // -1 marks "never set". Random.Range with int bounds excludes the upper bound, so a fresh
    // threshold is 1 to 100, and it is saved immediately.
    m_random_sampling_threshold = PlayerPrefs.GetInt(RANDOM_SAMPLING_THRESHOLD_SAVE_KEY, -1);
    if (m_random_sampling_threshold < 0) {
      m_random_sampling_threshold = UnityEngine.Random.Range(1, 101);
      PlayerPrefs.SetInt(RANDOM_SAMPLING_THRESHOLD_SAVE_KEY, m_random_sampling_threshold);
    }
  }
  #endregion

  #region Data formatters
  /// <summary>
  /// Produces indented JSON-like text, with lists and dictionaries recursing two spaces deeper per
  /// level. For example, a list of 1 and "a" at indent "" gives "[\n  1,\n  \"a\"\n]".
  /// </summary>
  public static string object_to_formatted_json_string(object obj, string indent = "") {
    StringBuilder builder = new StringBuilder();

    if (obj is IList) {
      builder.Append(string.Format("[\n{0}\n{1}]", ilist_to_string((IList)obj, indent + "  "), indent));
    } else if (obj is IDictionary) {
      builder.Append(string.Format("{{\n{0}\n{1}}}", idictionary_to_string((IDictionary)obj, indent + "  "), indent));
    } else if (obj is string) {
      builder.Append(string.Format("\"{0}\"", obj));
    } else if (obj is bool) {
      // bool.ToString gives "True" or "False"; lowering it matches the JSON literals.
      builder.Append(obj.ToString().ToLower());
    } else {
      // null prints as null; every other type uses its own ToString.
      builder.Append(((obj != null) ? obj : "null").ToString());
    }

    return builder.ToString();
  }

  private static string ilist_to_string(IList list, string indent = "") {
    StringBuilder builder = new StringBuilder();
  
    foreach (object obj in list) {
      builder.Append(indent);
      builder.Append(object_to_formatted_json_string(obj, indent));
      builder.Append(",\n");
    }

    // Remove last comma.
    if (builder.Length > 0) {
      // Each element adds ",\n", so dropping two characters removes only the trailing separator.
      // An empty list adds nothing here, and the wrapper becomes "[\n\n]".
      builder.Length -= 2;
    }

    return builder.ToString();
  }

  private static string idictionary_to_string(IDictionary dict, string indent = "") {
    StringBuilder builder = new StringBuilder();
    
    foreach (DictionaryEntry entry in dict) {
      // Keys are always quoted via ToString, whatever their type.
      builder.Append(indent + string.Format("\"{0}\": ", entry.Key.ToString()));
      builder.Append(object_to_formatted_json_string(entry.Value, indent));
      builder.Append(",\n");
    }

    // Remove last comma.
    if (builder.Length > 0) {
      builder.Length -= 2;
    }

    return builder.ToString();
  }
  #endregion
}

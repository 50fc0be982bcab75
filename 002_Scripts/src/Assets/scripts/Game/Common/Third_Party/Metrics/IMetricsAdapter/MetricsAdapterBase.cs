using UnityEngine;
using System;
using System.Runtime.CompilerServices;

/// <summary>
/// The base of all metric adapters.
/// </summary>
public abstract class MetricsAdapterBase : ScriptableObject, IMetricsAdapter {
  /// <summary>
  /// Gets the adapter name.
  /// </summary>
  /// <returns>The adapter name.</returns>
  public virtual string AdapterName {
    // Subclasses override this so Metrics.set_random_sampling_threshold, which matches on this
    // value, can target them.
    get { return System.String.Empty; }
  }

  /// <summary>
  /// Inits the adapter.
  /// </summary>
  /// <param name="advertising_id">Advertising id.</param>
  /// <param name="new_player">If set to <c>true</c> new player.</param>
  /// <param name="test_mode">If set to <c>true</c> test mode.</param>
  public abstract void init(string advertising_id, bool new_player, bool test_mode);

  /// <summary>
  /// Sets the user identifier.
  /// </summary>
  /// <param name="user_id">User identifier.</param>
  public virtual void set_user_id(string user_id) {}

  /// <summary>
  /// Sets the random sampling threshold.
  /// </summary>
  /// <param name="threshold">Threshold.</param>
  public virtual void set_random_sampling_threshold(int threshold) {}

  /// <summary>
  /// Tracks the event.
  /// </summary>
  /// <param name="event_data">Event data.</param>
  public abstract void track_event(MetricEventData event_data);

  /// <summary>
  /// Returns true if events can be sent;
  /// </summary>
  /// <returns><c>true</c>, if events can be sent, <c>false</c> otherwise.</returns>
  public abstract bool can_send_event();

  /// <summary>
  /// Logs the concatenated parts (development builds only); static, as the adapters' static helpers log too.
  /// </summary>
  protected static void debug_log(params object[] parts) {
    // Nothing is logged outside development builds. Parts are joined with no separator, so callers
    // supply their own spacing.
    if (Debug.isDebugBuild) {
      Debug.Log(string.Concat(parts));
    }
  }

  /// <summary>
  /// Logs the concatenated parts as an error.
  /// </summary>
  protected static void debug_error(params object[] parts) {
    // Unlike debug_log, errors are logged in every build.
    Debug.LogError(string.Concat(parts));
  }
}

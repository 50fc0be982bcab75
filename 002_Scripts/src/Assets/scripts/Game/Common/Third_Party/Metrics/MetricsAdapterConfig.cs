/*
 * Loads the MetricsAdapterConfig asset from a Resources folder on first use and caches it,
 * exposing its serialized list of metrics adapters as a read-only view.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections.ObjectModel;

public class MetricsAdapterConfig : ScriptableObject {
  public const string ASSET_FILE_NAME = "MetricsAdapterConfig";
  public const string ASSET_FILE_PATH = "Assets/Resources/MetricsAdapterConfig.asset";

  private static MetricsAdapterConfig s_instance = null;

  [SerializeField]
  private List<MetricsAdapterBase> m_metrics_adapters = new List<MetricsAdapterBase>();

  public static MetricsAdapterConfig Instance {
    get {
      if (s_instance == null) {
        // Resources.Load returns null when no asset with this name exists, so Instance and
        // MetricsAdapters depend on that asset being present.
        s_instance = Resources.Load(ASSET_FILE_NAME) as MetricsAdapterConfig;
      }
      return s_instance;
    }
  }

  public static ReadOnlyCollection<MetricsAdapterBase> MetricsAdapters {
    // Wraps the serialized list each time instead of copying it, so callers can read it but cannot
    // add or remove adapters.
    get { return new ReadOnlyCollection<MetricsAdapterBase>(Instance.m_metrics_adapters); }
  }
}

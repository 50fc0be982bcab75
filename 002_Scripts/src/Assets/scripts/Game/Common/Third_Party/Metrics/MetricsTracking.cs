using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

//The other part of Metrics: its start (adapters from MetricsAdapterConfig, the heartbeat) and the sending of events.
public partial class Metrics
{
	//Events tracked before initialize() wait here (the oldest go first past this many)
	private const int MAX_EVENTS_BEFORE_INITIALIZED = 200;

	private List<MetricEventData> m_events_before_initialized = new List<MetricEventData>();

	public Metrics()
	{
		m_metrics_adapters = new ReadOnlyCollection<MetricsAdapterBase>(new List<MetricsAdapterBase>());
		GlobalEventData = new ReadOnlyDictionary<string, string>(m_global_event_data);
		GlobalEventDataJsonString = string.Empty;
	}

	//Brings up the metrics adapters for this player and device, then sends what was tracked before
	public static void initialize(string advertising_id, bool new_player, bool test_mode)
	{
		Metrics metrics = Instance;
		if (metrics.Initialized)
		{
			return;
		}

		metrics.load_random_sampling_threshold();

		if (MetricsAdapterConfig.Instance != null)
		{
			metrics.m_metrics_adapters = MetricsAdapterConfig.MetricsAdapters;
		}

		foreach (MetricsAdapterBase adapter in metrics.m_metrics_adapters)
		{
			adapter.init(advertising_id, new_player, test_mode);
		}

		metrics.Initialized = true;

		MetricsHeartbeat.Instance.initialize();

		if (metrics.m_on_initialized_action != null)
		{
			Action on_initialized_action = metrics.m_on_initialized_action;
			metrics.m_on_initialized_action = null;
			on_initialized_action();
		}

		List<MetricEventData> waiting_events = metrics.m_events_before_initialized;
		metrics.m_events_before_initialized = new List<MetricEventData>();
		foreach (MetricEventData event_data in waiting_events)
		{
			metrics.send_event(event_data);
		}
	}

	//Sends the event to every adapter when its level is at or above the metrics level
	public static void track_event(MetricEventData event_data, MetricsLevel level)
	{
		Metrics metrics = Instance;
		if (event_data == null || level < metrics.MetricsLevel)
		{
			return;
		}

		if (!metrics.Initialized)
		{
			if (metrics.m_events_before_initialized.Count >= MAX_EVENTS_BEFORE_INITIALIZED)
			{
				metrics.m_events_before_initialized.RemoveAt(0);
			}
			metrics.m_events_before_initialized.Add(event_data);
			return;
		}

		metrics.send_event(event_data);
	}

	private void send_event(MetricEventData event_data)
	{
		foreach (MetricsAdapterBase adapter in m_metrics_adapters)
		{
			if (adapter != null && adapter.can_send_event())
			{
				adapter.track_event(event_data);
			}
		}
	}
}

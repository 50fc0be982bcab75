//An analytics back-end that Metrics hands its events to (MetricsAdapterBase, e.g. GCMetricsAdapter).
public interface IMetricsAdapter
{
	string AdapterName { get; }
	void init(string advertising_id, bool new_player, bool test_mode);
	void set_user_id(string user_id);
	void set_random_sampling_threshold(int threshold);
	void track_event(MetricEventData event_data);
	bool can_send_event();
}

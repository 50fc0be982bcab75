//An analytics back-end that Metrics hands its events to (MetricsAdapterBase, e.g. GCMetricsAdapter).
public interface IMetricsAdapter
{
}

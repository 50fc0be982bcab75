//How much an event matters; Metrics sends the events at or above its MetricsLevel.
public enum MetricsLevel
{
	Debug,
	Low,
	Normal,
	Medium,
	High,
	Vital,

	//An event for the global and the app's own metrics alike (the game's gameplay events); always sent
	GLOBAL_AND_APP
}

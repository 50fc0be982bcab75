/// <summary>
/// Log severity, numbered as Android's log priorities (the Android logger plugin gets it as an int). As a filter
/// level, a message is kept when its level is at least the filter's. Both spellings in use are here: All, VERBOSE and
/// HIGH (a high amount of logging) keep everything, as LogVerbose does.
/// </summary>
public enum LogLevel
{
	LogNone = 0,
	LogVerbose = 2,
	LogDebug = 3,
	LogWarning = 5,
	LogError = 6,

	All = LogVerbose,
	VERBOSE = LogVerbose,
	HIGH = LogVerbose
}

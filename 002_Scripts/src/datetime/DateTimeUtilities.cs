using System;

public class DateTimeUtilities
{
    // Epoch timestamp
    // https://en.wikipedia.org/wiki/Unix_time
    public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Gets the timespan since epoch.
    /// https://en.wikipedia.org/wiki/Unix_time
    /// </summary>
    /// <returns>The timespan since epoch.</returns>
    public static TimeSpan get_timespan_since_epoch()
    {
        // determine the timespan since epoch ...
        TimeSpan time = DateTime.UtcNow - UNIX_EPOCH;
        return (time);
    }

    /// <summary>
    /// Gets the milliseconds since epoch.
    /// </summary>
    /// <returns>The milliseconds since epoch.</returns>
    public static long get_milliseconds_since_epoch()
    {
        // The cast drops any fraction of a millisecond.
        return (long)get_timespan_since_epoch().TotalMilliseconds;
    }

    /// <summary>
    /// Returns the current UTC time in a string format of UNIX_TIMESTAMP
    /// </summary>
    public static string get_epoch_utc_timestamp()
    {
        // The cast truncates fractional seconds, so 1.9 seconds becomes "1".
        long timestamp = (long)get_epoch_utc_timestamp_double();
        return Convert.ToString(timestamp);
    }

    /// <summary>
    /// Returns the current UTC time in a double format of UNIX_TIMESTAMP
    /// </summary>
    public static double get_epoch_utc_timestamp_double()
    {
        TimeSpan t = get_timespan_since_epoch();
        return (t.TotalSeconds);
    }

    public static double get_timestamp_from_epoch_double(DateTime date)
    {
        // ToUniversalTime treats a value of Unspecified kind as local time and leaves a Utc value
        // unchanged. Dates before the epoch give negative seconds.
        TimeSpan t = date.ToUniversalTime() - DateTimeUtilities.UNIX_EPOCH;
        return (t.TotalSeconds);
    }
}

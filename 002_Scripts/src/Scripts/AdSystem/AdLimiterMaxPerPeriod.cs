/*
 * Keeps the time of each ad shown, and on every check drops those older than the period before
 * counting the rest against the maximum.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//Serves at most the given number of ads within a sliding period: {"MaxPerPeriod": {"Max": 3, "Seconds": 3600}}.
public class AdLimiterMaxPerPeriod : AdLimiter
{
	private int m_max = int.MaxValue;
	private TimeSpan m_period = TimeSpan.Zero;
	private List<DateTime> m_shown_times = new List<DateTime>();

	public override void parse_parameters(Hashtable parameters)
	{
		m_max = (int)get_number(parameters, "Max", int.MaxValue);
		// Without Seconds the period is zero, so every earlier show is dropped and no ad is
		// refused.
		m_period = TimeSpan.FromSeconds(get_number(parameters, "Seconds", 0));
	}

	public override bool can_show()
	{
		DateTime period_start = DateTime.Now - m_period;
		// With Max 3 and Seconds 3600, after shows at 10:00, 10:20 and 10:40 a check at 10:59
		// refuses, while one at 11:01 drops the 10:00 entry and passes.
		m_shown_times.RemoveAll(time => time < period_start);
		return m_shown_times.Count < m_max;
	}

	public override void on_shown()
	{
		m_shown_times.Add(DateTime.Now);
	}
}

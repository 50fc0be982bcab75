using System;
using System.Collections;

//Waits the given time after an ad before the next: {"Timeout": {"Seconds": 120}}.
public class AdLimiterTimeout : AdLimiter
{
	private TimeSpan m_timeout = TimeSpan.Zero;
	private DateTime m_last_shown = DateTime.MinValue;

	public override void parse_parameters(Hashtable parameters)
	{
		m_timeout = TimeSpan.FromSeconds(get_number(parameters, "Seconds", 0));
	}

	public override bool can_show()
	{
		return m_last_shown == DateTime.MinValue || DateTime.Now - m_last_shown >= m_timeout;
	}

	public override void on_shown()
	{
		m_last_shown = DateTime.Now;
	}
}

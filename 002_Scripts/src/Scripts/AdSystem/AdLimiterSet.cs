using System.Collections.Generic;

//The limiters of a mediation (or the profile's global ones for a kind of ad); an ad is served when all of them let it through.
public class AdLimiterSet
{
	private List<AdLimiter> m_limiters = new List<AdLimiter>();

	public void add_limiter(AdLimiter limiter)
	{
		if (limiter != null)
		{
			m_limiters.Add(limiter);
		}
	}

	//True when every rule of this set and, unless one of them ignores it, every rule of the global set lets the ad through;
	//each rule (and the global set it answered to) then counts the ad
	public bool should_show(AdLimiterSet global_limiter)
	{
		foreach (AdLimiter limiter in m_limiters)
		{
			if (!limiter.can_show())
			{
				return false;
			}
		}

		if (uses_global(global_limiter) && !global_limiter.should_show(null))
		{
			return false;
		}

		foreach (AdLimiter limiter in m_limiters)
		{
			limiter.on_shown();
		}

		return true;
	}

	private bool uses_global(AdLimiterSet global_limiter)
	{
		if (global_limiter == null || global_limiter == this)
		{
			return false;
		}

		foreach (AdLimiter limiter in m_limiters)
		{
			if (limiter.IgnoresGlobal)
			{
				return false;
			}
		}

		return true;
	}
}

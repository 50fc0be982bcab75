using System.Collections;

//Skips the given number of chances between two ads: {"Skip": {"Count": 2}} serves every third chance.
public class AdLimiterSkip : AdLimiter
{
	private int m_count = 0;
	private int m_skipped = 0;

	public override void parse_parameters(Hashtable parameters)
	{
		m_count = (int)get_number(parameters, "Count", 0);
	}

	public override bool can_show()
	{
		if (m_skipped >= m_count)
		{
			return true;
		}

		m_skipped++;
		return false;
	}

	public override void on_shown()
	{
		m_skipped = 0;
	}
}

//Frees its set from the profile's global limiters: {"IgnoreGlobal": {}}.
public class AdLimiterIgnoreGlobal : AdLimiter
{
	public override bool can_show()
	{
		return true;
	}

	public override bool IgnoresGlobal
	{
		get { return true; }
	}
}

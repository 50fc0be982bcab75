using System;
using System.Collections;
using System.Globalization;

//One frequency rule from an ad profile's "Limiter" lists. The AdSystem asks it before serving an ad;
//an ad its set lets through is counted.
public abstract class AdLimiter
{
	//Reads the rule's settings from its JSON table (numbers arrive as doubles)
	public virtual void parse_parameters(Hashtable parameters)
	{
	}

	//True when this rule lets an ad through now
	public abstract bool can_show();

	//Its set let an ad through
	public virtual void on_shown()
	{
	}

	//True for the rule that frees its set from the profile's global limiters
	public virtual bool IgnoresGlobal
	{
		get { return false; }
	}

	protected static double get_number(Hashtable parameters, string key, double default_value)
	{
		if (parameters == null || !parameters.ContainsKey(key) || parameters[key] == null)
		{
			return default_value;
		}

		try
		{
			return Convert.ToDouble(parameters[key], CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return default_value;
		}
	}
}

using UnityEngine;

/// <summary>
/// Class that determines if the values returned by a random process deviate too much from its expected odds
/// </summary>
public class RubberbandedRandomProcess
{
	#region Private constants
	/// <summary>
	/// Keys are Name plus a suffix, e.g. "chest.attempts". Processes with the same name share their
	/// counts.
	/// </summary>
	private const string ATTEMPTS_SAVE_KEY	= ".attempts";
	private const string SUCCESSES_SAVE_KEY = ".successes";
	#endregion
	
	#region Public properties
	public string Name
	{
		get
		{
			return m_name;
		}
		protected set
		{
			m_name = value;
		}
	}
	
	public float DesiredPercentage
	{
		get
		{
			return m_desired_percentage;
		}
		set
		{
			m_desired_percentage = value;
		}
	}
	
	public float MaxDeviation
	{
		get
		{
			return m_max_deviation;
		}
		set
		{
			m_max_deviation = value;
		}
	}
	#endregion
	
	#region Private members
	private string m_name = string.Empty;
	private float m_desired_percentage = 0.5f;
	private float m_max_deviation = 0.05f;
	
	private int m_total_attempts = 0;
	private int m_total_successes = 0;
	#endregion
	
	#region Constructor
	public RubberbandedRandomProcess(string name, float desired_percentage, float max_deviation)
	{
		// Set up our configurable params
		Name = name;
		DesiredPercentage = desired_percentage;
		MaxDeviation = max_deviation;
		
		// Load any related save data
		m_total_attempts = PlayerPrefs.GetInt(Name + ATTEMPTS_SAVE_KEY, 0);
		m_total_successes = PlayerPrefs.GetInt(Name + SUCCESSES_SAVE_KEY, 0);
	}
	#endregion
	
	#region  Public methods

	public bool get_random_chance()
	{
		float desired_percentage = DesiredPercentage;
		// With no recorded success yet, the configured odds are used unchanged, however many
		// attempts failed.
		if(m_total_attempts > 0 && m_total_successes > 0)
		{
			// Get our currently achieved percentage
			float actual_percentage = (float)m_total_successes / (float)m_total_attempts;

			// Check if our percentage is getting too high or too low:
			if(actual_percentage > (DesiredPercentage + MaxDeviation))
			{
				// With desired 0.5 and deviation 0.05, a rate above 0.55 uses chance 0 and a rate
				// below 0.45 uses chance 1.
				desired_percentage = 0;
			}
			else if(actual_percentage < (DesiredPercentage - MaxDeviation))
			{
				desired_percentage = 1;
			}
		}

		// Now use our random percentage chance
		bool can_generate_chest = UnityHelper.get_random_chance_from_0_to_1(desired_percentage);

		// Now increment our total attempts:
		m_total_attempts ++;
		// The counts are written on every attempt so they survive restarts.
		PlayerPrefs.SetInt(Name + ATTEMPTS_SAVE_KEY, m_total_attempts);

		if(can_generate_chest)
		{
			m_total_successes ++;
			PlayerPrefs.SetInt(Name + SUCCESSES_SAVE_KEY, m_total_successes);
		}

		return can_generate_chest;
	}
	#endregion
}

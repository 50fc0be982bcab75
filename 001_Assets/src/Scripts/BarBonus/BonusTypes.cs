/*
 * Provides bonuses whose value is picked by level from a lookup table, along with two wrappers.
 * Bonus<T> sets the inherited SmartValue value to table[level] and raises on_level_changed_event.
 * CombinedBonusInt sums the values and levels of several int bonuses and re-raises their level
 * changes with the summed level. RubberbandedBonus is a float bonus used as a success chance. When
 * the ABVariables flag is on, it persists the highest level reached and forces one success after
 * each new highest level.
 */
using System;
using UnityEngine;

// Core
public class Bonus<T> : SmartValue<T> where T : IComparable
{
	private const int MAX_NUM_BONUS_LEVELS = 10;

	private int m_level;
	private T[] m_lookup_table;

	public event Action<int> on_level_changed_event;

	public Bonus(string name) : base(name)
	{
	}

	#region Properties

	/// <summary>
	/// Hides the inherited setter, so code that holds a Bonus&lt;T&gt; can only change the value
	/// through Level.
	/// </summary>
	public new T Value
	{
		get
		{
			return base.Value;
		}
	}

	public virtual int Level
	{
		get
		{
			return m_level;
		}
		set
		{
			// The level is stored before the bounds check. With a 5-entry table, setting level 5
			// stores 5 but keeps the old value and raises no event, while a negative level throws
			// IndexOutOfRangeException. With no table set, the value stays the same but the event
			// still fires.
			m_level = value;

			if (m_lookup_table != null)
			{
				if (m_level >= m_lookup_table.Length)
				{
					return;
				}
				base.Value = m_lookup_table[m_level];
			}

			if (on_level_changed_event != null)
			{
				on_level_changed_event(m_level);
			}
		}
	}

	public T[] LookupTable
	{
		// Setting the table does not recompute the value; the value only changes the next time
		// Level is set.
		set
		{
			m_lookup_table = value;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Lets this bonus copy another bonus's level by subscribing to that bonus's
	/// on_level_changed_event.
	/// </summary>
	public void on_level_changed_listener(int level_in)
	{
		Level = level_in;
	}

	public override string ToString()
	{
		return string.Format("Bonus<{0}>: Name={1}, Value={2}, Level={3}", typeof(T).Name, Name, Value, Level);
	}

	#endregion
}

public class CombinedBonusInt : SmartValue<int>
{
	private Bonus<int>[] m_bonuses;

	public CombinedBonusInt(string name, Bonus<int>[] bonuses) : base(name)
	{
		m_bonuses = bonuses;
		for (int a = 0; a < m_bonuses.Length; a++)
		{
			m_bonuses[a].on_level_changed_event += on_level_changed_listener;
		}
	}

	public event Action<int> on_level_changed_event;
	#region Properties

	public new int Value
	{
		get
		{
			// Recomputed on every read; for example, parts worth 2 and 3 give 5. The inherited
			// SmartValue value is not used.
			int a_value = 0;
			for (int a = 0; a < m_bonuses.Length; a++)
			{
				a_value += m_bonuses[a].Value;
			}
			return a_value;
		}
	}

	public int Level
	{
		get
		{
			int a_level = 0;
			for (int a = 0; a < m_bonuses.Length; a++)
			{
				a_level += m_bonuses[a].Level;
			}
			return a_level;
		}
	}

	#endregion

	#region Methods

	public void on_level_changed_listener(int level_in)
	{
		if (on_level_changed_event != null)
		{
			// Passes on the summed level of all parts, not the level of the part that changed.
			on_level_changed_event(Level);
		}
	}

	public override string ToString()
	{
		string a_string = string.Empty;
		for (int a = 0; a < m_bonuses.Length; a++)
		{
			a_string += m_bonuses[a].ToString();
			a_string += "\n";
		}
		a_string += string.Format("CombinedBonus<{0}>: Name={1}, Value={2}, Level={3}", typeof(int).Name, Name, Value, Level);
		return a_string;
	}

	#endregion
}

// Ext.
public class RubberbandedBonus : Bonus<float>
{
	private const string HIGHEST_LEVEL_SAVE_KEY = ".highest_level";
	private const string FORCE_SUCCESS_SAVE_KEY = ".force_success";

	private RubberbandedRandomProcess m_random;
	private int m_highest_level;
	private bool m_force_success;

	public RubberbandedBonus(string name, float max_deviation = 0.05f) : base(name)
	{
		if (ABVariables.PRIZELINE_RUBBERBANDING_ENABLED.Value == true)
		{
			// Value here is the value at construction, before any level has been set.
			m_random = new RubberbandedRandomProcess(name, Value, max_deviation);
			m_highest_level = PlayerPrefs.GetInt(Name + HIGHEST_LEVEL_SAVE_KEY, 0);
			m_force_success = PlayerPrefHelper.load_bool(Name + FORCE_SUCCESS_SAVE_KEY, false);
		}
	}

	public override int Level
	{
		set
		{
			base.Level = value;

			if (ABVariables.PRIZELINE_RUBBERBANDING_ENABLED.Value == true)
			{
				m_random.DesiredPercentage = Value;
				// For example, when the highest level is 2 and the level is set to 3, it saves 3
				// and arms a forced success for the next get_random_chance call.
				if (Level > m_highest_level)
				{
					m_highest_level = Level;
					PlayerPrefs.SetInt(Name + HIGHEST_LEVEL_SAVE_KEY, m_highest_level);
					m_force_success = true;
					PlayerPrefHelper.save_bool(Name + FORCE_SUCCESS_SAVE_KEY, m_force_success);
				}
			}
		}
	}

	public bool get_random_chance()
	{
		// A forced success is used up and saved before returning, and it takes precedence even
		// when Value is 0.
		if (m_force_success)
		{
			m_force_success = false;
			PlayerPrefHelper.save_bool(Name + FORCE_SUCCESS_SAVE_KEY, m_force_success);
			return true;
		}

		// A chance of zero or below never succeeds unless a forced success is pending.
		if (Value <= 0.0f)
		{
			return false;
		}
		else if (ABVariables.PRIZELINE_RUBBERBANDING_ENABLED.Value == true)
		{
			return m_random.get_random_chance();
		}
		else
		{
			// Without rubberbanding, this is a plain random draw with Value as the probability.
			return UnityHelper.get_random_chance_from_0_to_1(Value);
		}
	}
}

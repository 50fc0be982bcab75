/*
 * Holds a named, serializable int whose Value setter raises the inherited on_changed_event,
 * passing itself, only when an assignment actually changes the stored number. Subscribing
 * on_changed_listener to another instance's event makes this one mirror it. An implicit conversion
 * lets it be read as a plain int.
 */
using UnityEngine;

[System.Serializable]
public class NamedValueInt : NamedValueBase
{
	[SerializeField] private int m_value;

	public NamedValueInt(string name, int initial_value = 0)
	{
		Name = name;
		Value = initial_value;
	}

	public int Value
	{
		get
		{
			return m_value;
		}

		set
		{
			if (m_value != value)
			{
				m_value = value;
				if (on_changed_event != null)
				{
					on_changed_event(this);
				}
			}
		}
	}

	public override System.Type Type
	{
		get { return typeof(int); }
	}

	public void set_time_tracked_value(int new_value)
	{
		Value = new_value;
		// The time stamp is written even when new_value equals the current value and no change
		// event fired.
		m_last_change_time = Time.time;
	}

	public void on_changed_listener(NamedValueInt update_from)
	{
		Value = update_from.Value;
	}

	public static implicit operator int(NamedValueInt cast_from)
	{
		return cast_from.Value;
	}
}

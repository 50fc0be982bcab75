/*
 * Holds a named, serializable string whose Value setter raises on_changed_event with itself on
 * change. It also offers a time-stamped setter, a mirroring listener and an implicit conversion to
 * string.
 */
using UnityEngine;

[System.Serializable]
public class NamedValueString : NamedValueBase
{
	[SerializeField] private string m_value;

	public NamedValueString(string name, string initial_value = null)
	{
		Name = name;
		Value = initial_value;
	}

	public string Value
	{
		get
		{
			return m_value;
		}

		set
		{
			// While the stored value is null, every assignment, even another null, counts as a
			// change and fires the event. Otherwise ordinal string equality decides.
			if (m_value == null || !m_value.Equals(value))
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
		get { return typeof(string); }
	}

	public void set_time_tracked_value(string new_value)
	{
		Value = new_value;
		m_last_change_time = Time.time;
	}

	public void on_changed_listener(NamedValueString update_from)
	{
		Value = update_from.Value;
	}

	public static implicit operator string(NamedValueString cast_from)
	{
		return cast_from.Value;
	}
}

/*
 * Wraps a named value that raises on_changed_event only when an assignment actually changes it, so
 * another SmartValue can mirror it by subscribing its on_changed_listener. Change time is tracked
 * only through set_time_tracked_value, and disconnect only notifies on_disconnect_event
 * subscribers.
 */
using System;
using UnityEngine;


public class SmartValue<T> : CDNamedValue where T : IComparable
{
	public delegate void SmartValueAction<ValueType>(ValueType obj);

	#region Static members
	public static readonly SmartValue<bool> BOOL_FALSE = new SmartValue<bool>("false", false);
	public static readonly SmartValue<bool> BOOL_TRUE = new SmartValue<bool>("true", true);
	#endregion

	public SmartValue<T>.SmartValueAction<SmartValue<T>> on_changed_event;
	public SmartValue<T>.SmartValueAction<SmartValue<T>> on_disconnect_event;
	private float m_last_change_time = 0.0f;
	private T m_value = default(T);

	#region Public properties
	public T Value
	{
		get
		{
			return m_value;
		}
		// For value types the null test always passes, so equal values are ignored; a null
		// reference-type value always counts as a change.
		set
		{
			// Make sure we set the value:
			if(m_value != null && m_value.Equals(value))
			{
				return;
			}
			
			m_value = value;
			
			if(on_changed_event != null)
			{
				on_changed_event(this);
			}
		}
	}

	public System.Type Type
	{
		get
		{
			return Value.GetType();
		}
	}
	
	public float SecondsSinceLastChange
	{
		get
		{
			// Until set_time_tracked_value runs, m_last_change_time is 0 and this equals
			// Time.time.
			return Time.time - m_last_change_time;
		}
	}
	#endregion

	#region Constructors
	public SmartValue(string name, T default_value)
	{
		Name = name;
		Value = default_value;
	}
	
	public SmartValue(string name)
	{
		Name = name;
		Value = default(T);
	}
	#endregion

	#region Public methods
	public void set_time_tracked_value(T new_value)
	{
		// Make sure we set the value:
		Value = new_value;
		
		// Written after Value, so listeners fired by the change still see the previous change
		// time.
		m_last_change_time = Time.time;
	}
	
	public void on_changed_listener(SmartValue<T> update_from)
	{
		// Make sure we set the value:
		Value = update_from.Value;
	}

	public void disconnect()
	{
		if(on_disconnect_event != null)
		{
			on_disconnect_event(this);
		}
	}
	
	#endregion

	public static implicit operator T(SmartValue<T> cast_from)
	{
		return cast_from.Value;
	}
}

using System;
using UnityEngine;
using LeanplumSDK;

#if UNITY_EDITOR
using UnityEditor;
#endif

public abstract class ABVariable<T> : ABVariableBase
{
	/// <summary>
	/// Event for when the value changed in the internal var (this won't be listened to, or fired if you have an override enabled)
	/// </summary>
	public event Action OnValueChanged
	{
		add{ m_on_value_changed += value; }
		remove{ m_on_value_changed -= value; }
	}

	protected LeanplumSDK.Var<T> m_internal_variable;
	protected Action m_on_value_changed;

	/// <summary>
	/// Unparsed value returned on the default Leanplum constructor. Will serve as a fallback
	/// if no overridden default has been set, a cached value doesn't exist, and an error occurs.
	/// </summary>
	public T DefaultValue{ get; private set; }
	/// <summary>
	/// Can send back the local override instead of the internal variable value
	/// </summary>
	public bool OverrideEnabled{ get; protected set; }
	/// <summary>
	/// Parsed output value as type of primitive
	/// </summary>
	public virtual T Value
	{
		get
		{
			if( OverrideEnabled == false && m_value_is_dirty )
			{
				m_value = RawValue;
				m_value_is_dirty = false;
			}

			ABVariableFileOverrides.internal_log( string.Format( "ABVariable<{0}>: {1} value request returning value: {2}, override enabled: {3}", typeof(T), Name, m_value, OverrideEnabled ), true );
			return m_value;
		}
	}
	protected T RawValue
	{
		get
		{
			if( m_internal_variable != null )
			{
				try
				{
					return m_internal_variable.Value;
				}
				catch(Exception ex)
				{
#if DEBUG
					Debug.LogError( "Exception thrown when trying to check for a value from Leanplum: " + Name + "\nException: " + ex.ToString() );
#endif
				}
			}

			return DefaultValue;
		}
	}

	protected bool m_value_is_dirty = true;
	protected T m_value = default(T);

	/// <summary>
	/// Constructor to create the var per type for with a leanplum variables
	/// </summary>
	protected ABVariable( string name, T default_value )
	{
		if( ABVariableFileOverrides.Instance.Loaded == false )
			ABVariableFileOverrides.on_override_file_loaded_event += on_override_file_loaded_listener;
		
		Singleton<ABTestManager>.instantiate( );

		Name = name;
		DefaultValue = default_value;
		m_value_is_dirty = true;
		
		ABVariableBase.add( this );
	}

	protected virtual void var_value_changed_listener()
	{
		m_value_is_dirty = true;

		if( m_on_value_changed != null )
			m_on_value_changed();
	}

	protected abstract void on_override_file_loaded_listener();

	/// <summary>
	/// Returns a string representation of the <see cref="ABVariable"/>.
	/// </summary>
	/// <returns>Returns in structure format a string representation of the <see cref="ABVariable"/>.</returns>
	public override string ToString()
	{			
		return string.Format( "ABVariable: {0}\nType: <{1}>\nValue: {2}\nInternal: {3}\nDefault: {4}",
			Name, typeof(T), Value, ( m_internal_variable != null ? RawValue.ToString() : "(null)" ), DefaultValue );
	}

	/// <summary>
	/// Allows for just one redirect, do not nest more than one of these... assumes it's a top-level override of the internal var
	/// </summary>
	[System.Diagnostics.Conditional( "DEBUG" )]
	[System.Diagnostics.Conditional( "UNITY_EDITOR" )]
	public virtual void debug_clear_set_value()
	{
		OverrideEnabled = false;
		m_value_is_dirty = true;

		if( ABVariableFileOverrides.VerboseLoggingEnabled )
		{
#if DEBUG
			Debug.Log( string.Format( "ABVariable<{0}>: <{1}>\nDEBUG Override Removed... using leanplum value ({2})", typeof(T), Name, m_value ) );
#endif
		}
	}
}

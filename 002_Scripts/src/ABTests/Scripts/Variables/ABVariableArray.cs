using System;
using System.Globalization;
using System.Linq;
using LeanplumSDK;

#if UNITY_EDITOR
using UnityEditor;
#endif

public abstract class ABVariableArray<T> : ABVariableBase
{
	/// <summary>
	/// Event for when the value changed in the internal var (will not be fired if you have an override enabled)
	/// </summary>
	public event System.Action OnValueChanged
	{
		add{ m_on_value_changed += value; }
		remove{ m_on_value_changed -= value; }
	}

	protected LeanplumSDK.Var<string> m_internal_variable;
	protected T[] m_value_array;
	protected string m_unparsed_value;
	protected string m_unparsed_default_value;
	protected System.Action m_on_value_changed;

	/// <summary>
	/// Unparsed value retuned on the default Leanplum constructor. Will serve as a fallback
	/// if no overridden default has been set, a cached value doesn't exist, and an error occurs.
	/// </summary>
	public T[] DefaultValue{ get; private set; }
	/// <summary>
	/// Can send back the local override instead of the internal variable value
	/// </summary>
	public bool OverrideEnabled{ get; protected set; }
	/// <summary>
	/// Comma delimited string form of the default value
	/// </summary>
	protected string UnparsedDefaultValue
	{
		get { return m_unparsed_default_value; }
	}
	/// <summary>
	/// Parsed output value as an array of primitive types
	/// </summary>
	public T[] Value
	{
		get
		{
			if( m_parse_is_dirty || m_value_array == null )
			{
				m_parse_is_dirty = false;
				m_value_array = parse_values();
			}

			ABVariableFileOverrides.internal_log( string.Format( "ABVariableArray<{0}>: {1} value request returning parsed value of: {2}, override enabled: {3}", typeof(T), Name, UnparsedValue, OverrideEnabled ), true );
			return m_value_array;
		}
	}
	/// <summary>
	/// Unparsed value can send back override unparsed string or normally receive unparsed comma delimited value
	/// </summary>
	protected string UnparsedValue
	{
		get
		{
			if( OverrideEnabled == false && m_value_is_dirty )
			{
				m_unparsed_value = RawValue;
				m_value_is_dirty = false;
			}

			return m_unparsed_value;
		}
	}
	/// <summary>
	/// Raw value from the Leanplum internal value can be overridden to a local string value comma delimited from ABVariableFileOverrides
	/// </summary>
	protected string RawValue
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
					UnityEngine.Debug.LogError( "Exception thrown when trying to check for a value from Leanplum: " + Name + "\nException: " + ex.ToString() );
#endif
				}
			}

			return m_unparsed_default_value;
		}
	}

	protected bool m_parse_is_dirty = true;
	protected bool m_value_is_dirty = true;

	/// <summary>
	/// Constructor to create the var per type for with a leanplum variables
	/// </summary>
	public ABVariableArray( string name, T[] default_value )
	{
		if( ABVariableFileOverrides.Instance.Loaded == false )
			ABVariableFileOverrides.on_override_file_loaded_event += on_override_file_loaded_listener;
		
		Singleton<ABTestManager>.instantiate( );

		Name = name;
		DefaultValue = default_value;
		m_unparsed_default_value = String.Join( ",", default_value.Select( x => Convert.ToString( x, CultureInfo.InvariantCulture ) ).ToArray() );
		m_parse_is_dirty = true;
		m_value_is_dirty = true;
		
		try
		{
			m_internal_variable = Var.Define( name, m_unparsed_default_value );

			// The override will be returned to all of the registered value changed listeners
			string overrided_value = ABVariableFileOverrides.Instance.get_string_variable_override( name);

			if( overrided_value != null )
			{
				OverrideEnabled = true;
				m_unparsed_value = overrided_value;

				if( ABVariableFileOverrides.VerboseLoggingEnabled )
				{
#if DEBUG
					UnityEngine.Debug.Log( string.Format( "ABVariableArray<{0}>: <{1}>\nOverride set... Replacing leanplum value ({2}), with the json override value ({3})", typeof(T), Name, m_unparsed_default_value, m_unparsed_value ) );
#endif
				}
			}
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch(Exception ex)
		{
#if DEBUG
			UnityEngine.Debug.LogError( "Exception thrown when creating a variable: " + Name + "\nException: " + ex.ToString() );
#endif
		}
		
		ABVariableBase.add( this );
	}

	protected void var_value_changed_listener( )
	{
		m_value_is_dirty = true;

		if( !OverrideEnabled )
		{
			m_parse_is_dirty = true;
		}

		if( m_on_value_changed != null )
			m_on_value_changed();
	}

	protected abstract T[] parse_values();

	/// <summary>
	/// Allows for just one redirect, do not nest more than one of these... assumes it's a top-level override of the internal var
	/// </summary>
	/// <param name="vals">Vals.</param>
	[System.Diagnostics.Conditional( "DEBUG" )]
	[System.Diagnostics.Conditional( "UNITY_EDITOR" )]
	public void debug_set_value( object[] vals )
	{
		OverrideEnabled = true;

		// Set our override 
		m_unparsed_value = String.Join( ",", vals.Select( x => x.ToString() ).ToArray() );

		if( ABVariableFileOverrides.VerboseLoggingEnabled )
		{
#if DEBUG
			UnityEngine.Debug.Log( string.Format( "ABVariableArray<{0}>: <{1}>\nDEBUG Override Set... Returning debug value ({2})", typeof(T), Name, vals ) );
#endif
		}
	}

	/// <summary>
	/// Allows for just one redirect, do not nest more than one of these... assumes it's a top-level override of the internal var
	/// </summary>
	[System.Diagnostics.Conditional( "DEBUG" )]
	[System.Diagnostics.Conditional( "UNITY_EDITOR" )]
	public void debug_clear_set_value()
	{
		OverrideEnabled = false;
		m_value_is_dirty = true;
		m_parse_is_dirty = true;

		if( ABVariableFileOverrides.VerboseLoggingEnabled )
		{
#if DEBUG
			UnityEngine.Debug.Log( string.Format( "ABVariableArray<{0}>: <{1}>\nDEBUG Override Removed... Returning leanplum value ({2})", typeof(T), Name, UnparsedValue ) );
#endif
		}
	}

	protected void on_override_file_loaded_listener()
	{
		ABVariableFileOverrides.on_override_file_loaded_event -= on_override_file_loaded_listener;

		// The override will be returned to all of the registered value changed listeners
		string overrided_result = ABVariableFileOverrides.Instance.get_string_variable_override( Name );

		if( overrided_result != null )
		{
			OverrideEnabled = true;
			m_unparsed_value = overrided_result;
			m_value_is_dirty = true;
			m_parse_is_dirty = true;

			if( ABVariableFileOverrides.VerboseLoggingEnabled )
			{
#if DEBUG
				UnityEngine.Debug.Log( string.Format( "ABVariableArray<{0}>: <{1}>\n<color=red>ASYNC</COLOR> Override set... Replacing leanplum value ({2}), with the overridden value ({3})", typeof(T), Name, m_unparsed_default_value, m_unparsed_value ) );
#endif
			}
		}
	}
}

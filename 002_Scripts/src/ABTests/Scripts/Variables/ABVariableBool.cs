using System;

public class ABVariableBool : ABVariable<bool>
{
	public ABVariableBool( string name, bool default_value ) : base( name, default_value )
	{
		try
		{			
			m_internal_variable = LeanplumSDK.Var.Define( name, default_value ); 

			// The override will be returned to all of the registered value changed listeners
			bool? overrided_result = ABVariableFileOverrides.Instance.get_bool_variable_override( name );
			
			if( overrided_result.HasValue )
			{
				OverrideEnabled = true;
				m_value = overrided_result.Value;

				if( ABVariableFileOverrides.VerboseLoggingEnabled )
				{
#if DEBUG
					UnityEngine.Debug.Log( string.Format( "ABVariable<{0}>: {1}\nOverride set... Replacing internal value ({2}), with the overridden value ({3})", typeof( bool ), Name, DefaultValue, m_value ) );
#endif
				}
			}
			
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch( Exception ex )
		{
#if DEBUG
			UnityEngine.Debug.LogError( "Exception thrown when creating a variable: " + Name + "\nException: " + ex.ToString() );
#endif
		}
	}

	/// <summary>
	/// Allows for just one redirect, do not nest more than one of these... assumes it's a top-level override of the internal var
	/// </summary>
	/// <param name="val">Value.</param>
	[System.Diagnostics.Conditional( "DEBUG" )]
	[System.Diagnostics.Conditional( "UNITY_EDITOR" )]
	public void debug_set_value( bool val )
	{
		OverrideEnabled = true;
		m_value = val;

		if( ABVariableFileOverrides.VerboseLoggingEnabled )
		{
#if DEBUG
			UnityEngine.Debug.Log( string.Format( "ABVariable<{0}>: <{1}>\nDEBUG Override Set... Returning debug value ({2}), instead of internal var value ({3})", typeof(bool), Name, m_value, m_internal_variable != null ? m_internal_variable.Value:DefaultValue ) );
#endif
		}
	}

	protected override void on_override_file_loaded_listener()
	{
		ABVariableFileOverrides.on_override_file_loaded_event -= on_override_file_loaded_listener;

		// The override will be returned to all of the registered value changed listeners
		bool? overrided_result = ABVariableFileOverrides.Instance.get_bool_variable_override( Name );
		
		if( overrided_result.HasValue )
		{
			OverrideEnabled = true;
			m_value = overrided_result.Value;

			if( ABVariableFileOverrides.VerboseLoggingEnabled )
			{
#if DEBUG
				UnityEngine.Debug.Log( string.Format( "ABVariable<{0}>: {1}\n<color=red>ASYNC</COLOR>Override set... Replacing internal value ({2}), with the overridden value ({3})", typeof(bool), Name, DefaultValue, m_value ) );
#endif
			}
		}
	}
}

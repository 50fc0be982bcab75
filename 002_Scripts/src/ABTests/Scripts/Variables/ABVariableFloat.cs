using System;

/// <summary> A Leanplum-backed float A/B value (Var.Define) that the local override file can replace; as ABVariableBool. </summary>
public class ABVariableFloat : ABVariable<float>
{
	public ABVariableFloat( string name, float default_value ) : base( name, default_value )
	{
		try
		{			
			m_internal_variable = LeanplumSDK.Var.Define( name, default_value ); 

			// The override will be returned to all of the registered value changed listeners
			float? overrided_result = ABVariableFileOverrides.Instance.get_float_variable_override( name );
			
			if( overrided_result.HasValue )
			{
				OverrideEnabled = true;
				m_value = overrided_result.Value;

				if( ABVariableFileOverrides.VerboseLoggingEnabled )
				{
#if DEBUG
					UnityEngine.Debug.Log( string.Format( "ABVariable<{0}>: {1}\nOverride set... Replacing internal value ({2}), with the overridden value ({3})", typeof( float ), Name, DefaultValue, m_value ) );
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

	protected override void on_override_file_loaded_listener()
	{
		ABVariableFileOverrides.on_override_file_loaded_event -= on_override_file_loaded_listener;

		// The override will be returned to all of the registered value changed listeners
		float? overrided_result = ABVariableFileOverrides.Instance.get_float_variable_override( Name );
		
		if( overrided_result.HasValue )
		{
			OverrideEnabled = true;
			m_value = overrided_result.Value;

			if( ABVariableFileOverrides.VerboseLoggingEnabled )
			{
#if DEBUG
				UnityEngine.Debug.Log( string.Format( "ABVariable<{0}>: {1}\n<color=red>ASYNC</COLOR>Override set... Replacing internal value ({2}), with the overridden value ({3})", typeof(float), Name, DefaultValue, m_value ) );
#endif
			}
		}
	}
}

using System;

/// <summary> A Leanplum-backed A/B value (Var.Define) that the local override file can replace, as ABVariableBool;
/// each kind (ABVariableInt, ABVariableFloat, ABVariableString) reads the override file's value of its type. </summary>
public abstract class ABVariableOverridable<T> : ABVariable<T>
{
	protected ABVariableOverridable( string name, T default_value ) : base( name, default_value )
	{
		try
		{			
			m_internal_variable = LeanplumSDK.Var.Define( name, default_value ); 

			apply_override( "Override set..." );
			
			m_internal_variable.ValueChanged += var_value_changed_listener;
		}
		catch( Exception ex )
		{
#if DEBUG
			UnityEngine.Debug.LogError( "Exception thrown when creating a variable: " + Name + "\nException: " + ex.ToString() );
#endif
		}
	}

	/// <summary> The override file's value for the variable, if it has one. </summary>
	protected abstract bool get_override( string name, out T value );

	protected override void on_override_file_loaded_listener()
	{
		ABVariableFileOverrides.on_override_file_loaded_event -= on_override_file_loaded_listener;

		apply_override( "<color=red>ASYNC</COLOR>Override set..." );
	}

	private void apply_override( string log_text )
	{
		// The override will be returned to all of the registered value changed listeners
		T overrided_result;
		
		if( get_override( Name, out overrided_result ) )
		{
			OverrideEnabled = true;
			m_value = overrided_result;

			if( ABVariableFileOverrides.VerboseLoggingEnabled )
			{
#if DEBUG
				UnityEngine.Debug.Log( string.Format( "ABVariable<{0}>: {1}\n{2} Replacing internal value ({3}), with the overridden value ({4})", typeof( T ), Name, log_text, DefaultValue, m_value ) );
#endif
			}
		}
	}
}

/// <summary> A Leanplum-backed string A/B value that the local override file can replace. </summary>
public class ABVariableString : ABVariableOverridable<string>
{
	public ABVariableString( string name, string default_value ) : base( name, default_value ) {}

	protected override bool get_override( string name, out string value )
	{
		value = ABVariableFileOverrides.Instance.get_string_variable_override( name );
		return value != null;
	}
}

/// <summary> A Leanplum-backed int A/B value that the local override file can replace. </summary>
public class ABVariableInt : ABVariableOverridable<int>
{
	public ABVariableInt( string name, int default_value ) : base( name, default_value ) {}

	protected override bool get_override( string name, out int value )
	{
		int? overrided_result = ABVariableFileOverrides.Instance.get_int_variable_override( name );
		value = overrided_result.GetValueOrDefault();
		return overrided_result.HasValue;
	}
}

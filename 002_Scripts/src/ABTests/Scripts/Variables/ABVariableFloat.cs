/// <summary> A Leanplum-backed float A/B value that the local override file can replace. </summary>
public class ABVariableFloat : ABVariableOverridable<float>
{
	public ABVariableFloat( string name, float default_value ) : base( name, default_value ) {}

	protected override bool get_override( string name, out float value )
	{
		float? overrided_result = ABVariableFileOverrides.Instance.get_float_variable_override( name );
		value = overrided_result.GetValueOrDefault();
		return overrided_result.HasValue;
	}
}

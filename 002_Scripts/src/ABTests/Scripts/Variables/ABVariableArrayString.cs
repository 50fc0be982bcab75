/// <summary>
/// Splits the comma-delimited unparsed value into strings, returning DefaultValue when that value
/// is null or empty; empty items stay empty strings.
/// </summary>
public class ABVariableArrayString : ABVariableArray<string>
{
	public ABVariableArrayString( string name, string[] default_value ) : base( name, default_value ) {}

	protected override string[] parse_values()
	{
		var values = UnparsedValue;
		string[] output = DefaultValue; // Assume errors

		if( string.IsNullOrEmpty( values ) == false )
		{
			output = values.Split( ',' );
		}

		return output;
	}
}

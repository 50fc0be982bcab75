public class ABVariableArrayBool : ABVariableArray<bool>
{
	public ABVariableArrayBool( string name, bool[] default_value ) : base( name, default_value ) {}

	protected override bool[] parse_values()
	{
		var values = UnparsedValue;
		bool[] output = DefaultValue; // Assume errors

		if( string.IsNullOrEmpty( values ) == false )
		{
			string[] bools = values.Split( ',' );
			output = new bool[bools.Length];

			// Convert each string to bool
			for( int counter = 0; counter < bools.Length; ++counter )
			{
				if( !bool.TryParse( bools[counter], out output[counter] ) )
				{
#if DEBUG
					UnityEngine.Debug.LogWarning( "AB_Variable_Array: Unable to convert to a bool: " + Name + "... defaulting to " + output[counter] );
#endif
				}
			}
		}

		return output;
	}
}

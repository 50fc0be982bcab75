public class ABVariableArrayInt : ABVariableArray<int>
{	
	public ABVariableArrayInt( string name, int[] default_value ) : base( name, default_value ) {}

	protected override int[] parse_values()
	{
		var values = UnparsedValue;
		int[] output = DefaultValue; // Assume errors

		if( string.IsNullOrEmpty( values ) == false )
		{
			string[] ints = values.Split( ',' );
			output = new int[ints.Length];

			// Convert each string to int
			for( int counter = 0; counter < ints.Length; ++counter )
			{
				if( !int.TryParse( ints[counter], out output[counter] ) )
				{
#if DEBUG
					UnityEngine.Debug.LogWarning( "AB_Variable_Array: Unable to convert to a int: " + Name + "... defaulting to " + output[counter] );
#endif
				}
			}
		}

		return output;
	}
}

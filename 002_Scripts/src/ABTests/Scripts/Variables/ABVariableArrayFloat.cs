using System.Globalization;

public class ABVariableArrayFloat : ABVariableArray<float>
{
	public ABVariableArrayFloat( string name, float[] default_value ) : base( name, default_value ) {}

	protected override float[] parse_values()
	{
		var values = UnparsedValue;
		float[] output = DefaultValue; // Assume errors

		if( string.IsNullOrEmpty( values ) == false )
		{
			string[] floats = values.Split( ',' );
			output = new float[floats.Length];

			// Convert each string to float
			for( int counter = 0; counter < floats.Length; ++counter )
			{
				if( !float.TryParse( floats[counter], NumberStyles.Float, CultureInfo.InvariantCulture, out output[counter] ) )
				{
#if DEBUG
					UnityEngine.Debug.LogWarning( "AB_Variable_Array: Unable to convert to a float: " + Name + "... defaulting to " + output[counter] );
#endif
				}
			}
		}

		return output;
	}
}

/*
 * Float platform value that marks unset platform slots with positive infinity.
 */
using System;

[Serializable]
public class PlatformFloat : PlatformSpecificValue<float>
{
	public override float InvalidValue
	{
		get { return float.PositiveInfinity; }
	}
}

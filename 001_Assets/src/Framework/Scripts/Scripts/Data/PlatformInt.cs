/*
 * Integer platform value that marks unset platform slots with int.MaxValue.
 */
using System;

[Serializable]
public class PlatformInt : PlatformSpecificValue<int>
{
	public override int InvalidValue
	{
		get { return int.MaxValue; }
	}
}

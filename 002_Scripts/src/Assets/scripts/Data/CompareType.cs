/// <summary> Comparison used by GameHelper.compare(value, target, type). </summary>
public enum CompareType
{
	Equal,
	GreaterThan,
	GreaterThanOrEqual,
	LessThan,
	LessThanOrEqual
}

/// <summary>
/// Anything that reports a float Weight.
/// </summary>
public interface IWeightedObject
{
  float Weight { get; }
}

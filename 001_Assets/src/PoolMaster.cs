/// <summary>
/// Pooled resources carry a settable integer ResourceID.
/// </summary>
public interface IPoolResource
{
  int ResourceID { get; set; }
}

/// <summary>
/// Identifies the First or Second machine; zero means Invalid.
/// </summary>
public enum MachineType
{
  Invalid = 0,
  First = 1,
  Second = 2
}

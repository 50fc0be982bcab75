/// <summary>
/// Names screen kinds; None, NONE and INVALID are all aliases for Invalid, which is zero.
/// </summary>
public enum ScreenType
{
  Invalid = 0,
  None = Invalid,
  NONE = Invalid,
  INVALID = Invalid,
  Main = 1,
  Puzzle = 2,
  Prize = 3,
  Welcome = 4,
  Settings = 6,
  Info = 7,
  Quit = 8,
  MachineSelect = 11,
  Treasure = 12
}

/// <summary>
/// Names result kinds for a jackpot slot machine, with Invalid as zero.
/// </summary>
public enum JackpotSlotMachineResultType
{
  Invalid = 0,
  Spin = 1,
  DoubleOrNothing = 2,
  FreeSpins = 3
}

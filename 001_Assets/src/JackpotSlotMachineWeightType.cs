/// <summary>
/// Chooses between the Default weights and the FreeSpinsSequence weights.
/// </summary>
public enum JackpotSlotMachineWeightType
{
  Default = 0,
  FreeSpinsSequence = 1
}

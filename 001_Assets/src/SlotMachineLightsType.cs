/// <summary>
/// Names light sequences for celebrations, screen transitions, idle and spinning; zero is Invalid.
/// </summary>
public enum SlotMachineLightsType
{
  Invalid = 0,
  CelebrationSmall = 1,
  CelebrationMedium = 2,
  CelebrationLarge = 3,
  CelebrationLargeLooping = 4,
  SlotMachineToMain = 5,
  MainToSlotMachine = 6,
  Idle = 7,
  Spinning = 8
}

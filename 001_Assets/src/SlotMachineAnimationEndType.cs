/// <summary>
/// Names how a slot animation ends: Default or one of two anticipation variants, with Invalid as
/// zero.
/// </summary>
public enum SlotMachineAnimationEndType
{
  Invalid = 0,
  Default = 1,
  Anticipation01 = 2,
  Anticipation02 = 3
}

/// <summary>
/// Names zoom-in styles, Default or Anticipation, with Invalid as zero.
/// </summary>
public enum SlotMachineZoomInType
{
  Invalid = 0,
  Default = 1,
  Anticipation = 2
}

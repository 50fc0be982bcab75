/// <summary>
/// Names zoom-out styles, Default or Snap, with Invalid as zero.
/// </summary>
public enum SlotMachineZoomOutType
{
  Invalid = 0,
  Default = 1,
  Snap = 2
}

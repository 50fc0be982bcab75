public enum PrizeEventEffectType
{
  Invalid = 0,
  Spawn = 1,
  Transform = 2,
  Reversion = 3
}

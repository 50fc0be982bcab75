/// <summary>
/// Names prize effect kinds; PRIZE_EVENT_NONE is an alias for Invalid, so both equal zero.
/// </summary>
public enum PrizeEventEffectType
{
  Invalid = 0,
  PRIZE_EVENT_NONE = Invalid,
  Spawn = 1,
  Transform = 2,
  Reversion = 3
}

/// <summary>
/// Names reward kinds; PrimaryCurrency is an alias for Coins, so both equal 1.
/// </summary>
public enum IncentiveRewardType
{
  Invalid = 0,
  Coins = 1,
  DozerDollars = 2,
  ImpulseSave = 3,
  ImpulseSpawn = 4,
  DailyGift = 5,
  MysteryBox = 6,
  SpinWheel = 7,
  AnyPuzzlePrize = 8,
  SeasonalPrize = 9,
  PrimaryCurrency = Coins
}

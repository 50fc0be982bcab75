public enum IncentiveRewardType
{
  Invalid = 0,
  Coins = 1,
  DozerDollars = 2,
  ImpulseSave = 3,
  ImpulseSpawn = 4,
  DailyGift = 5,
  MysteryBox = 6
}

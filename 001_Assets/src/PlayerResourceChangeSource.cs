/// <summary>
/// Names sources of a resource change; None is -1, so the zero default is Debug, not None.
/// </summary>
public enum PlayerResourceChangeSource
{
  Debug = 0,
  CoinDrop = 1,
  RegenOnline = 2,
  RegenOffline = 3,
  SellPrize = 4,
  Tutorial = 5,
  ItemCoin = 6,
  InAppPurchase = 7,
  GameCenter = 8,
  OfferWall = 9,
  IncentiveAd = 10,
  CasinoMachineSetup = 11,
  DailyGift = 12,
  MysteryBox = 13,
  JackpotDice = 14,
  Puzzle = 15,
  SpinWheel = 16,
  None = -1
}

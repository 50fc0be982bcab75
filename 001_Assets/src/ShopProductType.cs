/// <summary>
/// Names four primary and three premium currency products; zero is Invalid.
/// </summary>
public enum ShopProductType
{
  Invalid = 0,
  PrimaryCurrencyOne = 1,
  PrimaryCurrencyTwo = 2,
  PrimaryCurrencyThree = 3,
  PrimaryCurrencyFour = 4,
  PremiumCurrencyOne = 5,
  PremiumCurrencyTwo = 6,
  PremiumCurrencyThree = 7
}

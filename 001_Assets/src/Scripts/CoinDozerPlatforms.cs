/// <summary> Build flags of Coin Dozer beyond Platforms. </summary>
public static class CoinDozerPlatforms
{
	/// <summary> The paid, ad-free "Pro" edition: none of the variants the host runs (standard, haunted, jackpot,
	/// pirates) is it, so this is false. </summary>
	public static bool IsPro
	{
		get { return false; }
	}
}

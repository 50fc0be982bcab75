/// <summary>
/// Reasons the player is given dozer dollars (premium currency); passed to DozerDollarManager.add_dozer_dollars
/// and reported by the metrics handler.
/// </summary>
public enum DozerDollarEarnType
{
	InAppPurchase,
	Debug,
	Notification,
	KompuGacha,
	DailyGift,
	MysteryBox,
	VideoAd,
	PuzzlePieceReward,
	PuzzleBoardReward,
	SpecialCoin,
	SpinWheel
}

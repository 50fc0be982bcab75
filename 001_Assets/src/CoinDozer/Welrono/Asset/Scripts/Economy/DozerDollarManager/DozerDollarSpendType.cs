/// <summary>
/// Reasons the player spends dozer dollars (premium currency); passed to DozerDollarManager.spend_dozer_dollars
/// and reported by the metrics handler.
/// </summary>
public enum DozerDollarSpendType
{
	MiniGameConsumable,
	SpawnPuzzlePiece,
	FullMoonModeTime,
	ActivateBonusItem,
	UnlockPuzzleBoard,
	UnlockPrizeLineTier,
	Debug,
	ImpulseSpawnPuzzlePiece,
	ImpulseSavePuzzlePiece,
	SeasonalMiniGameGiftHunt
}

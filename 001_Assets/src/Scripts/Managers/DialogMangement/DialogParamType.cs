/// <summary>
/// Keys of the parameters handed to a dialog when it is opened (DialogManager.open_from_* and IDialogCallbacks.on_parameters).
/// </summary>
public enum DialogParamType
{
	NONE = 0,
	None = NONE,
	Title,
	TextMain,
	DisplayObject,
	DisplayObjectPrefab,
	DozerDollarCost,
	DozerDollarReward,
	XpReward,
	GameIconTexture,
	GameIconTextureRound,
	PrizeCollectionName,
	PuzzleBoardUI,
	PuzzleBoardIdentifier,
	PuzzleBoardInternalAdType,
	PuzzleBoardSpawnTimer,
	PuzzleBoardCanSpawn,
	PuzzleBoardPercentComplete,
	PuzzleBoardUnlockMessage,
	PuzzleBoardPayToUnlockHeaderText,
	PuzzleBoardPayToUnlockMainText,
	PuzzlePieceNumCollected,
	PuzzlePieceMaxNumCollected,
	PieceCollectedIconTexture,
	PieceUncollectedIconTexture,
	PieceSpawnedWithDozerDollarCallback,
	FeatureUnlockedWithDozerDollarCallback
}

/// <summary>
/// Animations of the ghost hunt reward chest (GhostHuntChest.play_animation).
/// </summary>
public enum GhostHuntChestAnimationType
{
	ChestIdle,
	Spawn,
	ChestPulse,
	IncreaseLevel,
	DisplayReplayOptions,
	ReplayToClaim,
	ReturnClaim,
	MaxTierClaim,
	OpenChest
}

/// <summary>
/// Animations of the ghost hunt building (MiniGameGhostHunt.play_animation).
/// </summary>
public enum GhostHuntBuildingAnimationType
{
	Intro,
	Shuffle,
	Idle,
	Collect,
	Outro
}

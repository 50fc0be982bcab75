/// <summary>
/// Animations of a ghost hunt window (GhostHuntWindow.play_animation).
/// </summary>
public enum GhostHuntWindowAnimationType
{
	WindowGhostIdle,
	WindowShudder,
	WindowOpenMiss,
	WindowOpenReveal,
	WindowSpawnGhost,
	WindowGhostCollect,
	WindowGhostTaunt,
	WindowGhostDouble,
	WindowClose
}

/// <summary>
/// Effect sets of the haunted machine played and stopped by HauntedMachineAnimation.play_effects/stop_effects.
/// </summary>
public enum HauntedMachineEffectsType
{
	StandardLighting,
	StandardShake,
	FullMoonLighting,
	FullMoonShake,
	GhostHuntRewardSequence
}

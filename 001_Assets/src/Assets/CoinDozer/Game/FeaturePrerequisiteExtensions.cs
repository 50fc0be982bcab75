using UnityEngine;

/// <summary>
/// Extension form of FeaturePrerequisite.are_feature_prerequisites_met (<c>prefab.are_feature_prerequisites_met()</c>).
/// </summary>
public static class FeaturePrerequisiteExtensions
{
	public static bool are_feature_prerequisites_met(this GameObject game_object)
	{
		return FeaturePrerequisite.are_feature_prerequisites_met(game_object);
	}
}

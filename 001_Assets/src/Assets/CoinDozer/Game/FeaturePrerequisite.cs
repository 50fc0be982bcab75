using UnityEngine;

/// <summary>
/// A condition that gates the feature or item of the object it is on. An item (a coin prefab, a mini-game reward) is
/// available when every prerequisite on it is met; a locked feature (FeatureLock) is unlocked once they all are.
/// </summary>
public abstract class FeaturePrerequisite : MonoBehaviour
{
	public abstract bool IsMet { get; }

	// Hooks up whatever the prerequisite needs to notice that it has become met.
	protected virtual void init()
	{
	}

	public static bool are_feature_prerequisites_met(GameObject game_object)
	{
		if (game_object == null)
		{
			return false;
		}

		FeaturePrerequisite[] prerequisites = game_object.GetComponents<FeaturePrerequisite>();
		for (int i = 0; i < prerequisites.Length; ++i)
		{
			if (!prerequisites[i].IsMet)
			{
				return false;
			}
		}

		return true;
	}

	public static void unlock_feature_if_all_prerequisites_met(GameObject game_object)
	{
		if (game_object == null)
		{
			return;
		}

		FeatureLock feature_lock = game_object.GetComponent<FeatureLock>();
		if (feature_lock == null || !feature_lock.IsLocked)
		{
			return;
		}

		if (are_feature_prerequisites_met(game_object))
		{
			feature_lock.IsLocked = false;
		}
	}
}

using UnityEngine;

// NOTE: This is set explictly in the Inspector during prefab editing. Adding it to a class can lead to serialization issues - carry on.
public class IsNew : MonoBehaviour
{
	private const float NEW_ATTRIBUTE_DURATION = 5.0f;

	private void Awake()
	{
		// This removes only this component, not its GameObject, five seconds after Awake.
		Destroy(this, NEW_ATTRIBUTE_DURATION);
	}
}

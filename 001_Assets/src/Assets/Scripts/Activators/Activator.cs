using UnityEngine;

/// <summary>
/// Base of the components that react to what happens to the item they are on: its spawn, landing, collection,
/// gutter, display in the UI or full moon transform. activate_all_activators runs every activator on an item (and its
/// children) whose trigger matches the event; request() runs one activator directly.
/// </summary>
public abstract class Activator : MonoBehaviour
{
	public enum TriggerType
	{
		OnSpawn,
		OnCollection,
		OnGutter,
		OnLanding,
		OnDisplay,
		OnTransform,
		OnRevert
	}

	[SerializeField] private TriggerType m_trigger_type = TriggerType.OnSpawn;

	protected virtual void Awake()
	{
		validity_checks();
	}

	/// <summary>
	/// Checks that the activator is set up properly.
	/// </summary>
	protected virtual void validity_checks()
	{
	}

	/// <summary>
	/// Does what the activator is for.
	/// </summary>
	protected virtual void activate()
	{
	}

	/// <summary>
	/// Activates this activator now, whatever its trigger.
	/// </summary>
	public void request()
	{
		activate();
	}

	public static void activate_all_activators(Component source, TriggerType trigger_type)
	{
		if (source == null)
		{
			return;
		}

		activate_all_activators(source.gameObject, trigger_type);
	}

	public static void activate_all_activators(GameObject source, TriggerType trigger_type)
	{
		if (source == null)
		{
			return;
		}

		Activator[] activators = source.GetComponentsInChildren<Activator>(true);
		for (int i = 0; i < activators.Length; ++i)
		{
			if (activators[i] != null && activators[i].m_trigger_type == trigger_type)
			{
				activators[i].activate();
			}
		}
	}
}

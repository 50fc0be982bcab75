using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

// This is a binding to a non-trivial value. It triggers only when the value changes and only if initial value is not specified in the inspector.
public class CDValueObjectBinding : MonoBehaviour
{
	[SerializeField] private string m_named_value;

	private ICDNamedValueRegistry m_value_registry;
	private SmartValue<CDComparableGameObject> m_prefab_value;
	/// <summary>
	/// This component instantiated this object and destroys it when the prefab changes.
	/// </summary>
	private GameObject m_current_game_object;

	[SerializeField]
	private float m_scale_multiplier = 1.0f; // default to 100%

	[Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (string.IsNullOrEmpty(m_named_value))
		{
			Debug.LogError("Invalid m_named_value!", this);
		}
	}

	private void Awake()
	{
	}

	// Cleanup.
	private void OnDestroy()
	{
		// Might still be bound to the value (but the listeners are all set to null).
		// Unregister anyway even if it isn't necessary (otherwise things would crash rather than complaining about it).
		if (m_prefab_value != null)
		{
			// Guarded because disconnect_trigger dereferences m_prefab_value without a null check.
			disconnect_trigger();
		}
	}

	private bool cache_value_registry()
	{
		if (m_value_registry == null)
		{
			m_value_registry = CDNamedValueRegistry.find_registry(this.gameObject, m_named_value);

			if (m_value_registry == null)
				return false;
		}

		return true;
	}

	private void on_value_changed_listener(SmartValue<CDComparableGameObject> value_in)
	{
		set_object();
	}

	private void on_value_disconnect_listener(SmartValue<CDComparableGameObject> value_in)
	{
		disconnect_trigger();
	}

	/// <summary>
	/// Requires m_prefab_value to be non-null.
	/// </summary>
	private void disconnect_trigger()
	{
		m_prefab_value.on_changed_event -= on_value_changed_listener;
		m_prefab_value.on_disconnect_event -= on_value_disconnect_listener;
		m_prefab_value = null;
	}

	private void set_object()
	{
		if (m_prefab_value != null)
		{
			// Requires the bound value to hold a non-null wrapper.
			GameObject game_object = m_prefab_value.Value.GameObject;

			if (m_current_game_object != null)
			{
				if (game_object != null && game_object.name == m_current_game_object.name)
				{
					// Already bound to this game object.
					return;
				}
				else
				{
					// The old instance is destroyed before the new one is made. Destroy takes
					// effect at the end of the frame.
					GameObject.Destroy(m_current_game_object);
				}
			}

			// A null prefab leaves nothing shown, since the old instance is already gone.
			if (game_object == null)
			{
				// Invalid prefab for some reason.
				return;
			}

			GameObject instance = GameObject.Instantiate(game_object) as GameObject;

			if (instance != null)
			{
				// remove all unused non-visual components (animation, particles, lights, cameras)
				UnityHelper.destroy_non_visual_components_recursive(instance);

				// now attach to the UI
				instance.layer = gameObject.layer;

				// Assigning parent keeps the world position, so the prefab's own local offset is
				// restored under this object.
				Vector3 localPosition = instance.transform.localPosition;
				instance.transform.parent = gameObject.transform;
				instance.transform.localPosition = localPosition;

				// Zero means no scaling. For example, 0.5 halves the prefab's own scale.
				if ( m_scale_multiplier != 0.0f )
				{
					instance.transform.localScale *= m_scale_multiplier;
				}

				m_current_game_object = instance;
			}
		}
	}

	// This is polling the named value and storing a pointer to it so that Update/LateUpdate can send a set() event.
	private void Update()
	{
		if (m_prefab_value != null)
		{
			return;
		}

		if (!cache_value_registry())
		{
			return;
		}

		CDNamedValue named_value = m_value_registry.get_named_value(m_named_value);
		// A named value of another type leaves this null, so the lookup repeats next frame.
		m_prefab_value = named_value as SmartValue<CDComparableGameObject>;

		if (m_prefab_value != null)
		{
			m_prefab_value.on_changed_event += on_value_changed_listener;
			m_prefab_value.on_disconnect_event += on_value_disconnect_listener;
		}

		// Runs even when nothing is bound; set_object then does nothing.
		set_object();
	}
}

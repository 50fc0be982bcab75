using UnityEngine;

/// <summary>
/// Shows an item in a dialog: creates a display-only instance of it under this object and spins it.
/// </summary>
public class RotatingObject : MonoBehaviour
{
	// degrees per second about each local axis
	[SerializeField] private Vector3 m_rotation_speed = new Vector3(0.0f, 45.0f, 0.0f);
	[SerializeField] private float m_scale_multiplier = 1.0f;

	private GameObject m_display_object = null;

	public void create_display_object(ItemCollectableID item_id)
	{
		if (item_id == null || item_id.IsEmpty)
		{
			return;
		}

		// display-only creation hands back the item's prefab
		ItemCollectable prefab = Singleton<ItemCollector>.Instance.create_item(item_id, true);
		create_display_object(prefab != null ? prefab.gameObject : null);
	}

	public void create_display_object(ResourceID resource_id)
	{
		if (resource_id == null || !resource_id.IsValid)
		{
			return;
		}

		create_display_object(MonoBehaviourSingleton<ResourceManager>.Instance.load_prefab(resource_id));
	}

	public void create_display_object(GameObject prefab)
	{
		if (m_display_object != null)
		{
			Destroy(m_display_object);
			m_display_object = null;
		}

		if (prefab == null)
		{
			return;
		}

		GameObject instance = Instantiate(prefab) as GameObject;
		if (instance == null)
		{
			return;
		}

		// a display object takes no part in the physics of the board
		Rigidbody[] bodies = instance.GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody body in bodies)
		{
			body.isKinematic = true;
		}

		Vector3 local_scale = instance.transform.localScale;
		instance.transform.parent = transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localRotation = Quaternion.identity;
		instance.transform.localScale = local_scale * m_scale_multiplier;
		instance.layer = gameObject.layer;

		DisplayTransformModifiers modifiers = instance.GetComponent<DisplayTransformModifiers>();
		if (modifiers != null)
		{
			modifiers.apply_transform_modifiers();
		}

		Activator.activate_all_activators(instance, Activator.TriggerType.OnDisplay);

		m_display_object = instance;
	}

	private void Update()
	{
		if (m_display_object != null)
		{
			m_display_object.transform.Rotate(m_rotation_speed * Time.deltaTime);
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

/**
 * Keeps track of what ItemCollectables are in contact with this trigger collider.
 * Useful for counting things below the machine, for example.
 * For automatic assets, use the autoTrack script instead as it automatically adds itself to the list
 * of counted assets.
 */
public class ItemCollisionTracker : MonoBehaviour {
	/// <summary>
	/// Each item appears at most once. The delete subscription removes items deleted while still
	/// inside the trigger.
	/// </summary>
	private List<ItemCollectable> m_items = new List<ItemCollectable>();
	public List<ItemCollectable> Items { get { return m_items; } }
	
	/// <summary>
	/// Re-enabling starts empty. Items already inside are only counted again on a fresh
	/// OnTriggerEnter.
	/// </summary>
	public void OnDisable() {
		m_items.Clear();
	}
	
	private void OnTriggerEnter(Collider collider) {
		ItemCollectable item_collectable = collider.gameObject.GetComponent<ItemCollectable>();
		if (item_collectable != null && !m_items.Contains (item_collectable)) {
			m_items.Add (item_collectable);
			// Subscribed once per item because of the Contains check above.
			item_collectable.on_delete_event += on_item_delete_listener;
		}
	}

	private void OnTriggerExit(Collider collider) {
		ItemCollectable item_collectable = collider.gameObject.GetComponent<ItemCollectable>();
		if (item_collectable != null) {
			m_items.Remove(item_collectable);
		}
	}
	
	private void on_item_delete_listener(ItemCollectable item) {
		m_items.Remove(item);
	}
}

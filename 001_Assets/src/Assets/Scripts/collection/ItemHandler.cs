using System.Collections.Generic;
using UnityEngine;

/**
 * Collects and gutters items. Used to store items in a queue temporarily to avoid collections from
 * occuring during OnColliderEnter. It is an important thing to avoid to cause bugs, but there are genuine
 * use cases for doing this.
 * Add this script to the same GameObject that has ItemCollector.
 */
public class ItemHandler : MonoBehaviour {
	private const int DEBUG_DELAYED_OBJECT_COLLECT_PER_FRAME = 5;

	private ItemCollector m_item_collector;
	private Queue<ItemCollectable> m_collection_queue = new Queue<ItemCollectable>();
	private Queue<ItemCollectable> m_gutter_queue = new Queue<ItemCollectable>();

	/// <summary>
	/// Subscribes to static events. Each extra call to init adds another subscription.
	/// </summary>
	public void init(ItemCollector item_collector) {
		m_item_collector = item_collector;
		
		DetectorCollection.on_collection_event += on_collection_listener;
		DetectorGutter.on_gutter_event += on_gutter_listener;
	}

	/// <summary>
	/// Runs outside the physics callbacks. All queued collections drain before any gutters, so an
	/// item queued for both is collected first.
	/// </summary>
	private void Update() {
		while (m_collection_queue.Count > 0) {
			collect_internal(m_collection_queue.Dequeue());
		}

		while (m_gutter_queue.Count > 0) {
			gutter_internal(m_gutter_queue.Dequeue());
		}
	}

	public void on_collection_listener(ItemCollectable item) {
		// An item reported by several detectors is queued only once.
		if (!m_collection_queue.Contains(item)) {
			m_collection_queue.Enqueue(item);
		}
	}

	private void collect_internal(ItemCollectable item) {
		// The Unity null check skips items destroyed between being queued and this Update.
		if (item == null) {
			return;
		}

		m_item_collector.collect_item(item);
	}

	public void on_gutter_listener(ItemCollectable item) {
		if (!m_gutter_queue.Contains(item)) {
			m_gutter_queue.Enqueue(item);
		}
	}

	private void gutter_internal(ItemCollectable item) {
		if (item == null) {
			return;
		}

		m_item_collector.gutter_item(item);
	}
}

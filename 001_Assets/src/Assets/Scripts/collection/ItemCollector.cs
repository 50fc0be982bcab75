/*
 * Routes each collectable to the ItemInterface registered for its system type, found by turning
 * the item's SystemId string into a SystemType. Collect, gutter and discard all follow the same
 * path: look up the interface, delist the item, run the specific action on it, then raise this
 * class's matching event. If no interface matches, the call does nothing, and creation returns
 * null. Interfaces must be registered through add_interface before any item of their type is
 * handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * Singleton class that handles all collectable types and routes events and actions to the
 * relevant systems for them.
 */
public class ItemCollector : Singleton<ItemCollector> {
	public event Action<ItemCollectable> on_item_collected_event;
	public event Action<ItemCollectable> on_item_guttered_event;
	public event Action<ItemCollectable> on_item_discarded_event;
	/// <summary>
	/// Holds one interface per SystemType; every lookup goes through get_item_interface.
	/// </summary>
	private Dictionary<ItemInterface.SystemType, ItemInterface> m_item_interfaces = new Dictionary<ItemInterface.SystemType, ItemInterface>();

	public void add_interface(ItemInterface.SystemType type, ItemInterface item_interface) {
		// Dictionary.Add throws if this type already has an interface registered.
		m_item_interfaces.Add(type, item_interface);
	}

	public void collect_item(ItemCollectable item_collectable) {
		ItemInterface item_interface = get_item_interface(item_collectable.SystemId);

		if (item_interface == null) {
			return;
		}
		
		// Delist listeners run before the collect listeners, so the item is off any tracking list
		// before collection is handled.
		item_interface.delist_item(item_collectable);
		item_interface.collect_item(item_collectable);
		
		// Raised only after an interface handled the item; an item with an unknown or empty
		// SystemId raises nothing.
		if (on_item_collected_event != null)
			on_item_collected_event(item_collectable);
	}

	public void gutter_item(ItemCollectable item_collectable) {
		ItemInterface item_interface = get_item_interface(item_collectable.SystemId);

		if (item_interface == null) {
			return;
		}

		item_interface.delist_item(item_collectable);
		item_interface.gutter_item(item_collectable);
		
		if (on_item_guttered_event != null)
			on_item_guttered_event(item_collectable);
	}

	public void discard_item(ItemCollectable item_collectable) {
		ItemInterface item_interface = get_item_interface(item_collectable.SystemId);

		if (item_interface == null) {
			return;
		}

		item_interface.delist_item(item_collectable);
		item_interface.discard_item(item_collectable);
		
		if (on_item_discarded_event != null)
			on_item_discarded_event(item_collectable);
	}

	// create_item is the primary type of item creation, using ItemCollectableID as input. The other
	// methods call this method.
	public ItemCollectable create_item(ItemCollectableID id, bool display_only = false) {
		return create_item(id.SystemID, id.GroupID, id.ItemID, display_only);
	}
	
	public ItemCollectable create_item(string type_id, string group_id, string item_id, bool display_only = false) {
		ItemInterface item_interface = get_item_interface(type_id);
		
		if(item_interface == null) {
			return null;
		}

		return item_interface.create_item(group_id, item_id, display_only);
	}

	public ItemCollectable create_item_from_saved_data(string machine_identifier, int storage_index) {
		// First get the data with no detail on the actual item type so we can create that specific ItemCollectable
		ItemCollectable item_collectable = null;

		ItemCollectableID itemID = ItemCollectable.get_item_collectable_id_from_save_key(machine_identifier, storage_index);
		if (itemID == null)
			return null;

		// Builds the bare item from its ids, then load_from_index restores its saved state from
		// the same machine and index.
		item_collectable = Singleton<ItemCollector>.Instance.create_item(itemID);
		if (item_collectable == null) {
			return null;
		}
		item_collectable.load_from_index(machine_identifier, storage_index);
		
		return item_collectable;
	}

	private ItemInterface get_item_interface(string type_id) {
		if (string.IsNullOrEmpty(type_id)) {
			return null;
		}

		// Unrecognised ids map to SystemType.Default, so they reach the Default interface if one
		// was registered.
		ItemInterface.SystemType type = ItemInterface.get_system_type_from_id(type_id);

		ItemInterface item_interface = null;
		if (!m_item_interfaces.TryGetValue(type, out item_interface)) {
			return null;
		}

		return item_interface;
	}
}

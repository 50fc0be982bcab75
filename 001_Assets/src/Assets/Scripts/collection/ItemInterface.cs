using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * Base class for ItemInterface implementations to use. An item interface is a system that handles a
 * particular type of item. The interfaces route specific logic to the correct systems for their 
 * item types. For instance the CoinInterface holds logic to handle what to do with coins and which
 * systems need to know about them.
 */
public class ItemInterface {
	/// <summary>
	/// Default (0) is what null, empty or unlisted ids resolve to. It has no string key below.
	/// </summary>
	public enum SystemType {
		Default = 0,
		Coin,
		Prize,
		Puzzle,
		MysteryBox,
        Die,
		JackpotLetters,
		SeasonalPrize
	}

	public delegate ItemCollectable ItemCreateDelegate(string group_id, string item_id, bool display_only = false);
	public event Action<ItemCollectable> on_item_collected_event;
	public event Action<ItemCollectable> on_item_guttered_event;
	public event Action<ItemCollectable> on_item_discarded_event;
	public event Action<ItemCollectable> on_item_delist_event;
	public event ItemCreateDelegate on_item_created_event;

	/// <summary>
	/// Keys are case-sensitive and must match ItemCollectable.SystemId strings, e.g. "Coin" maps to
	/// SystemType.Coin.
	/// </summary>
	private static readonly Dictionary<string, SystemType> s_system_id_dictionary = new Dictionary<string, SystemType>() {
		{"Coin", SystemType.Coin},
		{"Prize", SystemType.Prize},
		{"Puzzle", SystemType.Puzzle},
		{"MysteryBox", SystemType.MysteryBox},
		{"Die", SystemType.Die},
		{"JackpotLetters", SystemType.JackpotLetters},
		{"SeasonalPrize", SystemType.SeasonalPrize}
	};

	/// <summary>
	/// Never throws. Null, empty or unlisted ids return SystemType.Default.
	/// </summary>
	public static SystemType get_system_type_from_id(string system_id) {
		if (string.IsNullOrEmpty(system_id)) {
			return SystemType.Default;
		}

		SystemType type = SystemType.Default;
		if (!s_system_id_dictionary.TryGetValue(system_id, out type)) {
		}

		return type;
	}

	public void collect_item(ItemCollectable item) {
		if (on_item_collected_event != null)
			on_item_collected_event(item);
	}

	public void gutter_item(ItemCollectable item) {
		if (on_item_guttered_event != null)
			on_item_guttered_event(item);
	}

	public void discard_item(ItemCollectable item) {
		if (on_item_discarded_event != null)
			on_item_discarded_event(item);
	}

	public void delist_item(ItemCollectable item) {
		if (on_item_delist_event != null)
			on_item_delist_event(item);
	}
	
	/// <summary>
	/// With several handlers subscribed, invoking the multicast delegate yields only the last
	/// handler's result. Returns null when nothing is subscribed.
	/// </summary>
	public ItemCollectable create_item(string group_id, string item_id, bool display_only = false) {
		// Assuming we use the first result and no one else handled the event
		ItemCollectable return_value = null;
		if (on_item_created_event != null) {
			ItemCollectable ic = on_item_created_event(group_id, item_id, display_only);
			if(return_value == null) {
				return_value = ic;
			}
		}
		return return_value;
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks every ItemCollectable on the field for the current machine. It keeps the coin count and
/// ride-piece flag in step with that list and saves/loads the list under per-machine PlayerPrefs
/// keys.
/// </summary>
public class ItemStorage : MonoBehaviourSingleton<ItemStorage> {
	private const string NUM_COLLECTABLES_ON_FIELD_LEGACY_SAVE_KEY = "ItemStorage.NumCollectables";
	/// <summary>
	/// The per-machine key is this prefix plus the machine identifier, e.g.
	/// "ItemStorage.NumCollectables.M" for machine "M". The legacy key has neither the dot nor the
	/// machine.
	/// </summary>
	private const string NUM_COLLECTABLES_ON_FIELD_SAVE_KEY = "ItemStorage.NumCollectables.";

	private const string LEGACY_LOAD_DEFAULT_MACHINE_NAME = "RedBrick"; // The machine name PuzzleBoards use to debase the name
	/// <summary>
	/// The save pass sweeps at least this many slots so entries left by an earlier, larger save get
	/// deleted.
	/// </summary>
	private const int MAX_NUM_EXPECTED_ITEM_COUNT = 1000;

	private bool m_collectables_loaded = false;
	private bool m_item_bounds_initialized = false;
	private Transform m_transform;
	private int m_num_coins = 0;
	private Bounds m_item_bounds = default(Bounds);
	
	public static event Action<int> on_num_coins_set_event;
	/// <summary>
	/// Null until load_collectables_on_field runs. Adding, removing or counting before then
	/// dereferences null.
	/// </summary>
	public List<ItemCollectable> CollectablesOnField { get; private set; }
	public bool IsRidePieceOnBoard { get; private set; }
	public int NumCoinsOnBoard {
		get { return m_num_coins; }
		// Every assignment, including the ++ and -- below, raises on_num_coins_set_event.
		private set {
			m_num_coins = value;
			
			if (on_num_coins_set_event != null)
				on_num_coins_set_event(m_num_coins);
		}
	}

	/// <summary>
	/// coin_object must carry a Coin component. It leaves tracking first so the coin count drops,
	/// then is prepared and destroyed.
	/// </summary>
	public void destroy_coin(GameObject coin_object) {
		ItemCollectable item_collectable = coin_object.GetComponent<Coin>();

		remove_item_collectable(item_collectable);
		
		item_collectable.prepare_for_deletion();
		GameObject.Destroy(coin_object);
	}

	/// <summary>
	/// Until this runs, collectable_bounds_check_and_destroy does nothing. The legacy count
	/// migration runs here, before any load reads the per-machine key.
	/// </summary>
	public void init() {
		m_item_bounds.SetMinMax(CollectionsManager.OUT_OF_BOUNDS_MIN_POINT, CollectionsManager.OUT_OF_BOUNDS_MAX_POINT);
		m_item_bounds_initialized = true;

		// Temporary patches to keep old savedata working
		patch_legacy_data_collectable();
	}
	
	public void save_collectables_on_field() {
		// Saving is refused until a load has completed, so an unloaded list never overwrites saved
		// data.
		if (!m_collectables_loaded || !MachineProxy.HasCurrentMachine) {
			return;
		}

		string machine_name = MachineProxy.CurrentMachineIdentifier;
		
		// Save the number of collectables, should help us know how many to get on load
		PlayerPrefs.SetInt(ItemStorage.NUM_COLLECTABLES_ON_FIELD_SAVE_KEY + machine_name, CollectablesOnField.Count);
		
		// Save each collectable, using their identified as the key to save with
		// Loop through all collectables on the field
		// Also a wide upper bounds to delete old items off of the field
		int maximum_num_items_to_save = (MAX_NUM_EXPECTED_ITEM_COUNT >= CollectablesOnField.Count) ?
			MAX_NUM_EXPECTED_ITEM_COUNT : CollectablesOnField.Count;
		// E.g. with 12 items the bound is 1000: slots 0–11 are saved and slots from 12 up are
		// deleted until one has nothing to delete. With 1500 items the bound is 1500 and every
		// slot is saved.
		for (int index = 0; index < maximum_num_items_to_save; index++) {
			// Save as many as have been found
			if (index < CollectablesOnField.Count) {
				// Give ItemCollectable the chance to save itself
				CollectablesOnField[index].save_from_index(machine_name, index, true);

				// Then give instance components the chance to save themselves
				Saveable[] instance_saveables = CollectablesOnField[index].GetComponents<Saveable>();
				for (int saver_index = 0; saver_index < instance_saveables.Length; saver_index++) {
					instance_saveables[saver_index].save_instance_data(index);
				}
			}
			// If we didn't find an ItemCollectable with a given identifier index, it means that
			// there is no more data to delete so we can break as there will never be a saved item out
			// of the list.
			// This optimization relies on the assumption that no savedata is being changed
			// by any process other than what this script does
			else if (!ItemCollectable.delete_from_index(machine_name, index)) {
				// The first empty slot ends the sweep; later stale slots would be left behind.
				break;
			}
		}
	}

	/// <summary>
	/// Slots that fail to create an item are skipped. The slot index is still passed to Saveables
	/// so each loads the data saved with its item.
	/// </summary>
	public void load_collectables_on_field() {
		if (!MachineProxy.HasCurrentMachine) {
			return;
		}

		// Create all the saved collectable items, should loop once for each ItemCollectable
		// we saved
		string machine_name = MachineProxy.CurrentMachineIdentifier;
		// Pull total number of ItemCollectable we stored
		int total_num_saved_collectables = PlayerPrefs.GetInt(
			ItemStorage.NUM_COLLECTABLES_ON_FIELD_SAVE_KEY + machine_name, 0);
		// Setup a list of that size to be faster and more efficient
		CollectablesOnField = new List<ItemCollectable>(total_num_saved_collectables);
		
		// Load from each index. The index keeps track of which instance of the item data is being requested.
		for (int index = 0; index < total_num_saved_collectables; index++) {
			ItemCollectable item_collectable = Singleton<ItemCollector>.Instance.create_item_from_saved_data(
					machine_name, index);
			if (item_collectable == null) {
				continue;
			}

			// Tell all Saveables that exist on this instance of the ItemCollectable to load themselves
			Saveable[] instance_saveables = item_collectable.GetComponents<Saveable>();
			for (int saver_index = 0; saver_index < instance_saveables.Length; saver_index++) {
				instance_saveables[saver_index].load_instance_data(index);
			}

			// The item is tracked before the bounds check, so anything outside the bounds is
			// discarded as a tracked item.
			add_item_collectable(item_collectable);
			collectable_bounds_check_and_destroy(item_collectable);
		}
		
		///////////////////////
		// Legacy data loads //
		///////////////////////


		// Legacy data load for the original saved coins, including temporary v1.5.2 coin save style
		load_legacy_data_coin();
		// Legacy data load for puzzles
		load_legacy_data_puzzle(machine_name);

		// Always do this after loading puzzles to make sure piece count is legit
		MonoBehaviourSingleton<CollectionsManager>.Instance.legacy_load();

		// Recomputed from the list after every load path, replacing the running total built by
		// add_item_collectable.
		NumCoinsOnBoard = count_items("Coin");
		
		// Only from here can save_collectables_on_field write.
		m_collectables_loaded = true;
	}

	public void collectable_bounds_check_and_destroy(ItemCollectable item_collectable) {
		if (!m_item_bounds_initialized) {
			return;
		}

		if (item_collectable == null) {
			return;
		}

		// Bounds.Contains counts points on the boundary as inside.
		if (!m_item_bounds.Contains(item_collectable.transform.position)) {
			Singleton<ItemCollector>.Instance.discard_item(item_collectable);
		}
	}

	public void add_item_collectable(ItemCollectable item_collectable) {
		if (item_collectable == null) {
			return;
		}

		// Duplicates are ignored, so a coin is never counted twice.
		if(CollectablesOnField.Contains(item_collectable)) {
			return;
		}

		// We have a special flag in all puzzle pieces
		ItemTypePuzzle puzzle = item_collectable as ItemTypePuzzle;
		// The flag is only set here; remove_item_collectable recomputes it.
		if (puzzle != null && puzzle.IsRidePiece) {
			IsRidePieceOnBoard = true;
		}

		CollectablesOnField.Add(item_collectable);
		
		// Attach to true parent to flatten hierarchy
		item_collectable.transform.parent = m_transform;

		// Should really be in a specialized version of this function in CoinInterface
		if (item_collectable is Coin) {
			++NumCoinsOnBoard;
		}
	}

	public void remove_item_collectable(ItemCollectable item_collectable) {
		if (item_collectable == null) {
			return;
		}

		if (!CollectablesOnField.Remove(item_collectable)) {
		}

		// Need to check if there are any rideable pieces on the board still
		// Should really be in a specialized version of this function in PuzzleinInterface
		ItemTypePuzzle puzzle = item_collectable as ItemTypePuzzle;
		// Removing any puzzle piece rescans the whole list for a remaining ride piece.
		if (puzzle != null) {
			IsRidePieceOnBoard = false;
			foreach (ItemCollectable all_item_collectable in CollectablesOnField) {
				ItemTypePuzzle puzzle_check = all_item_collectable as ItemTypePuzzle;
				if (puzzle_check != null && puzzle_check.IsRidePiece) {
					IsRidePieceOnBoard = true;
					break;
				}
			}
		}

		// Should really be in a specialized version of this function in CoinInterface
		if (item_collectable is Coin) {
			--NumCoinsOnBoard;
		}
	}

	////////////////////////////////////
	// Temporary Legacy Save/Load Stuff
	////////////////////////////////////

	public void patch_legacy_data_collectable() {
		// Old save logic for item collectables, adding machine_name data and support for multiple machines
		if (PlayerPrefs.HasKey(ItemStorage.NUM_COLLECTABLES_ON_FIELD_LEGACY_SAVE_KEY)) {
			// Runs once: the count moves to the per-machine key and the legacy key is deleted, so
			// later inits skip this.
			int item_collectable_count = PlayerPrefs.GetInt(
					ItemStorage.NUM_COLLECTABLES_ON_FIELD_LEGACY_SAVE_KEY, 0);
			PlayerPrefs.SetInt(ItemStorage.NUM_COLLECTABLES_ON_FIELD_SAVE_KEY + "RedBrick", item_collectable_count);
			PlayerPrefs.DeleteKey(ItemStorage.NUM_COLLECTABLES_ON_FIELD_LEGACY_SAVE_KEY);
		}
	}
	
	public void load_legacy_data_coin() {
		if (!MachineProxy.HasCurrentMachine) {
			return;
		}

		// These special cases are temporary, keeping the data legacy-save in case things go wrong with the new data methods
		// V1.5.2 Coin Save
		if (PlayerPrefs.HasKey("s_nb_coins_saved")) {
			int saved_coin_count = PlayerPrefs.GetInt("s_nb_coins_saved", 0);
			MachineProxy.CurrentMachine.IsFirstInit = true;
			for (int index = 0; index < saved_coin_count; index++) {
				Vector3 coin_position = new Vector3(
					PlayerPrefs.GetFloat("s_nbCoinx" + index, 0f),
					PlayerPrefs.GetFloat("s_nbCoiny" + index, 0f),
					PlayerPrefs.GetFloat("s_nbCoinz" + index, 0f));
				Quaternion coin_rotation = Quaternion.Euler(
					PlayerPrefs.GetFloat("s_nbCoinax" + index, 0f),
					PlayerPrefs.GetFloat("s_nbCoinay" + index, 0f),
					PlayerPrefs.GetFloat("s_nbCoinaz" + index, 0f));

				Coin spawned_coin = Coin.spawn(MachineProxy.CurrentMachine.get_default_coin_prefab(), coin_position, coin_rotation,
					Coin.CoinSpawnType.Legacy, false, null, -1);
				if (spawned_coin == null) {
					continue;
				}

				// Coins from this block get their box collider disabled; the block below enables
				// it.
				spawned_coin.enable_box_collider(false);
				spawned_coin.HasLanded = true;
			}
			PlayerPrefs.SetInt("s_nb_coins_saved_archived", saved_coin_count);
			PlayerPrefs.DeleteKey("s_nb_coins_saved");
		}

		// V1.5.2 Big Coins Save
		// Only used on the Gold upgraded machine until v1.5.5
		if (PlayerPrefs.HasKey("s_b_coins_saved")) {
			int saved_big_coin_count = PlayerPrefs.GetInt("s_b_coins_saved", 0);
			MachineProxy.CurrentMachine.IsFirstInit = true;
			for (int index = 0; index < saved_big_coin_count; index++) {
				Vector3 coin_position = new Vector3(
					PlayerPrefs.GetFloat("s_bCoinx" + index, 0f),
					PlayerPrefs.GetFloat("s_bCoiny" + index, 0f),
					PlayerPrefs.GetFloat("s_bCoinz" + index, 0f));
				Quaternion coin_rotation = Quaternion.Euler(
					PlayerPrefs.GetFloat("s_bCoinax" + index, 0f),
					PlayerPrefs.GetFloat("s_bCoinay" + index, 0f),
					PlayerPrefs.GetFloat("s_bCoinaz" + index, 0f));

				Coin spawned_coin = Coin.spawn(MachineProxy.CurrentMachine.get_default_coin_prefab(), coin_position, coin_rotation,
					Coin.CoinSpawnType.Legacy, false, null, -1);
				if (spawned_coin == null) {
					continue;
				}

				spawned_coin.enable_box_collider(true);
				spawned_coin.HasLanded = true;
			}
			PlayerPrefs.SetInt("s_b_coins_saved_archived", saved_big_coin_count);
			PlayerPrefs.DeleteKey("s_b_coins_saved");
		}
		
		// V1.5.1 latest and greatest coin save
		if (PlayerPrefs.HasKey("sp_coins_saved")) {
			int saved_special_coin_count = PlayerPrefs.GetInt("sp_coins_saved", 0);
			MachineProxy.CurrentMachine.IsFirstInit = true;
			for (int index = 0; index < saved_special_coin_count; index++) {
				// A missing type falls back to index 1 before the platform patch.
				int coin_type_index = PlayerPrefs.GetInt("s_sp_coin_type" + index, 1);
				coin_type_index = legacy_patch_coin_type_per_platform(coin_type_index);
				string coin_type = Coin.legacy_index_to_type(coin_type_index);

				Vector3 coin_position = new Vector3(
					PlayerPrefs.GetFloat("s_sp_coin_x" + index, 0f),
					PlayerPrefs.GetFloat("s_sp_coin_y" + index, 0f),
					PlayerPrefs.GetFloat("s_sp_coin_z" + index, 0f));
				Quaternion coin_rotation = Quaternion.Euler(
					PlayerPrefs.GetFloat("s_sp_coin_ax" + index, 0f),
					PlayerPrefs.GetFloat("s_sp_coin_ay" + index, 0f),
					PlayerPrefs.GetFloat("s_sp_coin_az" + index, 0f));

				Coin spawned_coin = Coin.spawn(MachineProxy.CurrentMachine.get_coin_prefab_from_type(coin_type, null), coin_position, coin_rotation,
					Coin.CoinSpawnType.Legacy, false, null, -1);
				if (spawned_coin == null) {
					continue;
				}

				// Some coin did not bounce
				if (coin_type == "Giant" || coin_type == "Orange") {
					spawned_coin.HasLanded = true;
				}

				// Needed to make sure physics doesn't end until the position is right
				MachineProxy.CurrentMachine.on_item_loaded_listener(spawned_coin);
			}
			PlayerPrefs.SetInt("sp_coins_saved_archived", saved_special_coin_count);
			PlayerPrefs.DeleteKey("sp_coins_saved");
		}
	}

	// The coin list has a new uncolored coin, this makes us need to skip 1 index when loading coin types
	// However it comes with the risk that some people got to the point where player data was loading the new index data
	// and we skipped 1 index and then we would load the previous machine type unintentionally from the 9.2 update
	// to combat this we also patch around that for players on iOS prior to 9.2.0, Android prior to 5.1.0,
	// Amazon prior to 3.6.0 to skip both orange update and any updated indexes that may have leaked out on non-dev machines.
	private static int legacy_patch_coin_type_per_platform(int coin_prefab_index) {
		// Returns the index unchanged for new players and when sGame.IsNewVersion is false.
		if (StateScript.IsNewPlayer || !sGame.IsNewVersion) {
			// New player's by definition never loaded an older version either on this machine, so no legacy save data
			// 	is relevant to them
			// Users on save machines as the current 'new' version do not have their save data changed
			return coin_prefab_index;
		}

		// This method takes advantage of the fact that we always skip the first orange coin as the 0 index
		// Because of this transition period, versions prior to and not including the ones in question will
		// 	skip the first orange coin when they should have, but this means any versions after the ones in question will not
		// As such we need to catch any of these cases and subract 1 index for them
		if (Platforms.platform == Platform.IOS && sGame.PreviousVersion < 9.2f) {
			// E.g. on iOS from before 9.2, indices 6–11 shift up by one (6 becomes 7), while 5 and
			// 12 are unchanged. The Android range starts one lower, at 5.
			if (coin_prefab_index > 5 && coin_prefab_index < 12) {
				return coin_prefab_index + 1;
			}
		} else if (Platforms.platform == Platform.ANDROID && sGame.PreviousVersion < 5.1f) {
			if (coin_prefab_index > 4 && coin_prefab_index < 12) {
				return coin_prefab_index + 1;
			}
		} else if (Platforms.platform == Platform.AMAZON_ANDROID && !Platforms.IsAmazon && sGame.PreviousVersion < 3.6f) {
			if (coin_prefab_index > 5 && coin_prefab_index < 12) {
				return coin_prefab_index + 1;
			}
		}
		
		return coin_prefab_index;
	}

	public void load_legacy_data_puzzle(string machine_name) {
		if (!MachineProxy.HasCurrentMachine) {
			return;
		}

		// Only needed on the default machine
		if (machine_name != LEGACY_LOAD_DEFAULT_MACHINE_NAME) {
			return;
		}
		
		if (!PlayerPrefs.HasKey("puzzles_saved")) {
			return;
		}

		// Build the dictionary this way as it cannot be initialized in-engine
		MonoBehaviourSingleton<PuzzleManager>.Instance.build_legacy_id_identifier_dictionary();
		
		int saved_puzzle_count = PlayerPrefs.GetInt("puzzles_saved");
		string puzzle_key = "s_puzzle";
		for (int index = 0; index < saved_puzzle_count; index++) {
			// Slot 0 uses "s_puzzle" and slot n uses "s_puzzle[n]", e.g. "s_puzzle[2]".
			if (index > 0) {
				puzzle_key = "s_puzzle[" + index + "]";
			}

			// Get the id's as the legacy integer value
			int board_id_int = PlayerPrefs.GetInt(puzzle_key + "_board", -1);
			int piece_id_int = PlayerPrefs.GetInt(puzzle_key + "_piece", -1);
			
			// Take those sad ints and turn them into pretty data
			if (board_id_int < 0) {
				continue;
			}
			
			if (piece_id_int < 0) {
				continue;
			}
			
			string board_id = MonoBehaviourSingleton<PuzzleManager>.Instance.get_board_identifier_from_legacy_id(board_id_int);
			PuzzleBoard board = MonoBehaviourSingleton<PuzzleManager>.Instance.get_board(board_id);

			if (board != null) {
				string piece_id = board.get_piece_identifier_from_legacy_id(piece_id_int);

				ItemCollectable item_collectable = Singleton<ItemCollector>.Instance.create_item(
						"Puzzle", board_id, piece_id);

				if (item_collectable == null) {
					continue;
				}
				item_collectable.load_from_index(MachineProxy.CurrentMachineIdentifier, index);

				// Tell all Saveables that exist on this instance of the ItemCollectable to load themselves
				Saveable[] instance_saveables = item_collectable.GetComponents<Saveable>();
				for (int saver_index = 0; saver_index < instance_saveables.Length; saver_index++) {
					instance_saveables[saver_index].load_instance_data(index);
				}

				// Add this to the list of things tracked in ItemStorage
				// Should really be in a specialized version of this function in DailyMachine
				add_item_collectable(item_collectable);

				// Finally set the transform info
				if (PlayerPrefs.HasKey(puzzle_key + "_pos_x") &&
					PlayerPrefs.HasKey(puzzle_key + "_pos_y") &&
					PlayerPrefs.HasKey(puzzle_key + "_pos_z") &&
					PlayerPrefs.HasKey(puzzle_key + "_angle_x") &&
					PlayerPrefs.HasKey(puzzle_key + "_angle_y") &&
					PlayerPrefs.HasKey(puzzle_key + "_angle_z")) {
					// After a new game start was made, it forgot to store these values, I had to step in and make them load
					// if it finds some
					// NOTE: At time of writing this code, it had not made the new start release.
					Vector3 pos = new Vector3(
							PlayerPrefs.GetFloat(puzzle_key + "_pos_x", 0f),
							PlayerPrefs.GetFloat(puzzle_key + "_pos_y", 0f),
							PlayerPrefs.GetFloat(puzzle_key + "_pos_z", 0f));
					Quaternion rot = Quaternion.Euler(
							PlayerPrefs.GetFloat(puzzle_key + "_angle_x", 0f),
							PlayerPrefs.GetFloat(puzzle_key + "_angle_y", 0f),
							PlayerPrefs.GetFloat(puzzle_key + "_angle_z", 0f));
					Transform item_transform = item_collectable.transform;
					item_transform.localPosition = pos;
					item_transform.localRotation = rot;
				}
			}
		}
	}

	/// <summary>
	/// system_id must match exactly. A null or empty group_id or item_id matches anything.
	/// </summary>
	public int count_items(string system_id, string group_id = null, string item_id = null) {
		int total_count = 0;
		for (int index = 0; index < CollectablesOnField.Count; index++) {
			if (CollectablesOnField[index].SystemId == system_id) {
				// Check to see if this collectable has a group id to compare on
				if (!string.IsNullOrEmpty(group_id)) {
					// Check to see if the collectable's group id matches
					if (CollectablesOnField[index].GroupId != group_id) {
						continue;
					}
				}

				// Check to see if this collectable has an item id to compare on
				if (!string.IsNullOrEmpty(item_id)) {
					// Check to see if the collectable's item id matches
					if (CollectablesOnField[index].ItemId != item_id) {
						continue;
					}
				}
				
				total_count++;
			}
		}

		return total_count;
	}

	/// <summary>
	/// Counts coins whose ItemId is anything other than "Basic".
	/// </summary>
	public int count_special_coins() {
		int total_count = 0;
		for (int index = 0; index < CollectablesOnField.Count; index++) {
			if (CollectablesOnField[index].SystemId == "Coin") {
				if (CollectablesOnField[index].ItemId != "Basic") {
					total_count++;
				}
			}
		}

		return total_count;
	}
	
	public int get_total_rare_prizes_on_field() {
		int rare_count = 0;
		// Entries that compare equal to null, including destroyed Unity objects, are skipped.
		foreach (ItemCollectable collectable in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField) {
			if (null == collectable) {
				continue;
			}

			if (collectable.SystemId == "Prize") {
				ItemTypePrize prize = collectable as ItemTypePrize;

				if (null != prize && prize.IsRare) {
					rare_count++;
				}
			}
		}
		return rare_count;
	}

	/// <summary>
	/// index counts only matching items, zero-based: index 2 returns the third match. Returns null
	/// when there are fewer matches.
	/// </summary>
	public ItemCollectable get_item_by_index(int index, string system_id, string group_id = null, string item_id = null) {
		int find_index = 0;
		for (int i = 0; i < CollectablesOnField.Count; i++) {
			if (CollectablesOnField[i].SystemId == system_id) {
				// Check to see if this collectable has a group id to compare on
				if (!string.IsNullOrEmpty(group_id)) {
					// Check to see if the collectable's group id matches
					if (CollectablesOnField[i].GroupId != group_id) {
						continue;
					}
				}

				// Check to see if this collectable has an item id to compare on
				if (!string.IsNullOrEmpty(item_id)) {
					// Check to see if the collectable's item id matches
					if (CollectablesOnField[i].ItemId != item_id) {
						continue;
					}
				}
				
				if (find_index == index) {
					return CollectablesOnField[i];
				}

				find_index++;
			}
		}

		return null;
	}

	/// <summary>
	/// Searches only after item_in. If item_in isn't on the field, index_start reaches Count and
	/// the result is null.
	/// </summary>
	public ItemCollectable get_next_item(ItemCollectable item_in, string system_id, string group_id = null, string item_id = null) {
		int index_start = 0;
		for (index_start = 0; index_start < CollectablesOnField.Count; index_start++) {
			if (CollectablesOnField[index_start] == item_in) {
				index_start++;
				break;
			}
		}

		for (int i = index_start; i < CollectablesOnField.Count; i++) {
			if (CollectablesOnField[i].SystemId == system_id) {
				// Check to see if this collectable has a group id to compare on
				if (!string.IsNullOrEmpty(group_id)) {
					// Check to see if the collectable's group id matches
					if (CollectablesOnField[i].GroupId != group_id) {
						continue;
					}
				}

				// Check to see if this collectable has an item id to compare on
				if (!string.IsNullOrEmpty(item_id)) {
					// Check to see if the collectable's item id matches
					if (CollectablesOnField[i].ItemId != item_id) {
						continue;
					}
				}

				return CollectablesOnField[i];
			}
		}

		return null;
	}

	public void discard_all_items() {
		int collectablesOnField = CollectablesOnField.Count;
		// Walks from the end so entries removed from the list during discard_item don't cause
		// others to be skipped.
		for (int i = collectablesOnField - 1; i >= 0; i--) {
			Singleton<ItemCollector>.Instance.discard_item(CollectablesOnField[i]);
		}
	}

	public void freeze_all_items(bool should_freeze) {
		int collectablesOnField = CollectablesOnField.Count;
		for(int i = collectablesOnField - 1; i >= 0; --i) {
			Rigidbody rigidbody = CollectablesOnField[i].GetComponent<Rigidbody>();
			if(rigidbody != null) {
				if(should_freeze) {
					// Unfreezing sets constraints to None, which also clears any constraints the
					// prefab had, and wakes the body so it resumes falling.
					rigidbody.useGravity = false;
					rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				else {
					rigidbody.useGravity = true;
					rigidbody.constraints = RigidbodyConstraints.None;
					rigidbody.WakeUp();
				}
			}
		}
	}

	public void wake_all_items() {
		int collectablesOnField = CollectablesOnField.Count;
		for (int i = collectablesOnField - 1; i >= 0; i--) {
			Rigidbody rigidbody = CollectablesOnField[i].GetComponent<Rigidbody>();
			if (rigidbody != null) {
				rigidbody.WakeUp();
			}
		}
	}
	
	[System.Diagnostics.Conditional("DEBUG")]
	public void collect_all_items_of_type_debug(string system_id) {
	}
	
	[System.Diagnostics.Conditional("DEBUG")]
	public void gutter_all_items_of_type_debug(string system_id) {
	}
	
	[System.Diagnostics.Conditional("DEBUG")]
	public void discard_all_items_of_type_debug(string system_id) {
	}
	
    [System.Diagnostics.Conditional("DEBUG")]
	private void map_function_to_all_collectables(string system_id, Action<ItemCollectable> operate_on_item_collectable) {
		int collectablesOnField = CollectablesOnField.Count;
		for (int i = collectablesOnField - 1; i >= 0; i--) {
			if (system_id == null || CollectablesOnField[i].SystemId == system_id) {
				operate_on_item_collectable(CollectablesOnField[i]);
			}
		}
	}

	private void Awake() {
		// Registered in Awake so Instance exists before other objects' Start. The cached transform
		// is the parent for every tracked item.
		MonoBehaviourSingleton<ItemStorage>.Instance = this;
		m_transform = transform;
	}
}

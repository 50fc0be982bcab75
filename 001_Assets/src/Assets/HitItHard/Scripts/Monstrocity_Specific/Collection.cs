using UnityEngine;
using System;
using System.Linq;
using Com.HitItRich.Feature.IncentivizedAd;
using Com.Scheduler;

[RequireComponent (typeof(CollectionDisplayInfo))]
public class Collection : MonoBehaviour
{
	public enum LegacyIndexValue
	{
		/// <summary>
		/// These numeric values go into the legacy save keys, so reordering or inserting members
		/// changes which saved data a collection reads.
		/// </summary>
		NoLegacy = -1, Bears, Dice, Gems, Hearts, Whistles, Yoyos, Umbrellas, Sunglasses, Fish, Puppy, Cars, Watches
	}

	public enum Level
	{
		Level0
	}

	public const int COLLECTION_SIZE = 4;
	// prizes shown per collection, and the (1-based) selection meaning none
	public const int MAX_PRIZE_TYPES = COLLECTION_SIZE;
	public const int NO_PRIZE_SELECTED = 0;
	/// <summary>
	/// Indexed by tier unlock level: the highest tier reachable at each level.
	/// </summary>
	public static readonly int[] UNLOCKED_MAX_TIER = {
		6, /* 0 */
		9, /* 1 */
		12, /* 2 */
		15 /* 3 */
	};
	private const string PRIZE_SOLD_COUNTER_SAVE_KEY = "PrizesSold";
	private const string FEATURED_NEW_PRIZE_LINE_DIALOG_ENABLED_SAVE_KEY = "PrizeLine::{0}::{1}::ShownFeaturedNewPrizeLineDialog";
	private static bool s_is_featured_new_prize_line_unique_check = false;

	/// <summary>
	/// Static, so every Collection shares one value, and the last collection to load it sets it for
	/// all.
	/// </summary>
	private static int AvailableTierUnlockLevel
	{
		get;
		set;
	}

	private int CurrentTierUnlockLevel
	{
		get;
		set;
	}

	public CollectionDisplayInfo CollectionDisplayInfo
	{
		get;
		private set;
	}

	public int Tier
	{
		get;
		private set;
	}

	public bool HasNormalPrize
	{
		get;
		private set;
	}

	public bool HasRarePrize
	{
		get;
		private set;
	}

	public ItemTypePrize[] ItemPrefabs
	{
		get
		{
			return m_item_prefabs;
		}
	}

	public int TierLimit
	{
		get
		{
			// An unlock level outside the table falls back to the first cap. For example, level 2
			// gives 12 and level 4 gives 6.
			if (!ListExtensions.is_index_valid(UNLOCKED_MAX_TIER, CurrentTierUnlockLevel))
			{
				return UNLOCKED_MAX_TIER[0];
			}

			return UNLOCKED_MAX_TIER[CurrentTierUnlockLevel];
		}
	}

	[SerializeField]
	private ItemTypePrize[] m_item_prefabs;

	[SerializeField]
	private string m_machine_name;

	[SerializeField]
	private string m_prize_line_type;

	public string MachineName
	{
		get 
		{ 
			return m_machine_name; 
		}
	}

	public string PrizeLineType
	{
		get 
		{ 
			return m_prize_line_type; 
		}
	}

	[SerializeField]
	private LegacyIndexValue m_legacy_index = LegacyIndexValue.NoLegacy;

	public LegacyIndexValue LegacyIndex
	{
		get
		{
			return m_legacy_index;
		}
	}

	[SerializeField]
	private string m_bonus_identifier;

	public string BonusIdentifier
	{
		get
		{
			return m_bonus_identifier;
		}
	}

	[SerializeField]
	private bool m_is_featured_new_prize_line;

	private int[] m_prize_counts = new int[COLLECTION_SIZE];

	private bool m_loaded_tier_unlock_level = false;

	public bool FeaturedNewPrizeLineDialogEnabled
	{
		get
		{
			if(!m_is_featured_new_prize_line)
			{
				return false;
			}

			// Before anything is saved, this defaults to shown for returning players and hidden
			// for new ones. A collection that is not featured always reports false.
			return PlayerPrefHelper.load_bool(FeaturedNewPrizeLineDialogEnabledSaveKey, !StateScript.IsNewPlayer);
		}
		set
		{
			PlayerPrefHelper.save_bool(FeaturedNewPrizeLineDialogEnabledSaveKey, value);
		}
	}

	public int NumCollectedPrizes
	{
		get
		{
			int num_collected = 0;
			for (int i = 0; i < m_prize_counts.Length; i++)
			{
				num_collected += m_prize_counts[i];
			}
			return num_collected;
		}
	}

	private string FeaturedNewPrizeLineDialogEnabledSaveKey
	{
		get
		{
			// The key is built from the machine name plus the legacy name, or the collection name
			// when there is no legacy name.
			return string.Format(FEATURED_NEW_PRIZE_LINE_DIALOG_ENABLED_SAVE_KEY, m_machine_name, string.IsNullOrEmpty(CollectionDisplayInfo.legacy_prize_name) ? CollectionDisplayInfo.collection_name : CollectionDisplayInfo.legacy_prize_name);
		}
	}

	/// <summary>
	/// Checks whether selling or using this item will lead to a decrease in the prize bonus.
	/// </summary>
	/// <param name="prize_index">Index of the prize to check.</param>
	public bool will_selling_lock_bonus(int prize_index)
	{
		// True only when this is the last copy of the prize and every other prize is held. Selling
		// it then drops the minimum count to 0 and the tier to 0. For example, counts {1,3,2,5} at
		// index 0 give true.
		if (m_prize_counts[prize_index] != 1)
			return false;

		for (int i = 0; i < COLLECTION_SIZE; ++i)
		{
			if (m_prize_counts[i] < 1)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Gets the amount of a certain item still left in the collection.
	/// </summary>
	/// <returns>The amount left.</returns>
	/// <param name="prize_index">Index of the check.</param>
	public int get_prize_count(int prize_index)
	{
		return m_prize_counts[prize_index];
	}

	// How many of a prize the player ever got, kept in the player prefs.
	public int get_total_prizes_ever_collected(int prize_index)
	{
		// Lifetime total, kept under its own ".Total" key, so selling never lowers it.
		return PlayerPrefs.GetInt(build_prize_count_save_key(prize_index) + ".Total", 0);
	}

	public GameObject get_prize_display_prefab(int prize_index)
	{
		return CollectionDisplayInfo.display_prefabs[prize_index];
	}

	#region Event Handling

	/// <summary>
	/// Event to handle tier changes that the player should feel!
	/// </summary>
	/// <param name="prize_line_type">Collection prize line type</param>
	/// <param name="prev_tier">Previous tier the player had</param>
	/// <param name="new_tier">New tier the player has</param>
	public static event Action<string, int, int> on_prize_bonus_level_changed_event = null;

	public event Action<int> on_tier_limit_loaded_event;

	public event Action<int> on_tier_limit_unlock_event;

	public event Action on_prize_count_changed_event;

	public static event Action<int> on_prize_sold_event = null;
	public static event Action on_prize_cannot_sell_event = null;

	#endregion

	private void Awake()
	{
		CollectionDisplayInfo = GetComponent<CollectionDisplayInfo>();
	}

	public void init()
	{
		load();

		// Stores "hidden" for new players so the dialog does not show for them.
		if(StateScript.IsNewPlayer && m_is_featured_new_prize_line)
		{
			FeaturedNewPrizeLineDialogEnabled = false;
		}

		bool isNormalOnly = true;
		foreach (var item in ItemPrefabs)
		{
			if(item.IsRare)
			{
				HasRarePrize = true;
			}
			else
			{
				isNormalOnly = false;
			}
		}
		// Ends up true when at least one prefab is not rare.
		HasNormalPrize = !isNormalOnly;
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (string.IsNullOrEmpty(CollectionDisplayInfo.legacy_prize_name) && string.IsNullOrEmpty(CollectionDisplayInfo.collection_name))
		{
			Debug.LogError("CollectionDisplayInfo.legacy_prize_name and collection_name are empty", this);
		}

		for (int ix = 0; ix < ItemPrefabs.Length; ++ix)
		{
			if (ItemPrefabs[ix] == null)
			{
				Debug.LogError("ItemPrefabs[" + ix + "] is null.", this);
			}
		}

		for (int ix = 0; ix < CollectionDisplayInfo.display_prefabs.Length; ++ix)
		{
			if (CollectionDisplayInfo.display_prefabs[ix] == null)
			{
				Debug.LogError("CollectionDisplayInfo.display_prefabs[" + ix + "] is null.", this);
			}
		}

		if (m_is_featured_new_prize_line)
		{
			// The first featured collection claims the static flag, and any later featured one
			// logs an error.
			if (s_is_featured_new_prize_line_unique_check)
			{
				Debug.LogError("m_is_featured_new_prize_line is not unique to " + name, this);
			}
			else
			{
				s_is_featured_new_prize_line_unique_check = m_is_featured_new_prize_line;
			}
		}
	}

	/// <summary>
	/// Keeps track of how good/high level the player's collection is
	/// </summary>
	/// <returns>Whether the tier changed or not.</returns>
	/// <param name="fire_tier_change_event">Whether to fire a tier change event.</param>
	private bool update_tier(bool fire_tier_change_event = true)
	{
		int previous_tier = Tier;

		Tier = calculate_tier_from_counts();

		int new_tier = Tier;

		bool has_changed = previous_tier != new_tier;

		// The bonus is reapplied even when the tier did not change.
		apply_collection_bonus(new_tier);

		check_if_should_unlock_dozer_dollars();

		if (has_changed && fire_tier_change_event && on_prize_bonus_level_changed_event != null)
		{
			on_prize_bonus_level_changed_event(PrizeLineType, previous_tier, new_tier);
		}

		return has_changed;
	}

	public bool is_tier_unlock_available()
	{
		return AvailableTierUnlockLevel > CurrentTierUnlockLevel;
	}

	/// <summary>
	/// The tier is the lowest count over the four prizes, capped by TierLimit. For example, counts
	/// {3,7,2,9} give 2, and counts of 10 each at unlock level 0 give 6.
	/// </summary>
	private int calculate_tier_from_counts()
	{
		int lowest_count = int.MaxValue;
		for (int ix = 0; ix < COLLECTION_SIZE; ++ix)
		{
			lowest_count = Mathf.Min(lowest_count, m_prize_counts[ix]);
		}
		return Mathf.Min(lowest_count, TierLimit);
	}

	/// <summary>
	/// Builds the legacy key to store old values to save against indexes.
	/// </summary>
	/// <returns>The key.</returns>
	/// <param name="prize_index">Index of the prize.</param>
	private string build_prize_count_legacy_save_key(int prize_index)
	{
		// No separator is used. For example, Dice (1) with prize 2 gives "collectable12".
		return "collectable" + (int)LegacyIndex + prize_index;
	}

	private string build_prize_count_save_key(int prize_index)
	{
		return build_prize_count_save_key(m_prize_line_type, prize_index);
	}

	public static string build_prize_count_save_key(string prize_line_type, int prize_index) 
	{
		return "collectable." + prize_line_type + "." + prize_index;
	}

	public string build_tier_unlocked_legacy_save_key()
	{
		return "Set" + (int)LegacyIndex + "::TierUnlock";
	}

	public string build_tier_unlock_available_legacy_save_key()
	{
		return "Set" + (int)LegacyIndex + "::TierUnlockAvailable";
	}

	public string build_tier_unlocked_save_key() 
	{
		return build_tier_unlocked_save_key(m_prize_line_type);
	}

	public static string build_tier_unlocked_save_key(string prize_line_type) 
	{
		return "collectable." + prize_line_type + ".::TierUnlock";
	}

	public string build_tier_unlock_available_save_key()
	{
		return "collectable." + m_prize_line_type + ".::TierUnlockAvailable";
	}

	/// <summary>
	/// Sells the trinket.
	/// </summary>
	/// <param name="index">Index.</param>
	public void sell_trinket(int index)
	{
		int prize_count = m_prize_counts[index];

		// can only sell if there is more than 0
		if (prize_count > 0)
		{
			// The count is lowered and saved before coins are paid.
			modify_prize_count(get_item_id_from_index(index), -1);
			prize_count = m_prize_counts[index];

			int sellValue = ItemPrefabs[index].SellValue;
			MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(sellValue, PlayerResourceChangeSource.SellPrize);
			Utility.increment_pref(PRIZE_SOLD_COUNTER_SAVE_KEY, 1);
			if (on_prize_sold_event != null)
			{
				on_prize_sold_event(sellValue);
			}
		}
		else
		{
			if (on_prize_cannot_sell_event != null) 
			{
				on_prize_cannot_sell_event ();
			}
		}
		// This runs in both branches. After a sale the tier is already recomputed, so no second
		// tier-change event fires.
		update_tier();
	}

	/// <summary>
	/// Changes the count of a prize and saves it.
	/// </summary>
	/// <param name="prize_id">Item id of the prize.</param>
	/// <param name="signed_delta">Amount to add (negative to remove).</param>
	public void modify_prize_count(string prize_id, int signed_delta)
	{
		int index = get_index_from_item_id(prize_id);

		int new_value = m_prize_counts[index] + signed_delta;

		// A change that would go below zero is dropped, and nothing is saved.
		if(new_value < 0)
		{
			return;
		}

		set_prize_count(index, new_value);

		save_prize_count_for_single_prize_type(index);

		// Only gains add to the lifetime total.
		if (signed_delta > 0)
		{
			PlayerPrefs.SetInt(build_prize_count_save_key(index) + ".Total", get_total_prizes_ever_collected(index) + signed_delta);
		}
	}

	private void set_prize_count(int prize_index, int new_value, bool fire_tier_change_event = true)
	{
		m_prize_counts[prize_index] = new_value;
		// Listeners run before the tier is recomputed, so they see the new count but the old Tier.
		if (on_prize_count_changed_event != null)
		{
			on_prize_count_changed_event();
		}

		// Loading passes false, which still applies the bonus but raises no tier-change event.
		update_tier(fire_tier_change_event);
	}

	private void apply_collection_bonus(int new_bonus_level)
	{
		MonoBehaviourSingleton<BonusSystem>.Instance.set_bonus_level(BonusIdentifier, new_bonus_level);
	}

	/// <summary>
	/// Check to see if we have met the requirements to unlock dozer dollars.
	/// </summary>
	private void check_if_should_unlock_dozer_dollars()
	{

		// Returns early once the feature is unlocked, so this only acts until the first unlock.
		if(!MonoBehaviourSingleton<DozerDollarManager>.Instance.DozerDollarsFeatureLocked)
		{
			return;
		}

		// Reaching the first cap (6) unlocks the feature and makes the first tier unlock
		// available.
		if (Tier >= UNLOCKED_MAX_TIER[0])
		{
			MonoBehaviourSingleton<DozerDollarManager>.Instance.unlock_dozer_dollars();

			// set the value yet to unlock to 1
			if(AvailableTierUnlockLevel <= 0)
			{
				AvailableTierUnlockLevel = 1;
				save_tier_limit();
			}
		}
	}

	/// <summary>
	/// Increase tier limit to next stage.
	/// </summary>
	public void unlock_tiers()
	{
		// This is saved before the tier is recomputed. The next update_tier then uses the raised
		// cap and may fire a tier-change event.
		CurrentTierUnlockLevel++;
		save_tier_limit();

		update_tier();
		
		if (on_tier_limit_unlock_event != null)
		{
			on_tier_limit_unlock_event(TierLimit);
		}
	}

	/// <summary>
	/// Load collection data.
	/// </summary>
	private void load()
	{
		// The tier limit must load first so TierLimit caps the tiers computed while the counts
		// load.
		load_tier_limit();

		for(int i = 0; i < COLLECTION_SIZE; i++)
		{
			// The new key wins. The legacy key is read only for collections with a legacy index,
			// and otherwise the count stays 0.
			if(PlayerPrefs.HasKey(build_prize_count_save_key(i)))
			{
				set_prize_count(i, PlayerPrefs.GetInt(build_prize_count_save_key(i), 0), false);
			}
			else if (m_legacy_index != LegacyIndexValue.NoLegacy)
			{
				set_prize_count(i, PlayerPrefs.GetInt(build_prize_count_legacy_save_key(i), 0), false);
			}
		}
	}

	/// <summary>
	/// Load the collection tier count unlock data.
	/// </summary>
	private void load_tier_limit()
	{
		// Loads only once, so later calls cannot overwrite values changed in memory.
		if(m_loaded_tier_unlock_level)
		{
			return;
		}

		if(PlayerPrefs.HasKey(build_tier_unlocked_save_key()))
		{
			CurrentTierUnlockLevel = PlayerPrefs.GetInt(build_tier_unlocked_save_key(), 0);
		}
		else
		{
			CurrentTierUnlockLevel = PlayerPrefs.GetInt(build_tier_unlocked_legacy_save_key(), 0);
		}

		// Lookup order is the new key, then the legacy key, then 1 if the feature is already
		// unlocked. If none applies, the shared static value is left as is.
		if(PlayerPrefs.HasKey(build_tier_unlock_available_save_key()))
		{
			AvailableTierUnlockLevel = PlayerPrefs.GetInt(build_tier_unlock_available_save_key(), 0);
		}
		else if (PlayerPrefs.HasKey(build_tier_unlock_available_legacy_save_key()))
		{
			AvailableTierUnlockLevel = PlayerPrefs.GetInt(build_tier_unlock_available_legacy_save_key(), 0);
		}
		else if(!MonoBehaviourSingleton<DozerDollarManager>.Instance.DozerDollarsFeatureLocked)
		{
			AvailableTierUnlockLevel = 1;
		}
		
		//Hide the link if the player has yet to unlock the tiers or if they have maxed them out
		if ((CurrentTierUnlockLevel > 0) && (on_tier_limit_loaded_event != null))
		{
			on_tier_limit_loaded_event(TierLimit);
		}

		m_loaded_tier_unlock_level = true;
	}

	/// <summary>
	/// Save the collection tier count unlock data.
	/// </summary>
	private void save_tier_limit()
	{
		// Before loading, a zero level is not written, so existing saved progress is not
		// overwritten with 0.
		if(!m_loaded_tier_unlock_level && CurrentTierUnlockLevel == 0)
		{
			return;
		}

		PlayerPrefs.SetInt(build_tier_unlocked_save_key(), CurrentTierUnlockLevel);
		PlayerPrefs.SetInt(build_tier_unlock_available_save_key(), AvailableTierUnlockLevel);
	}

	private void save_prize_count_for_single_prize_type(int prize_index)
	{
		PlayerPrefs.SetInt(build_prize_count_save_key(prize_index), m_prize_counts[prize_index]);
	}

	#region ItemPrefab meta-data accessors
	public GameObject get_prefab_by_item_id(string item_id)
	{
		for (int ix = 0, icnt = ItemPrefabs.Length; ix < icnt; ++ix)
		{
			if (ItemPrefabs[ix].ItemId == item_id)
			{
				return ItemPrefabs[ix].gameObject;
			}
		}

		return null;
	}

	// uses ItemTypePrize since multiple GameObjects have the same itemtype
	public string get_item_id_from_index(int index)
	{
		if (!ListExtensions.is_index_valid(ItemPrefabs, index))
		{
			return null;
		}
		return ItemPrefabs[index].ItemId;
	}

	// uses ItemTypePrize since multiple GameObjects have the same itemtype
	public int get_index_from_item_id(string item_id)
	{
		for (int ix = 0, icnt = ItemPrefabs.Length; ix < icnt; ++ix)
		{
			if (ItemPrefabs[ix].ItemId == item_id)
			{
				return ix;
			}
		}
		return -1;
	}
	#endregion
}

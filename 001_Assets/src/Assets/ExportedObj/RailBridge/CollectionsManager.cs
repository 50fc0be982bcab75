/*
 * Manages prize items grouped into child Collection components. It spawns them into the current
 * machine, tracks them through ItemStorage, and turns the end of each prize's life into collection
 * progress, XP or gutter shake points. Spawns flow from spawn_random_prize or spawn_specific_prize
 * through collection selection, create_item for instantiation and spawn_trinket_from_prefab. That
 * method sets launch physics and starts a coroutine that later restores mass and drag plus bonus
 * amounts. Endings arrive through collect_item, gutter_item and discard_item, and collected or
 * guttered prizes finish in remove_prize_from_play. Awake must run before init, which patches old
 * save data, builds the rare and normal prefab lists and loads first-spawn flags from PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/*
Architecture:
Handle collections. 
*/

public class CollectionsManager : MonoBehaviourSingleton<CollectionsManager>
{
    /// <summary>
    /// Compared with ItemCollectable.SystemId and passed to ItemStorage.count_items; items from
    /// other systems are ignored by collect_item, gutter_item and discard_item.
    /// </summary>
    public const string ITEM_SYSTEM_IDENTIFIER = "Prize";

    /// <summary>
    /// Base XP for a collected prize; process_prize_collected adds the XP bonus on top of it.
    /// </summary>
    private const int PRIZE_COLLECTION_XP = 5;
    /// <summary>
    /// Corners of the axis-aligned box used by destroy_if_out_of_bounds; a restored prize with any
    /// coordinate outside the min/max pair is removed.
    /// </summary>
    public static readonly Vector3 OUT_OF_BOUNDS_MIN_POINT = new Vector3(-1.3f, -1.1f, -4.5f);
    public static readonly Vector3 OUT_OF_BOUNDS_MAX_POINT = new Vector3(1.3f, 1.5f, 1.6f);

    /// <summary>
    /// Only objects carrying this tag are processed on collection or gutter.
    /// </summary>
    private const string PRIZE_GAMEOBJECT_TAG = "Trinket";
    private const string PRIZE_SCREEN_BUTTON_TAG = "PrizeButton";

    private const string PRIZES_TAPPED_COUNTER_SAVE_KEY = "PrizesTapped";

    /// <summary>
    /// The presence of this key, not its value, marks that the one-time watch spawn has happened.
    /// </summary>
    private const string FORCE_SPAWNED_WATCH_PRIZE_SAVE_KEY = "Prize.SpawnedWatch";
    private const string BEARS_COLLECTION_BONUS_SAVE_KEY = "bears_cbonus";
    private const string CARS_COLLECTION_BONUS_SAVE_KEY = "cars_cbonus";
    private const string GOT_PRIZE_ONCE_SAVE_KEY = "got_prize_once";
    private const string SPAWNED_EVER_SAVE_KEY = "m_spawned_ever";

    /// <summary>
    /// Legacy per-prize keys; legacy_load appends the entry number, so entry 2's collection is read
    /// from the set key with "2" appended.
    /// </summary>
    private const string PRIZE_SET_SAVE_KEY = "s_trink_set";
    private const string PRIZE_MEMBER_SAVE_KEY = "s_trink_member";
    private const string PRIZE_POS_X_SAVE_KEY = "s_trink_pos_x";
    private const string PRIZE_POS_Y_SAVE_KEY = "s_trink_pos_y";
    private const string PRIZE_POS_Z_SAVE_KEY = "s_trink_pos_z";

    private const string PRIZE_EULER_X_SAVE_KEY = "s_trink_angle_x";
    private const string PRIZE_EULER_Y_SAVE_KEY = "s_trink_angle_y";
    private const string PRIZE_EULER_Z_SAVE_KEY = "s_trink_angle_z";

    /// <summary>
    /// The count key is deleted after a complete legacy_load and its value copied to the archived
    /// key, so the import runs only once.
    /// </summary>
    private const string NUM_PRIZES_SAVED_SAVE_KEY = "trinks_saved";
    private const string NUM_PRIZES_SAVED_ARCHIVED_SAVE_KEY = "trinks_saved_archived";

    /// <summary>
    /// Fallbacks used per axis when a legacy position or angle key is missing.
    /// </summary>
    private const float DEFAULT_PRIZE_AXIS_POSITION = 1.0f;
    private const float DEFAULT_PRIZE_AXIS_EULER_ROTATION = 1.0f;

    /// <summary>
    /// patch_save_data only acts when the previous version equals this value exactly.
    /// </summary>
    private const float BEAR_AND_CAR_INDEX_SWAP_VERSION = 4.5f;
    /// <summary>
    /// Used by create_item when the current machine has no TrinketSpawnTransform.
    /// </summary>
    private readonly static Vector3 DEFAULT_SPAWN_POSITION = new Vector3(0.1865917f, 0.2784545f, -1.350929f);
    private const float MAX_SCROLLING_MOMENTUM = 3.0f;

    /// <summary>
    /// Launch physics set in spawn_trinket_from_prefab before the coroutine restores the prefab's
    /// own mass and drag.
    /// </summary>
    private const float PRIZE_VELOCITY_Z_ADJUST = -1.15f;
    private const float PRIZE_RIGIDBODY_MASS = 0.05f;
    private const float PRIZE_RIGIDBODY_DRAG = 0.05f;
    private const float PRIZE_BONUS_SPAWN_DISTANCE_Z_MULTIPLIER = -0.75f;
    private const float PUPPY_ROTATION_X = 270.0f;
    private const float PUPPY_AND_CAR_BASE_MIN_ROTATION_Y = 270.0f;
    private const float PUPPY_AND_CAR_BASE_MAX_ROTATION_Y = 450.0f;
    /// <summary>
    /// Per-unlocked-bonus additions to mass and drag; with 4 bonuses unlocked, mass gains 0.4 and
    /// drag gains 1.2 on Amazon or 2.0 on Android and iPhone.
    /// </summary>
    private const float PRIZE_MASS_BONUS_MULTIPLIER = 0.1f;
    private const float PRIZE_DRAG_BONUS_MULTIPLIER_IPAD = 0.3f;
    private const float PRIZE_DRAG_BONUS_MULTIPLIER_ANDROID_AND_IPHONE = 0.5f;

    /// <summary>
    /// X is replaced by a random value in [-0.03, 0.03]; it is not an offset from the spawn point.
    /// </summary>
    private const float PRIZE_SPAWN_POSITION_X_RANGE = 0.03f;
    private const float GIANT_COIN_SPAWN_POSITION_YZ_OFFSET_BASE = 0.08f;
    private const float PRIZE_RANDOM_ROTATE_RANGE = 45.0f;
    /// <summary>
    /// Added to the shake system for every guttered prize, including ones that are then rescued.
    /// </summary>
    private const int SHAKE_POINTS_FOR_PRIZES = 90;
    /// <summary>
    /// Used only by give_all_prizes_debug as the number of item positions to grant per collection.
    /// </summary>
    private const int NUM_PRIZES_PER_COLLECTION = 4;

    private const int PLAYER_HAS_SPAWNED_A_CAR_SAVE_VALUE = 1;
    private const int PLAYER_HAS_NOT_SPAWNED_A_CAR_SAVE_VALUE = 0;

    private const int TIER_UNLOCKED_SAVE_VALUE = 1;
    private const int TIER_LOCKED_SAVE_VALUE = 0;

    /// <summary>
    /// spawn_random_prize_within_limits spawns only while fewer than this many Prize items are
    /// counted in ItemStorage.
    /// </summary>
    private const int MAX_PRIZES_IN_PLAY = 2;
    private const string CDV_FIRST_PRIZE_TYPE = "Watch";

    /// <summary>
    /// On Amazon the spawn counter stops increasing at this value.
    /// </summary>
    private const int HAS_SPAWNED_PRIZE_COUNT_MAX = 2;

    /// <summary>
    /// Raised after each spawn with the prize's MetricsId, the spawn type given to
    /// spawn_trinket_from_prefab and the FTUE index, which is -1 outside FTUE spawns.
    /// </summary>
    public static event Action<string, PrizeSpawnType, int> on_prize_spawned_event = null;

    //Fire when the trinket is collected by the player
    public static event Action on_trinket_received_event = null;

    /// <summary>
    /// Arguments are the prize, the XP granted and whether it was rescued from the gutter; raised
    /// before the prize is destroyed.
    /// </summary>
    public static event Action<ItemCollectable, int, bool> on_prize_collected_event = null;
    //Fire when a prize is destroyed by contact with the gutter
    public static event Action<string, int, int> on_prize_guttered_event = null;

    /// <summary>
    /// Sums NumCollectedPrizes over every collection; the result is zero if there are none.
    /// </summary>
    public int TotalNumCollectedPrizes
    {
        get
        {
            int index = 0;
            foreach (Collection collection in m_collections)
            {
                index += collection.NumCollectedPrizes;
            }
            return index;
        }
    }

    /// <summary>
    /// Sums each collection's Tier; two collections at tiers 1 and 2 give 3.
    /// </summary>
    public int TotalTiersCompleted
    {
        get
        {
            int index = 0;
            foreach (Collection collection in m_collections)
            {
                index += collection.Tier;
            }
            return index;
        }
    }

    /// <summary>
    /// Counts collections whose Tier equals element 1 of Collection.UNLOCKED_MAX_TIER.
    /// </summary>
    public int TotalMaxTierCollections
    {
        get
        {
            int index = 0;
            foreach (Collection collection in m_collections)
            {
                if (collection.Tier == Collection.UNLOCKED_MAX_TIER[1])
                {
                    index += 1;
                }
            }
            return index;
        }
    }

    public Collection[] Collections { get { return m_collections; } }
    public List<ItemTypePrize> RarePrizes { get { return m_rare_prizes; } }
    public List<ItemTypePrize> NormalPrizes { get { return m_normal_prizes; } }

    /// <summary>
    /// Effect parented to each new prize; its emitter is switched off once the properties coroutine
    /// finishes.
    /// </summary>
    [SerializeField]
    public UnityEngine.GameObject PREFAB_FX_NEW_PRIZE_SPARKLE;
    
    /// <summary>
    /// When set, the first random spawn on a save without the watch key uses the Watch collection
    /// instead.
    /// </summary>
    [SerializeField]
    public bool m_force_spawn_watch = false;

    /// <summary>
    /// Filled in Awake from child components in hierarchy order; every lookup returns the first
    /// match in this order.
    /// </summary>
    private Collection[] m_collections;

    private GameSpeed m_game_speed;

    /// <summary>
    /// Flag (0 or 1) loaded on Android and iPhone, and set on spawn for every non-Amazon platform.
    /// </summary>
    private int m_got_prize_once;
    /// <summary>
    /// Amazon spawn counter, capped at HAS_SPAWNED_PRIZE_COUNT_MAX.
    /// </summary>
    private int m_has_ever_spawned_prize;

    /// <summary>
    /// Filled by init from every collection's prefabs and split by IsRare; get_random_prize uses
    /// their counts to reject requests that no prefab can meet.
    /// </summary>
    private List<ItemTypePrize> m_normal_prizes = new List<ItemTypePrize>();
    private List<ItemTypePrize> m_rare_prizes = new List<ItemTypePrize>();

    /// <summary>
    /// On Amazon this is true while fewer than two spawns are recorded; on Android and iPhone it is
    /// true once the flag is set; every other platform returns true.
    /// </summary>
    public bool HasSpawnedBefore
    {
        get
        {
            if (Platforms.platform == Platform.Amazon)
            {
                return m_has_ever_spawned_prize < HAS_SPAWNED_PRIZE_COUNT_MAX;
            }
            else if (Platforms.platform == Platform.Android || 
                Platforms.platform == Platform.iPhone)
            {
                return m_got_prize_once != 0;
            }
            return true;
        }
    }
        
	/// <summary>
	/// Registers the singleton before other code asks for Instance; GetComponentsInChildren also
	/// returns a Collection placed on this same object.
	/// </summary>
	private void Awake()
	{
		MonoBehaviourSingleton<CollectionsManager>.Instance = this;
		m_collections = GetComponentsInChildren<Collection>();
	}
    
    /// <summary>
    /// Requires Awake to have run first, and save patching runs before each collection's init. The
    /// prefab lists are appended to, not cleared, so each further call adds every prefab again.
    /// </summary>
    public void init(GameSpeed game_speed)
    {
        m_game_speed = game_speed;

        patch_save_data();

        foreach (Collection c in m_collections)
        {
            c.init();
            foreach (ItemTypePrize itemPrefab in c.ItemPrefabs)
            {
                if (itemPrefab.IsRare)
                {
                    m_rare_prizes.Add(itemPrefab);
                }
                else
                {
                    m_normal_prizes.Add(itemPrefab);
                }
            }
        }

        // Only the value for the current platform is loaded; the other stays 0.
        if (Platforms.platform == Platform.Android || 
            Platforms.platform == Platform.iPhone)
        {
            m_got_prize_once = PlayerPrefs.GetInt(GOT_PRIZE_ONCE_SAVE_KEY, 0);
        }
        else if (Platforms.platform == Platform.Amazon)
        {
            m_has_ever_spawned_prize = PlayerPrefs.GetInt(SPAWNED_EVER_SAVE_KEY, 0);
        }
    }

	/// <summary>
	/// The Conditional attribute strips calls unless UNITY_EDITOR is defined; problems are logged
	/// rather than thrown, so play continues.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
		if (m_collections.Length == 0)
		{
			Debug.LogError("m_collections is empty!", this);
		}
		for (int index = 0; index < m_collections.Length; index++)
		{
			if (m_collections[index] == null)
			{
				Debug.LogError("m_collections[" + index + "] is null!", this);
			}
		}
		if (PREFAB_FX_NEW_PRIZE_SPARKLE == null)
		{
            Debug.LogError("PREFAB_FX_NEW_PRIZE_SPARKLE not hooked up!", this);
		}
    }

    /// <summary>
    /// Runs only on the non-Amazon Android build, on the first launch after updating from version
    /// 4.5.
    /// </summary>
    private void patch_save_data()
    {
        if (Platforms.platform == Platform.Android && !Platforms.IsAmazon &&
            sGame.IsNewVersion && sGame.PreviousVersion == BEAR_AND_CAR_INDEX_SWAP_VERSION)
        {
            patch_bears_cars_index();
        }
    }

    public Collection find_collection_by_type(string type)
    {
        for (int index = 0; index < m_collections.Length; index++)
        {
            if (m_collections[index].PrizeLineType == type)
            {
                return m_collections[index];
            }
        }

        return null;
    }

    /// <summary>
    /// LegacyIndex is cast to int and compared with the number stored by old saves; returns null if
    /// none match.
    /// </summary>
    private Collection find_collection_by_legacy_index(int legacy_index)
    {
        for (int index = 0; index < m_collections.Length; index++)
        {
            if ((int)m_collections[index].LegacyIndex == legacy_index)
            {
                return m_collections[index];
            }
        }

        return null;
    }

    /// <summary>
    /// If either the Bear or the Car tier key reads as unlocked, both are written as unlocked: Bear
    /// 1 and Car 0 becomes 1 and 1, while 0 and 0 is left untouched. If either collection is
    /// missing, the patch is skipped.
    /// </summary>
    private void patch_bears_cars_index()
    {
        Collection bear = find_collection_by_type("Bear");
        Collection car = find_collection_by_type("Car");

        if (bear == null || car == null)
        {
            return;
        }

        string bear_save_key = bear.build_tier_unlocked_save_key();
        string car_save_key = car.build_tier_unlocked_save_key();

        bool bear_completed = PlayerPrefs.GetInt(bear_save_key, TIER_LOCKED_SAVE_VALUE) == TIER_UNLOCKED_SAVE_VALUE;
        bool car_completed = PlayerPrefs.GetInt(car_save_key, TIER_LOCKED_SAVE_VALUE) == TIER_UNLOCKED_SAVE_VALUE;

        if (bear_completed || car_completed)
        {
            PlayerPrefs.SetInt(bear_save_key, TIER_UNLOCKED_SAVE_VALUE);
            PlayerPrefs.SetInt(car_save_key, TIER_UNLOCKED_SAVE_VALUE);
        }
    }

    /// <summary>
    /// The coroutine belongs to this manager, not to the prize, so destroying the prize does not
    /// stop it; the null checks inside handle that case.
    /// </summary>
    public void adjust_trinket_properties(ItemTypePrize new_trinket, GameObject new_sparkle, float original_mass, float original_drag)
    {
        StartCoroutine(adjust_trinket_properties_coroutine(new_trinket, new_sparkle, original_mass, original_drag));
    }

    /// <summary>
    /// Restores the rigidbody's prefab mass and drag plus bonus amounts, either before or after a
    /// wait of m_game_speed.Speed seconds, then stops the sparkle emitter.
    /// </summary>
    IEnumerator adjust_trinket_properties_coroutine(ItemTypePrize new_trinket, GameObject new_sparkle, float original_mass, float original_drag)
    {
        if (new_trinket == null)
        {
            yield break;
        }

        // Both bonuses stay zero unless the prefab asks for drag adjustment, and drag stays zero
        // on platforms other than Amazon, Android and iPhone.
        float bonus_mass = 0.0f;
        float bonus_drag = 0.0f;

        if (new_trinket.AdjustDrag)
        {
            bonus_mass = MonoBehaviourSingleton<BonusSystem>.Instance.NumBonusesUnlocked * PRIZE_MASS_BONUS_MULTIPLIER;

            if (Platforms.platform == Platform.Amazon)
            {
                bonus_drag = MonoBehaviourSingleton<BonusSystem>.Instance.NumBonusesUnlocked * PRIZE_DRAG_BONUS_MULTIPLIER_IPAD;
            }
            else if (Platforms.platform == Platform.Android ||
                Platforms.platform == Platform.iPhone)
            {
                bonus_drag = MonoBehaviourSingleton<BonusSystem>.Instance.NumBonusesUnlocked * PRIZE_DRAG_BONUS_MULTIPLIER_ANDROID_AND_IPHONE;
            }
        }

		Rigidbody new_trinket_rigid_body = new_trinket.GetComponent<Rigidbody>();
		// With an ActivatorDrag the final physics apply at once and only the sparkle waits;
		// otherwise the prize keeps its light launch physics for the whole wait.
		if (new_trinket.GetComponent<ActivatorDrag>() != null)
		{
			new_trinket_rigid_body.mass = original_mass + bonus_mass;
			new_trinket_rigid_body.drag = original_drag + bonus_drag;
			yield return new WaitForSeconds(m_game_speed.Speed);
		}
		else
		{
			yield return new WaitForSeconds(m_game_speed.Speed);
			// Unity's overloaded null check catches a prize destroyed during the wait, for example
			// by collection or guttering, before its rigidbody is touched.
			if (new_trinket == null)
			{
				yield break;
			}
			new_trinket_rigid_body.mass = original_mass + bonus_mass;
			new_trinket_rigid_body.drag = original_drag + bonus_drag;
		}
        // The sparkle is a child of the prize, so it also reads as null once the prize has been
        // destroyed.
        if (new_sparkle != null)
        {
            new_sparkle.GetComponent<ParticleEmitter>().emit = false;
        }
    }

    /// <summary>
    /// Instantiates the prefab, registers it in ItemStorage, and gives it light mass, low drag and
    /// a fixed z velocity. It then randomises its transform, adds the sparkle, records the first
    /// spawn and starts the coroutine that restores physics. OnSpawn activators run before the
    /// spawn event.
    /// </summary>
    private GameObject spawn_trinket_from_prefab(PrizeSpawnType spawn_type, ItemTypePrize prefab, int ftue_index = -1)
    {
        ItemTypePrize new_trinket = create_item(prefab.gameObject);
        new_trinket.FTUEIndex = ftue_index;

        MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(new_trinket);
        GameObject new_trinket_gameObject = new_trinket.gameObject;

        Rigidbody new_trinket_rigid_body = new_trinket_gameObject.GetComponent<Rigidbody>();
        // Kept before being overwritten so the coroutine can restore the prefab's values.
        float original_mass = new_trinket_rigid_body.mass;
        float original_drag = new_trinket_rigid_body.drag;
        new_trinket_rigid_body.mass = PRIZE_RIGIDBODY_MASS;
        new_trinket_rigid_body.drag = PRIZE_RIGIDBODY_DRAG;
        Vector3 velocity = new_trinket_rigid_body.velocity;
        velocity.z = PRIZE_VELOCITY_Z_ADJUST;
        new_trinket_rigid_body.velocity = velocity;

        adjust_trinket_transform(new_trinket_gameObject.transform, spawn_type);

        GameObject new_sparkle = Utility.instantiate_child_to_parent(PREFAB_FX_NEW_PRIZE_SPARKLE, new_trinket_gameObject, false);
        track_if_has_spawned_first_prize();
        adjust_trinket_properties(new_trinket, new_sparkle, original_mass, original_drag);

        Activator.activate_all_activators(new_trinket, Activator.TriggerType.OnSpawn);

        // Unity's null check skips the event if the prize has already been destroyed at this
        // point.
        if (new_trinket != null && on_prize_spawned_event != null)
        {
            on_prize_spawned_event(new_trinket.MetricsId, spawn_type, new_trinket.FTUEIndex);
        }

        return new_trinket_gameObject;
    }
    
    /// <summary>
    /// Returns null without spawning once two Prize items are in play; with zero or one in play,
    /// spawn_random_prize runs.
    /// </summary>
    public GameObject spawn_random_prize_within_limits(string machine_name, PrizeSpawnType spawn_type = PrizeSpawnType.Normal)
    {
        int num_prizes_in_play = MonoBehaviourSingleton<ItemStorage>.Instance.count_items(ITEM_SYSTEM_IDENTIFIER);
        if (num_prizes_in_play < MAX_PRIZES_IN_PLAY)
        {
            return spawn_random_prize(machine_name, spawn_type);
        }
        return null;
    }
    
    /// <summary>
    /// Returns an index into m_collections whose MachineName matches, or -1. It first makes up to
    /// 30 random draws from the filtered set, rejecting other machines and ToyTop while speed coins
    /// are off. If every draw misses, it lists each matching index and picks one uniformly.
    /// </summary>
    private int get_random_collection_index(string machine_name, RandomPrizeType available_prize_types = RandomPrizeType.NormalAndRare)
    {
        const int MAX_ATTEMPTS = 30;

        int collection_count = m_collections.Length;

        Collection[] collectionsToPull;

        if (available_prize_types == RandomPrizeType.RareOnly)
        {
            // The filtered arrays keep m_collections order; each drawn entry is mapped back to its
            // index with Array.IndexOf.
            collectionsToPull = m_collections.Where(x => x.HasRarePrize).ToArray();
        }
        else if (available_prize_types == RandomPrizeType.NormalOnly)
        {
            collectionsToPull = m_collections.Where(x => x.HasNormalPrize).ToArray();
        }
        else
        {
            collectionsToPull = m_collections.ToArray();
        }

        if (collectionsToPull.Count() > 0)
        {
            int random_entry = -1;

            for (int attempts = 0; attempts < MAX_ATTEMPTS; ++attempts)
            {
                // Integer Random.Range excludes the upper bound, so the draw covers every entry of
                // the filtered array.
                random_entry = UnityEngine.Random.Range(0, collectionsToPull.Count());

                int collectionToPullIndex = System.Array.IndexOf(m_collections, collectionsToPull[random_entry]);

                //if it's the toytop, and we aren't doing speed coins, reroll.

                if(m_collections[collectionToPullIndex].PrizeLineType == "ToyTop" && 
                    !MultivariativeTestManager.SpeedCoinsEnabled)
                {
                    continue;
                }

                if (m_collections[collectionToPullIndex].MachineName == machine_name)
                {
                    return  collectionToPullIndex;
                }
            }
        }

        //Last, build a whole list of collections which fit our requirements.
        List<int> possibleCollectionIndices = new List<int>();
        for (int index = 0; index < collection_count; index++)
        {
            if (m_collections[index].PrizeLineType == "ToyTop" && !MultivariativeTestManager.SpeedCoinsEnabled)
            {
                continue;
            }

            if (available_prize_types == RandomPrizeType.RareOnly && !m_collections[index].HasRarePrize)
            {
                continue;
            }

            if (available_prize_types == RandomPrizeType.NormalOnly && !m_collections[index].HasNormalPrize)
            {
                continue;
            }

            if (m_collections[index].MachineName == machine_name)
            {
                possibleCollectionIndices.Add(index);
            }
        }

        // No collection fits this machine and filter, for example a machine whose only collection
        // is ToyTop while speed coins are off.
        if (possibleCollectionIndices.Count == 0)
        {
            return -1;
        }

        int possibleCollectionIndicesIndex = UnityEngine.Random.Range(0, possibleCollectionIndices.Count);
        return possibleCollectionIndices[possibleCollectionIndicesIndex];

    }

    /// <summary>
    /// Spins the prize by a random -45 to 45 degrees around world up, through its own position.
    /// Bonus prize box spawns keep their position; others get a random x, and giant coin bonus
    /// spawns have y raised and z lowered.
    /// </summary>
    private void adjust_trinket_transform(Transform trinket_transform, PrizeSpawnType spawn_type)
    {
        //random spin
        float random_spin_axis_rotation = UnityEngine.Random.Range(-PRIZE_RANDOM_ROTATE_RANGE, PRIZE_RANDOM_ROTATE_RANGE);
        trinket_transform.RotateAround(trinket_transform.position, MathHelper.VECTOR3_UP, random_spin_axis_rotation);

        if (spawn_type != PrizeSpawnType.BonusItemPrizeBox)
        {
            Vector3 newPosition = trinket_transform.position;

            //reduce lateral spawn range
            newPosition.x = UnityEngine.Random.Range(-PRIZE_SPAWN_POSITION_X_RANGE, PRIZE_SPAWN_POSITION_X_RANGE);

            if (spawn_type == PrizeSpawnType.GiantCoinPrizeLineBonus)
            {
                // With a multiplier value of 2 the offset is 0.16: y rises by 0.16 and z changes
                // by 0.16 * -0.75 = -0.12.
                float spawn_z_offset = MonoBehaviourSingleton<BonusSystem>.Instance.GiantCoinRewardPrizeSpawnDistanceMultiplier.Value * GIANT_COIN_SPAWN_POSITION_YZ_OFFSET_BASE;
                newPosition.y += spawn_z_offset;
                newPosition.z += spawn_z_offset * PRIZE_BONUS_SPAWN_DISTANCE_Z_MULTIPLIER;
            }
            
            trinket_transform.position = newPosition;
        }
    }

    /// <summary>
    /// Returns null when no collection holds a prefab of the requested kind or none matches the
    /// machine. Otherwise it chooses a collection, possibly rerolled, and picks from that
    /// collection's prefabs filtered by rarity.
    /// </summary>
    public ItemTypePrize get_random_prize(string machine_name, RandomPrizeType available_prize_types = RandomPrizeType.NormalAndRare)
    {
        if ((available_prize_types == RandomPrizeType.RareOnly && RarePrizes.Count == 0)
            || (available_prize_types == RandomPrizeType.NormalOnly && NormalPrizes.Count == 0))
            return null;

        //pick a random collection
        int collection_index = get_random_collection_index(machine_name, available_prize_types);
        if (collection_index == -1)
        {
            return null;
        }

        Collection collection = m_collections[collection_index];

        //reroll 50% of the time on wm coin multiplier and save from gutter
        if (should_reroll_collection(collection.PrizeLineType))
        {
            // The integer range yields 0 or 1, so the reroll happens on half the calls; the second
            // pick may land on the same collection.
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                collection_index = get_random_collection_index(machine_name, available_prize_types);
                collection = m_collections[collection_index];
            }
        }

        IList<ItemTypePrize> trinket_choices;

        // NormalAndRare uses the collection's list directly; the other two cases build a filtered
        // copy.
        if (available_prize_types == RandomPrizeType.NormalAndRare)
            trinket_choices = collection.ItemPrefabs;
        else if (available_prize_types == RandomPrizeType.NormalOnly)
            trinket_choices = collection.ItemPrefabs.Where(x => !x.IsRare).ToList();
        else
            trinket_choices = collection.ItemPrefabs.Where(x => x.IsRare == true).ToList();

        return trinket_choices.get_random_entry();
    }

    /// <summary>
    /// Finds the first collection whose PrizeLineType equals group_id and picks among its non-null
    /// rare prefabs; returns null when the group or a rare prefab is missing.
    /// </summary>
    public ItemTypePrize get_rare_prize_prefab_for_group(string group_id, PrizeSpawnType spawn_type)
    {
        Collection selected_collection = m_collections.FirstOrDefault(x => x.PrizeLineType == group_id);
        if (selected_collection == null)
        {
            return null;
        }

        if (!selected_collection.HasRarePrize)
        {
            return null;
        }

        List<ItemTypePrize> trinket_choices = new List<ItemTypePrize>();
        foreach (ItemTypePrize item_prefab in selected_collection.ItemPrefabs)
        {
            if (null == item_prefab)
            {
                continue;
            }

            if (item_prefab.IsRare)
            {
                trinket_choices.Add(item_prefab);
            }
        }

        if (trinket_choices.Count > 0)
        {
            return trinket_choices.get_random_entry();
        }

        return null;
    }

    /// <summary>
    /// Normal and Debug spawns first offer the slot to the puzzle counter, which returns null if it
    /// took the spawn. Normal spawns then try the FTUE sequence. Only after that is a random
    /// collection chosen, possibly swapped for the one-time watch and rerolled, before its prefab
    /// is spawned.
    /// </summary>
    public GameObject spawn_random_prize(string machine_name, PrizeSpawnType spawn_type = PrizeSpawnType.Normal)
    {
        if (spawn_type == PrizeSpawnType.Normal || spawn_type == PrizeSpawnType.Debug)
        {
            if(MonoBehaviourSingleton<PuzzleManager>.Instance.try_to_spawn_item_via_counter())
            {
                return null;
            }
        }

        if (spawn_type == PrizeSpawnType.Normal)
        { 
            // Read before get_next_prize, so the index recorded on the prize is the value from
            // before that call.
            int index = MonoBehaviourSingleton<FTUESpawnManager>.Instance.CurrentPrizeIndex;
            ItemTypePrize item = MonoBehaviourSingleton<FTUESpawnManager>.Instance.get_next_prize();
            
            if (item != null)
            {
                GameObject ret = spawn_trinket_from_prefab(PrizeSpawnType.FTUE, item, index);

                return ret;
            }
        }
        
        int collection_index = get_random_collection_index(machine_name);
        if (collection_index == -1)
        {
            return null;
        }
        Collection collection = m_collections[collection_index];

        //Force Spawn a watch on the first prize.
        if (m_force_spawn_watch && !PlayerPrefs.HasKey(FORCE_SPAWNED_WATCH_PRIZE_SAVE_KEY))
        {
            Collection watch = find_collection_by_type(CDV_FIRST_PRIZE_TYPE);
            if(watch != null)
            {
                PlayerPrefs.SetInt(FORCE_SPAWNED_WATCH_PRIZE_SAVE_KEY, 1);
                collection = watch;
            }
        }

        //reroll 50% of the time on wm coin multiplier and save from gutter
		if (should_reroll_collection(collection.PrizeLineType))
		{
			if (UnityEngine.Random.Range(0, 2) == 1)
			{
				collection_index = get_random_collection_index(machine_name);
				collection = m_collections[collection_index];
			}
		}

        // Picked via get_random_weighted_entry over all of the collection's prefabs, with no
        // rarity filter.
        ItemTypePrize prize_prefab = collection.ItemPrefabs.get_random_weighted_entry();

        return spawn_trinket_from_prefab(spawn_type, prize_prefab);
    }

    /// <summary>
    /// item_index is used directly as the position in the collection's ItemPrefabs; an unknown
    /// collection name returns null.
    /// </summary>
    public GameObject spawn_specific_prize(string collection_name, int item_index, PrizeSpawnType spawn_type)
    {
        Collection collection = m_collections.FirstOrDefault(x => x.PrizeLineType == collection_name);
        if (collection == null)
        {
            return null;
        }

        ItemTypePrize prize_prefab = collection.ItemPrefabs[item_index];

        return spawn_trinket_from_prefab(spawn_type, prize_prefab);
    }

    /// <summary>
    /// Matches by ItemId within the group and skips null prefab slots; returns null if nothing
    /// matches.
    /// </summary>
    public GameObject spawn_specific_prize(string group_id, string item_id, PrizeSpawnType spawn_type)
    {
        Collection collection = m_collections.FirstOrDefault(x => x.PrizeLineType == group_id);
        if (collection == null)
        {
            return null;
        }

        foreach (ItemTypePrize prize_prefab in collection.ItemPrefabs)
        {
            if (null == prize_prefab)
            {
                continue;
            }
            if (item_id == prize_prefab.ItemId)
            {
                return spawn_trinket_from_prefab(spawn_type, prize_prefab);
            }
        }

        return null;
    }

    /// <summary>
    /// The prize is removed and counted into its collection before the received event fires.
    /// </summary>
    void prize_received(ItemCollectable prize)
    {
        remove_prize_from_play(prize, true);
        if (on_trinket_received_event != null)
        {
            on_trinket_received_event();
        }
    }

    /// <summary>
    /// Unregisters the prize from ItemStorage, optionally adds one to the count for its GroupId and
    /// ItemId, lets the prize clean up, then calls Destroy, which Unity carries out at the end of
    /// the frame.
    /// </summary>
    public void remove_prize_from_play(ItemCollectable prize, bool collect)
    {
        MonoBehaviourSingleton<ItemStorage>.Instance.remove_item_collectable(prize);
        if (collect)
        {
            add_to_collection(prize.GroupId, prize.ItemId);
        }

        prize.prepare_for_deletion();
        Destroy(prize.gameObject);
    }
    
    /// <summary>
    /// True only for a line type tied to an owned bonus on the current build: Bunny or Whistle with
    /// the save-from-gutter bonus, and Puppy, PiggyBank or Fish with the giant coin spawn distance
    /// bonus. Callers then reroll on half of these calls.
    /// </summary>
    private bool should_reroll_collection(string prize_line_type)
    {
        if (Platforms.IsPirates)
        {
            if (prize_line_type == "Bunny" &&
                MonoBehaviourSingleton<BonusSystem>.Instance.SaveFromGutter.Level > 0)
            {
                return true;
            }
            else if (prize_line_type == "Puppy" &&
                MonoBehaviourSingleton<BonusSystem>.Instance.GiantCoinRewardPrizeSpawnDistanceMultiplier.Level > 0)
            {
                return true;
            }
        }
        else if (Platforms.IsJackpot)
        {
            if (prize_line_type == "PiggyBank" &&
                MonoBehaviourSingleton<BonusSystem>.Instance.GiantCoinRewardPrizeSpawnDistanceMultiplier.Level > 0)
            {
                return true;
            }
        }
        else
        {
            if (prize_line_type == "Whistle" &&
                MonoBehaviourSingleton<BonusSystem>.Instance.SaveFromGutter.Level > 0)
            {
                return true;
            }
            else if (prize_line_type == "Fish" &&
                MonoBehaviourSingleton<BonusSystem>.Instance.GiantCoinRewardPrizeSpawnDistanceMultiplier.Level > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unknown group ids are ignored, so that prize is simply not counted.
    /// </summary>
    private void add_to_collection(string group_id, string item_id)
    {
        Collection collection = find_collection_by_type(group_id);

        if (collection == null)
        {
            return;
        }

        collection.modify_prize_count(item_id, 1);
    }

    /// <summary>
    /// Pairs a collection name with a position in its prefab list.
    /// </summary>
    public class PrizeIndexData
    {
        public string m_collection_name;
        public int m_item_index;
    }

    /// <summary>
    /// Imports prizes saved under the old per-index scheme, places each at its stored position and
    /// angles, and removes any that lie outside the bounds box. Nothing happens if the count key is
    /// absent.
    /// </summary>
    public void legacy_load()
    {
        if(!PlayerPrefs.HasKey(NUM_PRIZES_SAVED_SAVE_KEY))
        {
            return;
        }

        int num_prizes_saved = PlayerPrefs.GetInt(NUM_PRIZES_SAVED_SAVE_KEY, 0);

        // With a saved count of 3, entries 0, 1 and 2 are read.
        for (int index = 0; index < num_prizes_saved; index++)
        {
            int legacy_index_type_save_key = PlayerPrefs.GetInt(PRIZE_SET_SAVE_KEY + index, 0);
            int index_save_key = PlayerPrefs.GetInt(PRIZE_MEMBER_SAVE_KEY + index, 0);
            Collection collection_to_load = find_collection_by_legacy_index(legacy_index_type_save_key);

            // The first entry whose collection or item position can't be resolved ends the import;
            // the count key then stays and the archive step below is skipped.
            if (collection_to_load == null ||
                !collection_to_load.ItemPrefabs.is_index_valid(index_save_key))
            {
                return;
            }

            // display_only is false, so a new prize is instantiated at the spawn point and then
            // moved to the saved transform.
            var trinket = create_item(collection_to_load.PrizeLineType, collection_to_load.get_item_id_from_index(index_save_key), false);

            MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(trinket);

            Transform trinket_transform = trinket.transform;
            trinket_transform.position = new Vector3(PlayerPrefs.GetFloat(PRIZE_POS_X_SAVE_KEY + index, DEFAULT_PRIZE_AXIS_POSITION),
                                        PlayerPrefs.GetFloat(PRIZE_POS_Y_SAVE_KEY + index, DEFAULT_PRIZE_AXIS_POSITION),
                                        PlayerPrefs.GetFloat(PRIZE_POS_Z_SAVE_KEY + index, DEFAULT_PRIZE_AXIS_POSITION));

            trinket_transform.eulerAngles = new Vector3(PlayerPrefs.GetFloat(PRIZE_EULER_X_SAVE_KEY + index, DEFAULT_PRIZE_AXIS_EULER_ROTATION),
                                        PlayerPrefs.GetFloat(PRIZE_EULER_Y_SAVE_KEY + index, DEFAULT_PRIZE_AXIS_EULER_ROTATION),
                                        PlayerPrefs.GetFloat(PRIZE_EULER_Z_SAVE_KEY + index, DEFAULT_PRIZE_AXIS_EULER_ROTATION));

            // A prize saved outside the box is removed without counting toward its collection.
            destroy_if_out_of_bounds(trinket);
        }

        PlayerPrefs.SetInt(NUM_PRIZES_SAVED_ARCHIVED_SAVE_KEY, num_prizes_saved);
        PlayerPrefs.DeleteKey(NUM_PRIZES_SAVED_SAVE_KEY);
    }

    /// <summary>
    /// The bounds are inclusive: a y of exactly 1.5 stays, while 1.6 is removed without being
    /// collected.
    /// </summary>
    void destroy_if_out_of_bounds(ItemCollectable item)
    {
        Transform item_transform = item.transform;
        
        if (item_transform.position.x < OUT_OF_BOUNDS_MIN_POINT.x
            || item_transform.position.x > OUT_OF_BOUNDS_MAX_POINT.x
            || item_transform.position.y < OUT_OF_BOUNDS_MIN_POINT.y
            || item_transform.position.y > OUT_OF_BOUNDS_MAX_POINT.y
            || item_transform.position.z < OUT_OF_BOUNDS_MIN_POINT.z
            || item_transform.position.z > OUT_OF_BOUNDS_MAX_POINT.z)
        {
            remove_prize_from_play(item, false);
        }
    }

    /// <summary>
    /// Called on each spawn. On Amazon it raises the saved counter up to 2; on every other platform
    /// it sets the flag once, and later calls do nothing.
    /// </summary>
    public void track_if_has_spawned_first_prize()
    {
        if (Platforms.platform == Platform.Amazon)
        {
            if (m_has_ever_spawned_prize < HAS_SPAWNED_PRIZE_COUNT_MAX)
            {
                m_has_ever_spawned_prize++;
                PlayerPrefs.SetInt(SPAWNED_EVER_SAVE_KEY, m_has_ever_spawned_prize);
            }
        }
        else
        {
            if (m_got_prize_once == 0)
            {
                m_got_prize_once = 1;
                PlayerPrefs.SetInt(GOT_PRIZE_ONCE_SAVE_KEY, 1);
            }
        }
    }

    /// <summary>
    /// Conditional("DEBUG") removes calls unless the DEBUG symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public void unlock_all_prize_tiers_debug()
    {
        for (int index = 0; index < m_collections.Length; index++)
        {
            m_collections[index].unlock_tiers();
        }
    }

    /// <summary>
    /// Grants prizes_to_give of each of the first four item positions in every collection, or only
    /// in collections on machine_name when one is given; 3 collections with 2 per item give 24
    /// additions.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG")]
    public void give_all_prizes_debug(uint prizes_to_give = 1, string machine_name = null)
    {
        for (int col_index = 0; col_index < m_collections.Length; col_index++)
        {
            for (int prize_index = 0; prize_index < NUM_PRIZES_PER_COLLECTION; prize_index++)
            {
                for(uint prize_count = 0; prize_count < prizes_to_give; prize_count++)
                {
                    var collection = m_collections[col_index];

                    if (machine_name == null || collection.MachineName == machine_name)
                    {
                        add_to_collection(collection.PrizeLineType, collection.get_item_id_from_index(prize_index));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null if no machine is current or group_id is unknown. With display_only the prefab's
    /// own component is returned and nothing is instantiated; otherwise a new instance is created
    /// at the spawn point.
    /// </summary>
    public ItemTypePrize create_item(string group_id, string item_id, bool display_only = false)
    {
        if(!MachineProxy.HasCurrentMachine)
        {
            return null;
        }

        Collection selected_collection = find_collection_by_type(group_id);
        if (selected_collection == null)
        {
            return null;
        }

        if (!display_only)
        {
            return create_item(selected_collection.get_prefab_by_item_id(item_id));
        }
        return selected_collection.get_prefab_by_item_id(item_id).GetComponent<ItemTypePrize>();
    }

    /// <summary>
    /// Given a prefab, create another instance of the prefab at the proper trinket spawn transform.  This will not 
    /// play any fancy animations or transitions like 'spawn_trinket_from_prefab' does.  Instead, this will just create that 
    /// trinket in the middle of the room and return it to the calling code.
    /// </summary>
    public ItemTypePrize create_item(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }

        // Use the current machine trinket spawn transform
        //   and fallback to the static position if its not available.
        Transform trinketSpawnTransform = MachineProxy.CurrentMachine.get_named_transform("TrinketSpawnTransform");
        // The position comes from the machine, while the rotation keeps the prefab's own.
        Vector3 worldSpaceSpawnPosition = (trinketSpawnTransform != null) ? trinketSpawnTransform.position : DEFAULT_SPAWN_POSITION;

        Quaternion rotation = prefab.transform.rotation;

        // The instance is neither parented nor registered; callers add it to ItemStorage
        // themselves.
        GameObject copy_trinket_go = Instantiate(prefab, worldSpaceSpawnPosition, rotation) as GameObject;
        return copy_trinket_go.GetComponent<ItemTypePrize>();
    }

    /// <summary>
    /// Collection path; null, non-Prize and untagged items are ignored without any effect.
    /// </summary>
    public void collect_item(ItemCollectable item)
    {
        if (item == null)
        {
            return;
        }

        if (item.SystemId != ITEM_SYSTEM_IDENTIFIER)
        {
            return;
        }

        if (item.gameObject.tag == PRIZE_GAMEOBJECT_TAG)
        {
            process_prize_collected(item);
        }
    }

    /// <summary>
    /// Gutter path, with the same filters as collect_item.
    /// </summary>
    public void gutter_item(ItemCollectable item)
    {
        if (item == null)
        {
            return;
        }

        if (item.SystemId != ITEM_SYSTEM_IDENTIFIER)
        {
            return;
        }

        if (item.gameObject.tag == PRIZE_GAMEOBJECT_TAG)
        {
            process_guttered_prize(item);
            
        }
    }

    /// <summary>
    /// Destroys any Prize item without checking its tag, removing it from ItemStorage or raising
    /// events.
    /// </summary>
    public void discard_item(ItemCollectable item)
    {
        if (item == null)
        {
            return;
        }

        if (item.SystemId != ITEM_SYSTEM_IDENTIFIER)
        {
            return;
        }

        Destroy(item.gameObject);
    }

    private void process_rescued_prize_from_gutter(ItemCollectable prize)
    {
        process_prize_collected(prize, true);
    }

    /// <summary>
    /// XP is 5, plus the XP bonus value and one more when that value is positive; a bonus of 3
    /// gives 5 + 3 + 1 = 9. The event and OnCollection activators see the prize before it is
    /// destroyed, and XP is added last.
    /// </summary>
    private void process_prize_collected(ItemCollectable prize, bool rescued_from_gutter = false)
    {
        if (prize == null)
        {
            return;
        }

        int xp_granted = PRIZE_COLLECTION_XP;

        if (MonoBehaviourSingleton<BonusSystem>.Instance.XpBonus.Value > 0)
        {
            xp_granted += MonoBehaviourSingleton<BonusSystem>.Instance.XpBonus.Value + 1;
        }
        
        if (on_prize_collected_event != null)
        {
            on_prize_collected_event(prize, xp_granted, rescued_from_gutter);
        }

        Activator.activate_all_activators(prize, Activator.TriggerType.OnCollection);

        prize_received(prize);

        if (xp_granted > 0)
        {
            MonoBehaviourSingleton<Progression>.Instance.add_xp(xp_granted, true);
        }
    }

    /// <summary>
    /// Shake points are granted first, so a rescued prize still yields them. A rescue routes the
    /// prize to the collection path; otherwise OnGutter activators and the gutter event run, and
    /// the prize is removed without counting.
    /// </summary>
    private void process_guttered_prize(ItemCollectable item)
    {
        MonoBehaviourSingleton<ShakeSystem>.Instance.add_shake_points(SHAKE_POINTS_FOR_PRIZES, ShakeSystem.ShakePointsTransactionType.GutterPrize, item.MetricsId);
        
        if (redeemed_prize_via_recover_bonus(item))
        {
            return;
        }

        Activator.activate_all_activators(item, Activator.TriggerType.OnGutter);

        if (on_prize_guttered_event != null)
        {
            on_prize_guttered_event(item.MetricsId, SHAKE_POINTS_FOR_PRIZES, item.FTUEIndex);
        }

        remove_prize_from_play(item, false);
    }

    /// <summary>
    /// Makes a single chance roll from the save-prize-from-gutter bonus; on success the prize is
    /// collected with the rescued flag set.
    /// </summary>
    private bool redeemed_prize_via_recover_bonus(ItemCollectable prize)
    {
        if (MonoBehaviourSingleton<BonusSystem>.Instance.SavePrizeFromGutter.get_random_chance())
        {
            process_rescued_prize_from_gutter(prize);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Normal and Debug spawns pass through the puzzle counter and Normal also through FTUE.
    /// BonusItemPrizeBox keeps its spawn position, GiantCoinPrizeLineBonus gets an extra offset,
    /// and FTUE marks spawns from the FTUE sequence.
    /// </summary>
    public enum PrizeSpawnType
    {
        Normal,
        GiantCoinPrizeLineBonus,
        Debug,
        BonusItemPrizeBox,
        RewardPrizeSpawn,
        FeaturedNewPrizeLine,
        FTUE,
        FullMoonTransform,
        FullMoonTransformRevert,
        FullMoonTransformNearMiss,
        GhostHuntReward,
        SpinWheel
    }

    /// <summary>
    /// Rarity filter for random picks; NormalAndRare applies no filter.
    /// </summary>
    public enum RandomPrizeType
    {
        NormalOnly,
        RareOnly,
        NormalAndRare
    }
}

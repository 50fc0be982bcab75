/*
 * Runs a paid pick-three minigame. The player spends consumables to start a round, taps windows to
 * reveal ghosts carrying point values, and the summed points fill a tiered chest; afterwards they
 * either buy a replay with premium currency or claim the chest, which spawns coins and prizes onto
 * the machine. init must run first: it registers input, UI and dialog listeners, creates the
 * NamedValueRegistry values that the UI reads, and caches ABVariables configuration before
 * load_data restores progress from PlayerPrefs. A round flows from enable_game to display_game and
 * the start dialog, then through initiate_game, generate_ghost_values, play_ghost_shuffle, the
 * touch handlers and reveal_ghost_coroutine, and on to end_game_sequence with
 * point_increment_sequence. Winning goes through process_win and the reward UI and ends in
 * spawn_reward_coroutine. Progress is written back through save_data, and update_point_values,
 * which recomputes the tier, calls it on every run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Linq;

public class MiniGameGhostHunt : MiniGame
{
#region INTERNAL_DATA_STRUCTURES

	/// <summary>
	/// Inspector entry that ties a building animation type to a clip, its sounds and a speed.
	/// play_animation uses the first entry whose AnimationType matches, skips the animation when
	/// SpeedMultiplier is zero and uses the absolute value of a negative multiplier.
	/// </summary>
	[System.Serializable]
	private class GhostHuntBuildingAnimationData
	{
		public GhostHuntBuildingAnimationType AnimationType;
		public AnimationClip Clip;
		public Sound.SerializableSoundData[] SoundData;
		public float SpeedMultiplier = 1.0f;
	}
	
	/// <summary>
	/// Weighted choice of which value table a round draws from. init replaces each Weight with
	/// ABVariables.get_float keyed by LeanplumID, passing the inspector weight as the default, so
	/// the inspector value applies only when no remote value exists.
	/// </summary>
	[System.Serializable]
	private class WeightedValueType : IWeightedObject
	{
		[SerializeField] private float m_weight;
		[SerializeField] private string m_leanplum_id;
		
		public ValueArrayType m_array_type = ValueArrayType.Standard;
		
		public float Weight
		{ 
			get 
			{ 
				return m_weight;
			}
			set
			{
				m_weight = value;
			}
		}
		
		public string LeanplumID
		{
			// The getter adds a fixed prefix to the stored id, so reading back after a set returns
			// the prefixed key, not the value that was assigned.
			get { return "Haunted.GhostHunt.OutcomeTable."+m_leanplum_id; }
			set { m_leanplum_id = value; }
		}
	}
	
	/// <summary>
	/// One standard ghost point value with its weight. get_standard_values draws these without
	/// replacement, so each configured value appears exactly once per standard round.
	/// </summary>
	[System.Serializable]
	private class WeightedValue : IWeightedObject
	{
		public int m_ghost_value;
		[SerializeField] private float m_weight;
		[SerializeField] private string m_leanplum_id;
		
		public float Weight
		{ 
			get 
			{ 
				return m_weight;
			}
			set
			{
				m_weight = value;
			}
		}

		public string LeanplumID
		{
			get { return m_leanplum_id; }
			set { m_leanplum_id = value; }
		}
	}
	
	/// <summary>
	/// A complete prepared list of point values for one near-miss or lucky round.
	/// generate_ghost_values indexes its first NUM_SPAWN_POSITIONS entries directly, so each list
	/// must hold at least that many, and end_game_sequence takes one more value for every window
	/// left unrevealed.
	/// </summary>
	[System.Serializable]
	private class WeightedValueArray : IWeightedObject
	{
		public List<int> m_value_array;

		[SerializeField] private float m_weight;
		
		public float Weight
		{ 
			get 
			{ 
				return m_weight;
			}
			set
			{
				m_weight = value;
			}
		}
	}
	
	/// <summary>
	/// A bracket of near-miss lists. init sorts the brackets by MaxRequiredAmount in ascending
	/// order, and get_near_miss_values takes the first bracket whose limit covers the points still
	/// missing for the next tier.
	/// </summary>
	[Serializable]
	private struct PrerequisiteValueArray
	{
		public int MaxRequiredAmount;
		public List<WeightedValueArray> ValueArray;
	}
	
	/// <summary>
	/// get_value_array_type builds these names from strings with Enum.Parse, so scripted entries
	/// must match them exactly. generate_ghost_values treats any type other than NearMiss or Lucky,
	/// including Invalid, as a standard round.
	/// </summary>
	private enum ValueArrayType
	{
		Invalid = 0,
		Standard = 1,
		NearMiss = 2,
		Lucky = 3
	}
#endregion
	
	private const int INITIAL_REWARD_TIER = 1;
	/// <summary>
	/// At this tier point_increment_sequence stops adding points, update_point_values skips the
	/// next-tier lookup and end_game_sequence goes straight to the claim instead of offering a
	/// replay.
	/// </summary>
	public const int MAX_REWARD_TIER = 4;	
	public const int MAX_NUM_REWARDS = 5;
	/// <summary>
	/// Number of windows a player opens each round. The reveal that reaches this count ends the
	/// round.
	/// </summary>
	public const int WINDOW_REVEAL_LIMIT = 3;
	/// <summary>
	/// Sets the length of SpawnPositions and also how many leading queued values are dealt to
	/// reveals in their original order.
	/// </summary>
	private const int NUM_SPAWN_POSITIONS = 3;
	/// <summary>
	/// Upper bound in seconds of the random delay before each unrevealed window shakes during an
	/// idle hint, so the shakes are staggered rather than simultaneous.
	/// </summary>
	private const float IDLE_WINDOW_SHAKE_TIME_VARIANCE = 0.4f;
	
	/// <summary>
	/// Named transforms on the current machine. SpawnPositions stores them in the order center,
	/// left, right.
	/// </summary>
	private const string NAMED_TRANSFORM_GHOST_HUNT_ITEM_SPAWN_POSITION_CENTER = "GhostHuntItemSpawnTransformCenter";
	private const string NAMED_TRANSFORM_GHOST_HUNT_ITEM_SPAWN_POSITION_LEFT = "GhostHuntItemSpawnTransformLeft";
	private const string NAMED_TRANSFORM_GHOST_HUNT_ITEM_SPAWN_POSITIO_RIGHT = "GhostHuntItemSpawnTransformRight";
	
	/// <summary>
	/// Reward names are built as this key plus a tier index; tier 2, for example, reads the reward
	/// named "Tier2". A reward must exist for every tier from 0 up to MAX_REWARD_TIER.
	/// </summary>
	private const string REWARD_TIER_KEY = "Tier";
	
#region SAVE_DATA_KEYS
	/// <summary>
	/// The first four keys hold progress. The coin and reward-count keys keep rewards that were
	/// generated but not yet claimed, so a quit before claiming reloads the same rewards.
	/// </summary>
	private const string CURRENT_CONSUMABLES_SAVE_KEY = "GhostHunt::CurrentConsumables";
	private const string CURRENT_POINTS_EARNED_SAVE_KEY = "GhostHunt::CurrentPointsEarned";
	private const string TOTAL_TIMES_COMPLETED_SAVE_KEY = "GhostHunt::TotalTimesCompleted";
	private const string TIMES_PLAYED_CURRENT_GAME_SAVE_KEY = "GhostHunt::TimesPlayedCurrentGame";
	private const string GENERATED_COIN_REWARD_SAVE_KEY = "GhostHunt::GeneratedCoinReward";
	private const string GENERATED_REWARDS_AMOUNT_SAVE_KEY = "GhostHunt::GeneratedRewardsAmount";
#endregion

#region METRIC_KEYS
	/// <summary>
	/// Each key is sent with the current tier appended; claiming at tier 3, for example, reports
	/// "ClaimTier3".
	/// </summary>
	private const string CLAIM_BUTTON_TYPE_METRIC_KEY = "ClaimTier";
	private const string CLAIM_BACK_BUTTON_TYPE_METRIC_KEY = "ClaimBackTier";
	private const string REPLAY_BUTTON_TYPE_METRIC_KEY = "PlayTier";
	
	
	/// <summary>
	/// Each event starts with an empty delegate, so raising it needs no null check. The played
	/// event passes true for a round started from the start dialog and false for a bought replay.
	/// </summary>
	public static event Action<bool> on_ghost_hunt_played_event = delegate { };
	public static event Action<int> on_ghost_hunt_chest_collected_event = delegate { }; 
	public static event Action<string, bool, string> on_ghost_hunt_button_pressed_event = delegate { };
#endregion
	
	// Internal data
	[SerializeField] private List<WeightedValueType> m_array_value_types;
	/// <summary>
	/// Each entry supplies one value, so a standard round deals a permutation of these values.
	/// </summary>
	[SerializeField] private List<WeightedValue> m_standard_ghost_values;
	/// <summary>
	/// Sorted ascending in init; get_near_miss_values relies on that order.
	/// </summary>
	[SerializeField] private List<PrerequisiteValueArray> m_near_miss_ghost_values;
	[SerializeField] private List<WeightedValueArray> m_lucky_ghost_values;
	
	// Building animations
	[SerializeField] private Animation m_building_animation;
	/// <summary>
	/// Searched by play_animation. Only the first entry of each type is ever used.
	/// </summary>
	[SerializeField] private GhostHuntBuildingAnimationData[] m_building_animation_data;
	/// <summary>
	/// A near-miss round is used only when the points still missing for the next tier fall inside
	/// this inclusive range, and double points doubles both bounds. With the defaults, 80 missing
	/// points qualifies, while 10 or 200 turns the round into a standard one.
	/// </summary>
	[SerializeField] private int m_near_miss_min_required_points = 20;
	[SerializeField] private int m_near_miss_max_required_points = 125;
	
	// Resources.
	[SerializeField] private ResourceID m_game_start_dialog_resource_id;
	[SerializeField] private ResourceID m_resource_bar_resource_id;
	[SerializeField] private ResourceID m_max_tier_reached_dialog_resource_id;
	[SerializeField] private ResourceID m_cant_afford_replay_dialog_resource_id;
	
	[SerializeField] private GameObject m_tap_fx_prefab;
	[SerializeField] private Transform m_tap_fx_pool_parent;

	[SerializeField] private GhostHuntWindow[] m_game_windows;
	[SerializeField] private GhostHuntChest m_game_chest;
	
	// Building References
	[SerializeField] private GameObject m_mini_game_machine;
	[SerializeField] private GameObject m_input_blocker;

	// Ghost Hunt Sounds 
	[SerializeField] private Sound.SerializableMusicData m_background_music;

	// Animation time information.
	[SerializeField] private Vector3 m_item_spawn_force = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// All timing fields are in seconds and are passed to WaitForSeconds or
	/// GameHelper.wait_to_call.
	/// </summary>
	[SerializeField] private float m_ghost_shuffle_time = 2.5f;
	[SerializeField] private float m_final_ghost_revealed_delay = 1.0f;
	[SerializeField] private float m_post_ghost_collect_delay = 0.5f;
	[SerializeField] private float m_pre_chest_upgrade_delay = 2.0f;
	[SerializeField] private float m_post_progress_bar_update_delay = 1.0f;
	[SerializeField] private float m_respawn_ghosts_delay = 0.5f;
	[SerializeField] private float m_game_finished_delay = 2.5f; 
	[SerializeField] private float m_intro_animation_delay;
	[SerializeField] private float m_time_between_coin_spawn = 0.05f;
	[SerializeField] private float m_time_between_item_spawn = 0.25f;
	[SerializeField] private float m_lower_walls_delay = 0.5f;
	[SerializeField] private float m_tutorial_idle_time = 3.0f;

	// Properties.
	private NamedValueString m_current_consumables_display;
	private NamedValueFloat m_current_consumables_percentage;
	
	private NamedValueInt m_current_points;
	private NamedValueInt m_current_points_towards_next_tier;
	
	private NamedValueInt m_current_reward_tier;
	private NamedValueObject m_current_reward_tier_chest;
	private NamedValueString m_current_reward_coin_amount;
	private NamedValueInt m_current_reward_num_awards;
	private NamedValueString m_current_reward_rare_chance;
	
	private NamedValueObject m_next_reward_tier_chest;
	private NamedValueString m_next_reward_coin_amount;
	private NamedValueInt m_next_reward_num_awards;
	private NamedValueString m_next_reward_rare_chance;

	private NamedValueInt m_current_reward_tier_requirement;
	private NamedValueFloat m_current_reward_tier_percentage;
	
	private NamedValueBool m_double_points_available;
	private NamedValueBool m_double_points_active;
	
	private NamedValueBool m_find_ghosts_tutorial_active;
	private NamedValueInt m_double_points_cost;

	private NamedValueInt m_keep_playing_cost;

	/// <summary>
	/// Points needed for each tier step, filled from ABVariables in init. update_point_values
	/// subtracts them one after another from the total points earned.
	/// </summary>
	private int[] m_tier_requirements;

	// Data members.
	private bool m_accepting_ui_input = true;
	private GameObject m_game_start_dialog;
	private ResourceBar m_resource_bar;
	/// <summary>
	/// True from initiate_game until end_game. While it is set, hide_game does nothing and the play
	/// buttons are ignored.
	/// </summary>
	private bool m_game_running;
	/// <summary>
	/// Touches and idle hints act only while this is true, which is from start_game until end_game.
	/// </summary>
	private bool m_accepting_game_input;
	private float m_time_since_tap;
	/// <summary>
	/// The table the last round actually used, after any near-miss fallback. It is sent along with
	/// the button metrics.
	/// </summary>
	private ValueArrayType m_last_ghost_value_type;
	private int m_current_coin_reward;
	/// <summary>
	/// The first NUM_SPAWN_POSITIONS values go to the player's reveals in order. The rest are
	/// shuffled and given to the windows still closed when the round ends.
	/// </summary>
	private Queue<int> m_current_point_values_queue = new Queue<int>();
	/// <summary>
	/// Windows opened this round, in tap order. They are added before their reveal animation
	/// finishes, so the count reaches its limit at the moment of the tap.
	/// </summary>
	private List<GhostHuntWindow> m_selected_windows = new List<GhostHuntWindow>();
	/// <summary>
	/// Filled once per win by generate_rewards or by load_data. It is cleared and saved as soon as
	/// the reward spawn begins.
	/// </summary>
	private List<MiniGameRewardGhostHuntBox.RewardInfo> m_current_random_rewards = new List<MiniGameRewardGhostHuntBox.RewardInfo>();
	private Vector3[] m_spawn_positions = null;
	
	private MiniGameGhostHuntRewardUI m_reward_ui;

	// Properties.
	public int TotalTimesCompleted { get; private set; }
	public int TimesPlayedCurrentGame { get; private set; }
	
// THIS WILL BE DRIVEN DIRECTLY BY LEANPLUM!
	public int Cost { get { return ABVariables.GHOST_HUNT_COIN_COST.Value; } }
	public bool CanPlay { get { return ConsumableCount >= Cost; } }
	
	/// <summary>
	/// Built from the machine's named transforms on first access and cached. Nothing here resets
	/// the cache, so later reads return the same positions.
	/// </summary>
	private Vector3[] SpawnPositions
	{
	    get
	    {
		    if (m_spawn_positions == null)
		    {
		        m_spawn_positions = new Vector3[NUM_SPAWN_POSITIONS];
				m_spawn_positions[0] = MachineProxy.CurrentMachine.get_named_transform(NAMED_TRANSFORM_GHOST_HUNT_ITEM_SPAWN_POSITION_CENTER).position;
				m_spawn_positions[1] = MachineProxy.CurrentMachine.get_named_transform(NAMED_TRANSFORM_GHOST_HUNT_ITEM_SPAWN_POSITION_LEFT).position;
				m_spawn_positions[2] = MachineProxy.CurrentMachine.get_named_transform(NAMED_TRANSFORM_GHOST_HUNT_ITEM_SPAWN_POSITIO_RIGHT).position;
		    }
		    return m_spawn_positions;
	    }
	}

	/// <summary>
	/// These properties read and write the named values created in init and are valid only after
	/// init has run. Writing one also updates the registry entry that the UI binds to.
	/// </summary>
	public string CurrentConsumablesDisplay { get { return m_current_consumables_display.Value; } private set { m_current_consumables_display.Value = value; } }
	public float CurrentConsumablesPercentage { get { return m_current_consumables_percentage.Value; } private set { m_current_consumables_percentage.Value = value; } }
	
	// Current point display.
	public int CurrentPointsEarned { get { return m_current_points.Value; } private set { m_current_points.Value = value; } }
	public int CurrentPointsTowardsNextTier { get { return m_current_points_towards_next_tier.Value; } private set { m_current_points_towards_next_tier.Value = value; } }
	
	// Reward tier chest display.
	public int CurrentRewardTier { get { return m_current_reward_tier.Value; } private set { m_current_reward_tier.Value = value; } }
	public GameObject CurrentRewardTierChest { get { return m_current_reward_tier_chest.Value; } private set { m_current_reward_tier_chest.Value = value; } }
	public string CurrentRewardCoinAmount { get { return m_current_reward_coin_amount.Value; } private set { m_current_reward_coin_amount.Value = value; } }
	public int CurrentRewardNumAwards { get { return m_current_reward_num_awards.Value; } private set { m_current_reward_num_awards.Value = value; } }
	public string CurrentRewardRareChance { get { return m_current_reward_rare_chance.Value; } private set { m_current_reward_rare_chance.Value = value; } }
	public GameObject NextRewardTierChest { get { return m_next_reward_tier_chest.Value; } private set { m_next_reward_tier_chest.Value = value; } }
	public string NextRewardCoinAmount { get { return m_next_reward_coin_amount.Value; } private set { m_next_reward_coin_amount.Value = value; } }
	public int NextRewardNumAwards { get { return m_next_reward_num_awards.Value; } private set { m_next_reward_num_awards.Value = value; } }
	public string NextRewardRareChance { get { return m_next_reward_rare_chance.Value; } private set { m_next_reward_rare_chance.Value = value; } }
	public int CurrentRewardTierRequirement { get { return m_current_reward_tier_requirement.Value; } private set { m_current_reward_tier_requirement.Value = value; } }
	public float CurrentRewardTierPercentage { get { return m_current_reward_tier_percentage.Value; } private set { m_current_reward_tier_percentage.Value = value; } }
	
	// Double point display.
	public bool DoublePointsActive { get { return m_double_points_active.Value; } private set { m_double_points_active.Value = value; } }
	
	public bool FindGhostsTutorialActive { get { return m_find_ghosts_tutorial_active.Value; } private set { m_find_ghosts_tutorial_active.Value = value; } }
	public int DoublePointsCost { get { return m_double_points_cost.Value; } private set { m_double_points_cost.Value = value; } }

	public int KeepPlayingCost { get { return m_keep_playing_cost.Value; } private set { m_keep_playing_cost.Value = value; } }

	/// <summary>
	/// init and the static UI callbacks reach this game through Instance.
	/// </summary>
	private static SingletonObject<MiniGameGhostHunt> m_singleton_object = new SingletonObject<MiniGameGhostHunt>();
	public static MiniGameGhostHunt Instance
	{
		get { return m_singleton_object.Instance; }
		private  set { m_singleton_object.Instance = value; }
	}
	
	protected override void Awake()
	{
		// Set before base.Awake so that code running in the base class can already find the
		// instance.
		Instance = this;
		base.Awake();
	}
	
	/// <summary>
	/// The order of steps matters here. The named values must exist before load_data writes through
	/// the properties, the tier requirements must be cached before update_point_values runs, and
	/// the near-miss brackets must be sorted before any round starts.
	/// </summary>
	public override void init(Machine machine, Sound sound_manager, BonusSystem bonus_system)
	{
		base.init(machine, sound_manager, bonus_system);
		
		InputManager.OnTouchResultEvent += on_touched_event_listener;

		m_game_chest.on_anim_needs_updated_values_event += update_point_values;
		DialogShop.on_shop_dialog_closed_event += on_shop_dialog_closed_listener;
		
		MiniGameGhostHuntRewardUI.on_claim_reward_back_button_clicked_event += on_claim_reward_back_button_clicked_listener;
		MiniGameGhostHuntRewardUI.on_open_box_clicked_event += on_open_box_button_clicked_listener;
		MiniGameGhostHuntRewardUI.on_claim_rewards_clicked_event += on_claim_rewards_button_clicked_listener;
		Menus.on_after_screen_change_event += on_afer_screen_change_listener;
		
		DefaultCallbackRegistry.Instance.register_callback("MiniGameGhostHunt.OnReplayBuyButtonClicked", on_buy_replay_button_clicked);
		DefaultCallbackRegistry.Instance.register_callback("MiniGameGhostHunt.OnReplayClaimClicked", on_replay_dialog_claim_clicked);
		DefaultCallbackRegistry.Instance.register_callback("MiniGameGhostHunt.OnPlayButtonClicked", on_play_button_clicked);
		DefaultCallbackRegistry.Instance.register_callback("MiniGameGhostHunt.OnBuyDoublePointsButtonClicked", on_buy_double_points_and_play_button_clicked);
		DefaultCallbackRegistry.Instance.register_callback("MiniGameGhostHunt.OnGetMoreGemsButtonClicked", on_get_more_gems_button_clicked);
		
		// The UI finds each named value by its string key, and registering here also sets the
		// starting value.
		m_current_consumables_display = NamedValueRegistry.Root.set_string("MiniGameGhostHunt.CurrentConsumablesDisplay", string.Empty);
		m_current_consumables_percentage = NamedValueRegistry.Root.set_float("MiniGameGhostHunt.CurrentConsumablesPercentage", 0.0f);
		
		m_keep_playing_cost = NamedValueRegistry.Root.set_int("MiniGameGhostHunt.ReplayPremiumCurrencyCost", 0);
		
		m_current_points = NamedValueRegistry.Root.set_int("MiniGameGhostHunt.CurrentPointsEarned", 0);
		m_current_points_towards_next_tier = NamedValueRegistry.Root.set_int("MiniGameGhostHunt.CurrentPointsTowardsNextTier", 0);
		
		// Starting at -1 means the first update_point_values sees a tier change and fills the
		// reward display fields for tier 0.
		m_current_reward_tier = NamedValueRegistry.Root.set_int("MiniGameGhostHunt.CurrentRewardTier", -1);
		m_current_reward_tier_requirement = NamedValueRegistry.Root.set_int("MiniGameGhostHunt.CurrentRewardTierRequirement", 0);
		m_current_reward_tier_percentage = NamedValueRegistry.Root.set_float("MiniGameGhostHunt.CurrentRewardTierPercentage", 0.0f);
		
		m_double_points_available = NamedValueRegistry.Root.set_bool("MiniGameGhostHunt.DoublePointsAvailable", false);
		m_double_points_cost = NamedValueRegistry.Root.set_int("MiniGameGhostHunt.DoublePointsPremiumCurrencyCost", 0);
		m_double_points_active = NamedValueRegistry.Root.set_bool("MiniGameGhostHunt.DoublePointsActive", false);
		
		m_find_ghosts_tutorial_active = NamedValueRegistry.Root.set_bool("MiniGameGhostHunt.FindGhostsActive", false);
		
		// The current and next chest icons start from the Tier0 and Tier1 rewards until
		// update_point_values replaces them.
		m_current_reward_tier_chest = NamedValueRegistry.Root.set_object("MiniGameGhostHunt.CurrentRewardTierChest", get_reward_by_name("Tier0").RewardIconPrefab);
		m_next_reward_tier_chest = NamedValueRegistry.Root.set_object("MiniGameGhostHunt.NextRewardTierChest", get_reward_by_name("Tier1").RewardIconPrefab);
		m_current_reward_coin_amount = NamedValueRegistry.Root.set_string("MiniGameGhostHunt.CurrentRewardCoinAmount", string.Empty);
		m_current_reward_num_awards = NamedValueRegistry.Root.set_int("MiniGameGhostHunt.CurrentRewardNumAwards", 0);
		m_current_reward_rare_chance = NamedValueRegistry.Root.set_string("MiniGameGhostHunt.CurrentRewardRareChance", string.Empty);
		m_next_reward_coin_amount = NamedValueRegistry.Root.set_string("MiniGameGhostHunt.NextRewardCoinAmount", string.Empty);
		m_next_reward_num_awards = NamedValueRegistry.Root.set_int("MiniGameGhostHunt.NextRewardNumAwards", 0);
		m_next_reward_rare_chance = NamedValueRegistry.Root.set_string("MiniGameGhostHunt.NextRewardRareChance", string.Empty);

		foreach (WeightedValueType value in m_array_value_types)
		{
			value.Weight = ABVariables.get_float(value.LeanplumID, value.Weight);
		}
		
		// Override the standard weights with the configured values.
		float[] arr = ABVariables.GHOST_HUNT_GHOST_VALUE_STANDARD_WEIGHTS.Value;
		// The remote standard weights are applied only when they match the inspector list one to
		// one. A length mismatch keeps every inspector weight.
		if (arr.Length == m_standard_ghost_values.Count)
		{
			for (int i = 0; i < arr.Length; ++i)
			{
				m_standard_ghost_values[i].Weight = arr[i];
			}
		}

		// Cache the tier requirements values for future use.
		m_tier_requirements = new int[ABVariables.GHOST_HUNT_CHEST_POINT_REQUIREMENTS.Length];
		for (int i = 0; i < m_tier_requirements.Length; ++i)
		{
			m_tier_requirements[i] = ABVariables.GHOST_HUNT_CHEST_POINT_REQUIREMENTS[i].Value;
		}

		// Cache the double point cost.
		DoublePointsCost = ABVariables.GHOST_HUNT_DOUBLE_POINTS_COSTS.Value;

		// If we have already reached level, then enable this as an option.
		if (MonoBehaviourSingleton<Progression>.Instance.CurrentLevel >= ABVariables.GHOST_HUNT_DOUBLE_POINTS_MIN_LEVEL.Value)
		{
			m_double_points_available.Value = true;
		}
		else
		{
			// Else wait for a level up.
			Progression.on_level_change_event += on_level_change_listener;
		}

		foreach (MiniGameReward reward in AvailableRewards)
		{
			MiniGameRewardGhostHuntBox box = reward.Reward as MiniGameRewardGhostHuntBox;
			if (box != null)
			{
				box.initialize();
			}
		}

		// Ascending order lets get_near_miss_values stop at the smallest bracket that covers the
		// points still needed.
		m_near_miss_ghost_values.Sort((PrerequisiteValueArray a, PrerequisiteValueArray b)=>
		                              {
				return a.MaxRequiredAmount.CompareTo(b.MaxRequiredAmount);
		});
		
		// load_data already ends in update_point_values, and that method also saves, so init
		// finishes with the display fields filled and the state written back.
		load_data();
		update_point_values();
	}
	
	public override void shutdown()
	{
	}
	
	/// <summary>
	/// Restores progress from PlayerPrefs, with 0 for any missing key. Pending rewards are read
	/// only when points were earned, and reading stops at the first index that load_from_save_data
	/// cannot restore.
	/// </summary>
	protected override void load_data()
	{
		// Load our chest data.
		ConsumableCount = PlayerPrefs.GetInt(CURRENT_CONSUMABLES_SAVE_KEY, 0);
		CurrentPointsEarned = PlayerPrefs.GetInt(CURRENT_POINTS_EARNED_SAVE_KEY, 0);
		TotalTimesCompleted = PlayerPrefs.GetInt(TOTAL_TIMES_COMPLETED_SAVE_KEY, 0);
		TimesPlayedCurrentGame = PlayerPrefs.GetInt(TIMES_PLAYED_CURRENT_GAME_SAVE_KEY, 0);

		if(CurrentPointsEarned > 0)
		{
			m_current_coin_reward = PlayerPrefs.GetInt(GENERATED_COIN_REWARD_SAVE_KEY, 0);
			int gen_rewards_count = PlayerPrefs.GetInt(GENERATED_REWARDS_AMOUNT_SAVE_KEY, 0);
			for(int i = 0;i<gen_rewards_count;i++)
			{
				// populate random rewards from PlayerPrefs
				var reward = MiniGameRewardGhostHuntBox.RewardInfo.load_from_save_data(i);
				if(reward == null)
				{
					break;
				}
				
				m_current_random_rewards.Add(reward);
			}
		}
		
		
		// Update consumables
		CurrentConsumablesDisplay = string.Format("{0}/{1}", ConsumableCount, Cost);
		// Cost comes from ABVariables. If it is 0, this float division gives Infinity, or NaN when
		// the count is also 0.
		CurrentConsumablesPercentage = (float)ConsumableCount/(float)Cost;
		
		// Update point values
		update_point_values();
	}
	
	/// <summary>
	/// Writes the whole state each time. The reward count and the rewards saved by index match the
	/// loop in load_data, so a shorter list on the next save makes load_data read fewer entries.
	/// </summary>
	protected override void save_data()
	{
		// Save our chest data.
		PlayerPrefs.SetInt(CURRENT_CONSUMABLES_SAVE_KEY, ConsumableCount);
		PlayerPrefs.SetInt(CURRENT_POINTS_EARNED_SAVE_KEY, CurrentPointsEarned);
		PlayerPrefs.SetInt(TOTAL_TIMES_COMPLETED_SAVE_KEY, TotalTimesCompleted);
		PlayerPrefs.SetInt(TIMES_PLAYED_CURRENT_GAME_SAVE_KEY, TimesPlayedCurrentGame);
		
		PlayerPrefs.SetInt(GENERATED_COIN_REWARD_SAVE_KEY, m_current_coin_reward);
		PlayerPrefs.SetInt(GENERATED_REWARDS_AMOUNT_SAVE_KEY, m_current_random_rewards.Count);
		for(int i = 0; i< m_current_random_rewards.Count;i++)
		{	
			if(m_current_random_rewards.Count > i)
			{
				m_current_random_rewards[i].save_reward_data(i);
			}
		}
	}
	
	/// <summary>
	/// After the base class adds the consumables, the counter and the fill bar are refreshed. With
	/// 3 held and a cost of 5, for example, they show "3/5" and 0.6.
	/// </summary>
	public override void award_consumable(int num_awarded)
	{
		base.award_consumable(num_awarded);
		
		// Update consumable displays.
		CurrentConsumablesDisplay = string.Format("{0}/{1}", ConsumableCount, Cost);
		CurrentConsumablesPercentage = (float)ConsumableCount/(float)Cost;
	}
	
	/// <summary>
	/// Shows the game only when autodrop is off, the player can pay, the game is not already
	/// showing and the main screen is active. Otherwise the call does nothing.
	/// </summary>
	public override void enable_game()
	{
		// Guard against turning on while disabled or consumables effects forcing the game on.
		if (MachineProxy.CurrentMachine.IsAutodropOn)
		{
			return;
		}
		
		// If we cannot replay, then disable this game.
		if (!CanPlay)
		{
			return;
		}
		
		if (!IsGameShowing && Menus.CurrentScreen == ScreenType.Main)
		{
			IsGameShowing = true;
			display_game();
		}
	}
	
	/// <summary>
	/// Locks the screen, hides the HUD, pauses the machine and blocks input. It then chains delayed
	/// steps: the intro delay, the building intro, music with the chest spawn and finally the start
	/// dialog. Each step waits for the length returned by the step before it, and the building
	/// animation returns 0 when none is configured.
	/// </summary>
	protected override void display_game()
	{	
		// Lock down the screen.
		Menus.ScreenLocked = true;
		MonoBehaviourSingleton<RateUsSystem>.Instance.IsEnabled = false;
		
		MonoBehaviourSingleton<HUDManager>.Instance.hide_hud();
		MachineProxy.CurrentMachine.activate_flush_surface(true);
		MonoBehaviourSingleton<ShakeSystem>.Instance.ShakeEnabled = false;
		MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.disable_banner();
		MachineProxy.CurrentMachine.pause(true);
		
		if(null != m_input_blocker)
		{
			m_input_blocker.SetActive(true);
		}
		
		MonoBehaviourSingleton<Sound>.Instance.stop_all_sound_fx();
		
		GameHelper.wait_to_call(this, ()=>{
			float anim_length = play_animation(GhostHuntBuildingAnimationType.Intro);
			GameHelper.wait_to_call(this, ()=>
			{	
				MonoBehaviourSingleton<Sound>.Instance.play_music(m_background_music);
				float length = m_game_chest.play_animation(GhostHuntChestAnimationType.Spawn);
				GameHelper.wait_to_call(this, ()=>
				{
					// UI input opens only once the start dialog is up, so its buttons are the
					// first input accepted.
					m_accepting_ui_input = true;		
					m_game_start_dialog = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_game_start_dialog_resource_id, null);
					
				}, length);
			}, anim_length);
		}, m_intro_animation_delay);
	}
	
	/// <summary>
	/// Does nothing unless the player can pay. It then deducts the cost, resets the windows and the
	/// rewards from the last win, refreshes the tier values, deals the ghost values and starts the
	/// shuffle. Game input stays off until the shuffle ends.
	/// </summary>
	protected override void initiate_game()
	{
		if (!CanPlay)
		{
			return;
		}
		
		// Decrement our cost.
		ConsumableCount -= Cost;
		
		// Update consumable displays.
		CurrentConsumablesDisplay = string.Format("{0}/{1}", ConsumableCount, Cost);
		CurrentConsumablesPercentage = (float)ConsumableCount/(float)Cost;
		
		m_selected_windows.Clear();
		// Reset window data.
		m_game_running = true;

		foreach (GhostHuntWindow window in m_game_windows)
		{
			window.reset();
		}
		
		// Clear Random values
		m_current_coin_reward = 0;
		m_current_random_rewards.Clear();
		
		// This has to run before generate_ghost_values, because the near-miss check reads
		// CurrentRewardTierRequirement and CurrentPointsTowardsNextTier.
		update_point_values();

		// Generate our values.
		generate_ghost_values();
		StartCoroutine(play_ghost_shuffle());
	}
	
	/// <summary>
	/// Every window shuffles for the same time as the building animation. Input is turned on only
	/// through start_game once the wait is over.
	/// </summary>
	IEnumerator play_ghost_shuffle()
	{
		foreach (GhostHuntWindow window in m_game_windows)
		{
			window.start_shuffle(m_ghost_shuffle_time);
		}
		
		play_animation(GhostHuntBuildingAnimationType.Shuffle);
		yield return new WaitForSeconds(m_ghost_shuffle_time);
		
		play_animation(GhostHuntBuildingAnimationType.Idle);
		start_game();
	}
	
	/// <summary>
	/// Picks a table, falls back from near miss to standard when the points still missing are out
	/// of range, and fills the queue. Take a requirement of 200 with 120 points already earned: 80
	/// are missing, which lies within [20,125], so the near-miss round stays. Under double points
	/// the range becomes [40,250].
	/// </summary>
	void generate_ghost_values()
	{
		ValueArrayType type = get_value_array_type();
		
		// Check if our near miss values will be available.
		if (type == ValueArrayType.NearMiss)
		{
			int remaining_points = CurrentRewardTierRequirement - CurrentPointsTowardsNextTier;
			int min = m_near_miss_min_required_points;
			int max = m_near_miss_max_required_points;
			
			// With double points active, the required range is doubled.
			if (DoublePointsActive)
			{
				min *= 2;
				max *= 2;
			}
			
			if (!MathHelper.within_inclusive(remaining_points, min, max))
			{
				// if near miss not available just use tier instead of near miss
				type = ValueArrayType.Standard;
			}
		}
		
		List<int> point_values;
		if (type == ValueArrayType.NearMiss)
		{
			point_values = new List<int>(get_near_miss_values());
		}
		else if (type == ValueArrayType.Lucky)
		{
			point_values = new List<int>(get_lucky_values());
		}
		else
		{
			point_values = new List<int>(get_standard_values());
		}
		
		m_last_ghost_value_type = type;

		// The first NUM_SPAWN_POSITIONS values are queued in the order the table gives them, so
		// the player's three reveals get exactly those values.
		m_current_point_values_queue.Clear();
		for (int i = 0; i < NUM_SPAWN_POSITIONS; ++i)
		{
			m_current_point_values_queue.Enqueue(point_values[i]);
		}

		point_values.RemoveRange(0, NUM_SPAWN_POSITIONS);

		// Each pass queues a random slot from the first count entries and refills that slot with
		// the entry at count, so every leftover value is queued exactly once. For [a,b,c], picking
		// 0 and then 0 queues a, then c, then b. The last pass calls Random.Range(0,0), which
		// returns 0.
		int count = point_values.Count;
		while (count > 0)
		{
			count--;
			int rand = UnityEngine.Random.Range(0, count);
			m_current_point_values_queue.Enqueue(point_values[rand]);
			point_values[rand] = point_values[count];
		}
	}
	
	/// <summary>
	/// For the first few completions, a scripted sequence sets the table: TotalTimesCompleted picks
	/// the row and TimesPlayedCurrentGame picks the entry. With a row of ["Lucky","NearMiss"] on
	/// the second play of a game, NearMiss is used. Rows that run out, and entries that cannot be
	/// parsed, fall back to a weighted random pick.
	/// </summary>
	private ValueArrayType get_value_array_type()
	{
		// Check if we are doing an intro time play through.
		if (TotalTimesCompleted < ABVariables.GHOST_HUNT_INITIAL_GHOST_VALUES.Length)
		{
			string[] values = ABVariables.GHOST_HUNT_INITIAL_GHOST_VALUES[TotalTimesCompleted].Value;
			if (TimesPlayedCurrentGame < values.Length)
			{
				try
				{
					return (ValueArrayType)Enum.Parse(typeof(ValueArrayType), values[TimesPlayedCurrentGame]);
				}
				catch (Exception)
				{
					// Unparsable entry, fall back to the standard method.
				}
			}
		}
		
		// Else use the standard method.
		return WeightedObjectHelper.get_random_weighted_entry(m_array_value_types).m_array_type;
	}
	
	/// <summary>
	/// Weighted draw without replacement from a copy of the list, so the inspector list is left
	/// unchanged. Every value comes out once, and heavier values tend to come first, which makes
	/// them more likely to land among the three revealed values.
	/// </summary>
	private List<int> get_standard_values()
	{
		List<WeightedValue> temp_values = new List<WeightedValue>(m_standard_ghost_values);
		List<int> values = new List<int>();

		while (temp_values.Count > 0)
		{
			WeightedValue value = WeightedObjectHelper.get_random_weighted_entry(temp_values);
			temp_values.Remove(value);
			values.Add(value.m_ghost_value);
		}

		return values;
	}
	
	/// <summary>
	/// The last, widest bracket is the default. Otherwise the first bracket whose limit (doubled
	/// under double points) is at least the points still missing is chosen. With limits 50, 100 and
	/// 150 and 80 points missing, the 100 bracket wins, and 200 missing falls through to the 150
	/// bracket. An empty bracket falls back to a random one.
	/// </summary>
	private List<int> get_near_miss_values()
	{
		List<PrerequisiteValueArray> arr = m_near_miss_ghost_values;
		int remaining_points = (CurrentRewardTierRequirement - CurrentPointsTowardsNextTier);
		List<WeightedValueArray> values = arr[arr.Count-1].ValueArray;
		for (int i = 0; i < arr.Count; ++i)
		{
			int max_required = arr[i].MaxRequiredAmount;
			if (DoublePointsActive)
			{
				max_required *= 2;
			}
			
			if (remaining_points <= max_required)
			{
				values = arr[i].ValueArray;
				break;
			}
		}

		// If nothing is there just pick a random array.
		if (values.Count == 0)
		{
			values = arr[UnityEngine.Random.Range(0, arr.Count)].ValueArray;
		}
		
		return WeightedObjectHelper.get_random_weighted_entry(values).m_value_array;
	}
	
	private List<int> get_lucky_values()
	{
		return WeightedObjectHelper.get_random_weighted_entry(m_lucky_ghost_values).m_value_array;
	}
	
	private void start_game()
	{
		m_accepting_game_input = true;
		FindGhostsTutorialActive = true;
	}
	
	/// <summary>
	/// Raising TimesPlayedCurrentGame moves the scripted sequence in get_value_array_type one entry
	/// forward for the next replay.
	/// </summary>
	protected override void end_game()
	{
		m_game_running = false;
		m_accepting_game_input = false;
		reset_time_since_tap();

		// Update how we progress with replay values.
		TimesPlayedCurrentGame++;
		
		StartCoroutine(end_game_sequence());
	}
	
	/// <summary>
	/// Waits for the longest collect animation, adds up the revealed values and animates the tier
	/// progress. It then opens the unrevealed windows with the leftover queued values and respawns
	/// the ghosts. At the top tier it goes straight to the claim; otherwise it shows the replay
	/// options and a resource bar.
	/// </summary>
	IEnumerator end_game_sequence()
	{
		float delay = 0.0f;
		foreach (GhostHuntWindow window in m_selected_windows)
		{
			float window_delay = window.play_animation(GhostHuntWindowAnimationType.WindowGhostCollect, true, true);
			if (window_delay > delay)
			{
				delay = window_delay;
			}
		}
		play_animation(GhostHuntBuildingAnimationType.Collect);
		yield return new WaitForSeconds(delay + m_post_ghost_collect_delay);
		
		int points = 0;
		foreach (GhostHuntWindow window in m_selected_windows)
		{
			points += window.GhostValue;
		}
		
		yield return StartCoroutine(point_increment_sequence(points));
		
		// Remove our unused ghosts and open our windows for bonus viewing.
		foreach (GhostHuntWindow window in m_game_windows)
		{
			if (!window.IsRevealed)
			{
				// Each window still closed takes the next queued value, so the queue must hold at
				// least one value for every such window.
				window.set_ghost_value(m_current_point_values_queue.Dequeue(), DoublePointsActive);
				window.open_and_show_ghost_from_miss();
			}
		}
		yield return new WaitForSeconds(m_respawn_ghosts_delay);
		
		// Have ghosts spawn again!
		foreach (GhostHuntWindow window in m_game_windows)
		{
			window.spawn_ghost();
		}
		yield return new WaitForSeconds(m_game_finished_delay);

		// The top tier cannot be raised any further, so no replay is offered and the claim dialog
		// opens on its own.
		if (CurrentRewardTier == MAX_REWARD_TIER)
		{
			float animation_length = m_game_chest.play_animation(GhostHuntChestAnimationType.MaxTierClaim);
			GameHelper.wait_to_call(this, ()=>
			{
				process_win();
				m_game_chest.play_animation(GhostHuntChestAnimationType.ChestIdle);
				
			}, animation_length);
		}
		else
		{
			// Allow player to 'Keep Playing'.
			delay = m_game_chest.play_animation(GhostHuntChestAnimationType.DisplayReplayOptions);
			m_resource_bar = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_resource_bar_resource_id, UICamera.mainCamera.transform, true).GetComponent<ResourceBar>();
			GameHelper.wait_to_call(this, ()=>
			{
				m_accepting_ui_input = true;
				MonoBehaviourSingleton<HauntedTutorialManager>.Instance.try_show_ghost_hunt_keep_playing_tutorial();
				
			}, delay);
		}
	}
	
	/// <summary>
	/// Fills the bar one tier at a time. With a requirement of 100, 70 already earned and 50 new
	/// points, 30 complete the tier and 20 carry over. This loop never changes the tier itself;
	/// update_point_values recomputes it, and init subscribes that method to the chest's
	/// on_anim_needs_updated_values_event.
	/// </summary>
	IEnumerator point_increment_sequence(int points)
	{
		int remaining_points = points;
		while (CurrentPointsTowardsNextTier + remaining_points >= CurrentRewardTierRequirement && CurrentRewardTier != MAX_REWARD_TIER)
		{
			int partial_points = CurrentRewardTierRequirement - CurrentPointsTowardsNextTier;
			remaining_points -= partial_points;
			
			CurrentPointsEarned += partial_points;
			CurrentPointsTowardsNextTier = CurrentRewardTierRequirement;
			if (CurrentRewardTierRequirement > 0)
			{
				// The bar is shown full before the chest upgrade animation plays.
				CurrentRewardTierPercentage = System.Math.Min(100.0f, CurrentPointsTowardsNextTier / (float)CurrentRewardTierRequirement * 100.0f);
			}

			yield return new WaitForSeconds(m_pre_chest_upgrade_delay);
			
			float chest_level_length = m_game_chest.play_animation(GhostHuntChestAnimationType.IncreaseLevel);
			yield return new WaitForSeconds(chest_level_length);
		}
		
		// At the top tier any leftover points are dropped, so CurrentPointsEarned stops growing.
		if (CurrentRewardTier != MAX_REWARD_TIER)
		{
			CurrentPointsEarned += remaining_points;
			update_point_values();
		}
		yield return new WaitForSeconds(m_post_progress_bar_update_delay);
	}
	
	/// <summary>
	/// Finds the tier by subtracting each requirement in turn. With requirements [100,200,300,400]
	/// and 350 points, 100 and then 200 are taken away, leaving 50 toward tier 2's 300, which fills
	/// about 16.7%. Reaching the total of all requirements gives tier 4 and a full bar. The method
	/// ends with a save.
	/// </summary>
	public void update_point_values()
	{
		int points = CurrentPointsEarned;
		int tier = 0;
		for (; tier < m_tier_requirements.Length; ++tier)
		{
			if (points < m_tier_requirements[tier])
			{
				break;
			}
			points -= m_tier_requirements[tier];
		}
		
		
		// We changed tiers update values.
		if (CurrentRewardTier != tier)
		{
			// The reward fields are refreshed only when the tier changes, which avoids reading the
			// rewards again on every point update.
			MiniGameReward reward = get_reward_by_name(REWARD_TIER_KEY + tier);
			CurrentRewardTierChest = reward.RewardIconPrefab;

			MiniGameRewardGhostHuntBox box = reward.Reward as MiniGameRewardGhostHuntBox;
			CurrentRewardCoinAmount = box.CoinRewardMinAmount + " - " + box.CoinRewardMaxAmount;
			CurrentRewardNumAwards = box.NumRewards;
			CurrentRewardRareChance = box.RareChanceText;

			if (tier != MAX_REWARD_TIER)
			{
				reward = get_reward_by_name(REWARD_TIER_KEY + (tier + 1));
				NextRewardTierChest = reward.RewardIconPrefab;

				box = reward.Reward as MiniGameRewardGhostHuntBox;
				NextRewardCoinAmount = box.CoinRewardMinAmount + " - " + box.CoinRewardMaxAmount;
				NextRewardNumAwards = box.NumRewards;
				NextRewardRareChance = box.RareChanceText;
			}
		}
		CurrentRewardTier = tier;

		
		if (tier < m_tier_requirements.Length)
		{
			CurrentPointsTowardsNextTier = points;
			CurrentRewardTierRequirement = m_tier_requirements[tier];
			if (CurrentRewardTierRequirement > 0)
			{
				CurrentRewardTierPercentage = System.Math.Min(100.0f, CurrentPointsTowardsNextTier / (float)CurrentRewardTierRequirement * 100.0f);
			}
		}
		else
		{
			// Past the last requirement there is nothing left to fill, so the bar is pinned at
			// full using the last requirement value.
			CurrentPointsTowardsNextTier = CurrentRewardTierRequirement;
			CurrentRewardTierPercentage = 100.0f;
		}

		// The keep-playing cost is indexed by tier, so GHOST_HUNT_KEEP_PLAYING_COSTS needs an
		// entry for every tier below MAX_REWARD_TIER.
		if (CurrentRewardTier < MAX_REWARD_TIER)
		{
			KeepPlayingCost = ABVariables.GHOST_HUNT_KEEP_PLAYING_COSTS[CurrentRewardTier].Value;
		}

		save_data();
	}
	
	/// <summary>
	/// Requests made while a round is running are dropped instead of deferred.
	/// </summary>
	public override void hide_game()
	{
		if (!m_game_running)
		{
			hide_game_internal();
		}
	}
	
	protected override void hide_game_internal()
	{		
		play_animation(GhostHuntBuildingAnimationType.Outro);
		
		// Hide the mini game machine.
		m_mini_game_machine.SetActive(false);
	}
	
	/// <summary>
	/// Shows the machine again without the intro sequence, for returning from the claim dialog.
	/// </summary>
	private void show_game_immediate()
	{
		m_mini_game_machine.SetActive(true);
		IsGameShowing = true;
	}

	/// <summary>
	/// Goes back to the claim for a win that was never collected. It locks the screen the same way
	/// display_game does and then plays the return animation before process_win. Rewards loaded by
	/// load_data are reused, so the player sees the same rewards after a restart.
	/// </summary>
	public void resume_play_from_quit()
	{
		// Nothing to resume if no points were earned.
		if(CurrentPointsEarned <= 0 )
		{
			return;
		}
		
		// Update point values
		update_point_values();
		
		// Lock down the screen.
		Menus.ScreenLocked = true;
		MonoBehaviourSingleton<RateUsSystem>.Instance.IsEnabled = false;
		
		MonoBehaviourSingleton<HUDManager>.Instance.hide_hud();
		MachineProxy.CurrentMachine.activate_flush_surface(true);
		MonoBehaviourSingleton<ShakeSystem>.Instance.ShakeEnabled = false;
		MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.disable_banner();
		MachineProxy.CurrentMachine.pause(true);
		
		if(null != m_input_blocker)
		{
			m_input_blocker.SetActive(true);
		}
		
		// show our gold chest
		IsGameShowing = true;
		float anim_length = m_game_chest.play_animation(GhostHuntChestAnimationType.ReturnClaim);
		GameHelper.wait_to_call(this, ()=>{
			process_win();
			m_game_chest.play_animation(GhostHuntChestAnimationType.ChestIdle);
		}, anim_length );

	}

	/// <summary>
	/// Rewards are generated and saved only when none are pending, so reopening the claim shows the
	/// same coins and items rather than rolling new ones.
	/// </summary>
	private void process_win()
	{
		// Don't spawn coins or anything else if no points earned.
		if(CurrentPointsEarned > 0)
		{
			if(m_current_random_rewards.Count == 0)
			{
				generate_rewards();
				save_data();
			}
			
			m_reward_ui = MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_max_tier_reached_dialog_resource_id).GetComponent<MiniGameGhostHuntRewardUI>();
			m_reward_ui.set_values(CurrentRewardTier, m_current_coin_reward, m_current_random_rewards);
		}
		
	}
	
	/// <summary>
	/// Rolls the chest for the current tier and appends the result to the pending list. Callers
	/// call it only when that list is empty.
	/// </summary>
	private void generate_rewards()
	{
		MiniGameReward reward = get_reward_by_name(REWARD_TIER_KEY + CurrentRewardTier);
		MiniGameRewardGhostHuntBox box = reward.Reward as MiniGameRewardGhostHuntBox;

		List<MiniGameRewardGhostHuntBox.RewardInfo> rewards = box.calculate_rewards();
		m_current_coin_reward = box.CoinRewardAmount;
		foreach (MiniGameRewardGhostHuntBox.RewardInfo reward_info in rewards)
		{
			m_current_random_rewards.Add(reward_info);
		}
	}

	/// <summary>
	/// Copies the pending rewards and clears them before anything spawns, then saves, so the
	/// rewards cannot be spawned twice. Coins come first, one every m_time_between_coin_spawn
	/// seconds; 40 coins at 0.05 s, for example, take 2 s. Prizes follow, and then the screen lock,
	/// HUD and effects are restored.
	/// </summary>
	public IEnumerator spawn_reward_coroutine()
	{
		// Re-enable the ad banner.
		MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.enable_banner(true);
		
		MachineProxy.CurrentMachine.pause(false);
		
		MonoBehaviourSingleton<HauntedMachineAnimation>.Instance.play_effects(HauntedMachineEffectsType.GhostHuntRewardSequence);
		MonoBehaviourSingleton<Sound>.Instance.play_sfx_looping(Sound.SoundFX.GhostHuntRewardSequence);
		
		// Spawn our coins!
		int coins = m_current_coin_reward;
		List<MiniGameRewardGhostHuntBox.RewardInfo> rewards = new List<MiniGameRewardGhostHuntBox.RewardInfo>(m_current_random_rewards);
		
		// Clear values in case of interruption.
		m_current_coin_reward = 0;
		m_current_random_rewards.Clear();
		save_data();
		
		// Spawn the default spin amount of coins.
		GameObject default_coin_prefab = MachineProxy.CurrentMachine.get_default_coin_prefab();
		ItemCollectable collectable = null;
		if(default_coin_prefab != null)
		{
			for (int i = 0; i < coins; i++)
			{
				yield return new WaitForSeconds(m_time_between_coin_spawn);
				
				// Each coin appears at a random one of the three spawn positions and is pushed by
				// m_item_spawn_force.
				collectable = Coin.spawn(default_coin_prefab, SpawnPositions.get_random_entry(), Quaternion.Euler(MathHelper.VECTOR3_ZERO), Coin.CoinSpawnType.GhostHuntReward).GetComponent<ItemCollectable>();
				collectable.GetComponent<Rigidbody>().AddForce(m_item_spawn_force);
			}
		}
		
		
		CollectionsManager collectPrizeManager = MonoBehaviourSingleton<CollectionsManager>.Instance;
		
		// Spawn our random rewards
		for (int i = 0; i < rewards.Count; ++i)
		{
			yield return new WaitForSeconds(m_time_between_item_spawn);	
			
			// Prizes are spawned through CollectionsManager, which chooses their position, while
			// coin rewards use the spawn positions. Each reward is spawned NumToSpawn times.
			for (int j = 0; j < rewards[i].NumToSpawn; ++j)
			{
				ItemTypePrize item_type = rewards[i].Reward as ItemTypePrize;
				if (item_type != null)
				{
					collectable = collectPrizeManager.spawn_specific_prize(item_type.GroupId, item_type.ItemId, CollectionsManager.PrizeSpawnType.GhostHuntReward).GetComponent<ItemCollectable>();
				}
				else
				{
					Coin coin = rewards[i].Reward as Coin;
					if (coin != null)
					{
						collectable = Coin.spawn(rewards[i].Reward.gameObject, SpawnPositions.get_random_entry(), Quaternion.Euler(MathHelper.VECTOR3_ZERO), Coin.CoinSpawnType.GhostHuntReward).GetComponent<ItemCollectable>();
					}
				}
				collectable.GetComponent<Rigidbody>().AddForce(m_item_spawn_force);
			}
		}
		yield return new WaitForSeconds(m_lower_walls_delay);	
		
		MachineProxy.CurrentMachine.activate_flush_surface(false);
		if(null != m_input_blocker)
		{
			m_input_blocker.SetActive(false);
		}
		
		// Remove the screen lock.
		Menus.ScreenLocked = false;
		MonoBehaviourSingleton<RateUsSystem>.Instance.IsEnabled = true;
		MonoBehaviourSingleton<ShakeSystem>.Instance.ShakeEnabled = true;
		
		MonoBehaviourSingleton<HUDManager>.Instance.show_hud();
		
		MonoBehaviourSingleton<Sound>.Instance.stop_sfx_looping(Sound.SoundFX.GhostHuntRewardSequence, true);
		MonoBehaviourSingleton<HauntedMachineAnimation>.Instance.stop_effects(HauntedMachineEffectsType.GhostHuntRewardSequence);
	}

	/// <summary>
	/// Unsubscribes once the level threshold is reached, so double points are enabled only once.
	/// </summary>
	private void on_level_change_listener(int current_level, int prev_level)
	{
		if (current_level >= ABVariables.GHOST_HUNT_DOUBLE_POINTS_MIN_LEVEL.Value)
		{
			m_double_points_available.Value = true;
			Progression.on_level_change_event -= on_level_change_listener;
		}
	}
	
	/// <summary>
	/// Only the first touch result is read. On Began it shows the tap effect and shudders a closed
	/// window. On Ended it reveals a closed window while reveals remain, taunts a window whose
	/// ghost is shown, or shudders otherwise. A touch on any window resets the idle hint.
	/// </summary>
	void on_touched_event_listener(List<TouchResult> touch_results)
	{
		if (!m_accepting_game_input)
		{
			return;
		}

		// We have no additional values, so don't allow any more touching.
		if (m_current_point_values_queue.Count == 0)
		{
			return;
		}

		GameObject touched_object = touch_results[0].TouchedObject;
		
		if (touch_results[0].Phase == TouchPhase.Began)
		{
			touched_object = touch_results[0].TouchedObject;
			spawn_tap_point_fx(touch_results[0].RaycastIntersectionPosition);
			
			foreach (GhostHuntWindow window in m_game_windows)
			{
				if (window.gameObject == touched_object)
				{
					if (!window.IsRevealed)
					{
						window.play_animation(GhostHuntWindowAnimationType.WindowShudder);
					}
					
					reset_time_since_tap();
					return;
				}
			}
		}
		else if(touch_results[0].Phase == TouchPhase.Ended)
		{
			touched_object = touch_results[0].TouchedObject;
			foreach (GhostHuntWindow window in m_game_windows)
			{
				if (window.gameObject == touched_object)
				{

					// m_selected_windows grows as soon as the coroutine starts, so quick taps
					// cannot reveal more than WINDOW_REVEAL_LIMIT windows.
					if (!window.IsRevealed && m_selected_windows.Count < WINDOW_REVEAL_LIMIT)
					{
						StartCoroutine(reveal_ghost_coroutine(window));
					}
					else if (window.IsGhostShown)
					{
						window.play_animation(GhostHuntWindowAnimationType.WindowGhostTaunt);
					}
					else
					{
						window.play_animation(GhostHuntWindowAnimationType.WindowShudder);
					}
					
					reset_time_since_tap();
					return;
					
				}
			}		
		}
	}
	
	/// <summary>
	/// Takes a pooled particle effect, puts it under the pool parent at the world hit point and
	/// plays it. Without a prefab, nothing happens.
	/// </summary>
	private void spawn_tap_point_fx(Vector3 position)
	{
		if (m_tap_fx_prefab == null)
		{
			return;
		}

		ParticleSystem particle = FXPoolManager.get_fx(m_tap_fx_prefab);
		particle.transform.parent = m_tap_fx_pool_parent;
		particle.transform.position = position;
		particle.Play();
	}

	// Shows the find ghosts hint and shakes unrevealed windows if not touched for a while.
	void Update()
	{
		if(m_accepting_game_input && m_selected_windows.Count < WINDOW_REVEAL_LIMIT)
		{
			m_time_since_tap += Time.deltaTime;
			// The timer resets after each hint, so the shake repeats every m_tutorial_idle_time
			// seconds (every 3 s by default) until a window is touched or every reveal is used.
			if(m_time_since_tap >= m_tutorial_idle_time)
			{
				FindGhostsTutorialActive = true;
				m_time_since_tap = 0;
				foreach (GhostHuntWindow window in m_game_windows)
				{
					if (!window.IsRevealed)
					{
						// Copied into a local so that each delayed lambda shakes its own window
						// rather than a shared loop variable.
						var temp_window = window;
						float time = UnityEngine.Random.Range(0.0f, IDLE_WINDOW_SHAKE_TIME_VARIANCE);
						
						GameHelper.wait_to_call(this, ()=>{
							temp_window.play_animation(GhostHuntWindowAnimationType.WindowShudder);
						},time);
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides the find-ghosts hint and restarts the idle count.
	/// </summary>
	void reset_time_since_tap()
	{
		m_time_since_tap = 0.0f;
		FindGhostsTutorialActive = false;
	}

	/// <summary>
	/// Decides whether this is the last reveal and takes the value before waiting, so taps that
	/// overlap still count in tap order. Only the reveal that reaches the limit calls end_game,
	/// after the extra delay.
	/// </summary>
	IEnumerator reveal_ghost_coroutine(GhostHuntWindow window)
	{
		m_selected_windows.Add(window);
		bool is_last_ghost = (m_selected_windows.Count == WINDOW_REVEAL_LIMIT);

		window.set_ghost_value(m_current_point_values_queue.Dequeue(), DoublePointsActive);
		float anim_length = window.open_and_show_ghost_from_click();
		yield return new WaitForSeconds(anim_length);
		
		if (DoublePointsActive)
		{
			// If double points active play an additional animation.
			anim_length = window.play_animation(GhostHuntWindowAnimationType.WindowGhostDouble, true, true);
			yield return new WaitForSeconds(anim_length);
		}
		
		if (is_last_ghost)
		{
			yield return new WaitForSeconds(m_final_ghost_revealed_delay);
			end_game();
		}
	}

	/// <summary>
	/// Returns the play time in seconds, which callers use as a wait. A 2 s clip with a multiplier
	/// of 0.5 returns 4 s, and a multiplier of -2 plays at speed 2 and returns 1 s. A missing
	/// entry, a zero multiplier or a clip not on the Animation component returns 0 and plays
	/// nothing.
	/// </summary>
	public float play_animation(GhostHuntBuildingAnimationType type, bool play_sounds = true)
	{
		GhostHuntBuildingAnimationData data = m_building_animation_data.FirstOrDefault(x=>x.AnimationType == type);
		if (data == null)
		{
			return 0.0f;
		}

		if (data.SpeedMultiplier == 0.0f)
		{
			return 0.0f;
		}

		AnimationClip clip = m_building_animation.GetClip(data.Clip.name);
		if (clip == null)
		{
			return 0.0f;
		}

		float animation_speed = Mathf.Abs(data.SpeedMultiplier);
		m_building_animation[data.Clip.name].speed = animation_speed;
		m_building_animation.Play(data.Clip.name);
		
		if (play_sounds)
		{
			foreach (Sound.SerializableSoundData sound_data in data.SoundData)
			{
				if (sound_data.IsValid)
				{
					MonoBehaviourSingleton<Sound>.Instance.play_sfx(sound_data);
				}
			}
		}

		return clip.length / animation_speed;
	}

	void on_ready_for_chest_pulse_receiver()
	{
		m_game_chest.play_animation(GhostHuntChestAnimationType.ChestPulse);
	}

	/// <summary>
	/// Reacts only when the shop was opened for this game, and shows the resource bar again if it
	/// still exists, undoing on_get_more_gems_button_clicked.
	/// </summary>
	private void on_shop_dialog_closed_listener(string source)
	{
		// Make sure the source is for the ghost hunt mini game.
		if (source != Name)
		{
			return;
		}
		
		// Make sure the resource bar still exists.
		if (m_resource_bar != null)
		{
			m_resource_bar.show();
		}
	}

	/// <summary>
	/// Coming back to the main screen from another screen tries to show the game. enable_game
	/// checks its other conditions itself.
	/// </summary>
	private void on_afer_screen_change_listener(ScreenType old_screen, ScreenType new_screen, bool screen_was_forced_to_changed)
	{
		if (new_screen == ScreenType.Main && old_screen != ScreenType.Main)
		{
			if (CanPlay)
			{
				enable_game();
			}
		}
	}

	/// <summary>
	/// Starts a normal round from the start dialog unless a round is already running or UI input is
	/// locked.
	/// </summary>
	void on_play_button_clicked(int index, GameObject button)
	{
		if (m_game_running)
		{
			return;
		}

		// Make sure we can interact with our UI.
		if (!m_accepting_ui_input)
		{
			return;
		}
		
		m_accepting_ui_input = false;
		on_ghost_hunt_played_event(true);
		initiate_game();
	}
	
	/// <summary>
	/// DoublePointsActive is set before initiate_game so the near-miss range and the window values
	/// are already doubled. It stays on through replays until the claim clears it. When the player
	/// cannot pay, UI input stays open and the can't-afford dialog appears.
	/// </summary>
	void on_buy_double_points_and_play_button_clicked(int index, GameObject button)
	{
		if (m_game_running)
		{
			return;
		}
		
		// Make sure we can interact with our UI.
		if (!m_accepting_ui_input)
		{
			return;
		}
		
		// We can afford to buy the double points.
		if (MonoBehaviourSingleton<DozerDollarManager>.Instance.can_spend_dozer_dollars(DoublePointsCost))
		{
			m_accepting_ui_input = false;
			MonoBehaviourSingleton<DozerDollarManager>.Instance.spend_dozer_dollars(DoublePointsCost, DozerDollarSpendType.MiniGameConsumable, "DoublePointsGhostHunt");
			
			// Enable double points.
			DoublePointsActive = true;
			
			on_ghost_hunt_played_event(true);
			initiate_game();
			
			// Currently needed for the tutorial.
			MonoBehaviourSingleton<DialogManager>.Instance.close_parent_dialog(m_game_start_dialog);
		}
		// Open up a shop dialog that can sell gems. (The default one should be fine)
		else
		{
			MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_cant_afford_replay_dialog_resource_id);
		}
	}
	
	/// <summary>
	/// Takes the player from the replay options to the claim. The metric is sent first, then the
	/// resource bar is dismissed and process_win runs after the chest transition.
	/// </summary>
	void on_replay_dialog_claim_clicked(int index, GameObject button)
	{
		// Make sure we can interact with our UI.
		if (!m_accepting_ui_input)
		{
			return;
		}

		m_accepting_ui_input = false;
		on_ghost_hunt_button_pressed_event(CLAIM_BUTTON_TYPE_METRIC_KEY + CurrentRewardTier, DoublePointsActive, m_last_ghost_value_type.ToString());

		if (m_resource_bar != null)
		{
			m_resource_bar.dismiss();
		}
		
		// Reveal the gold chest.
		float length = m_game_chest.play_animation(GhostHuntChestAnimationType.ReplayToClaim);
		GameHelper.wait_to_call(this, ()=>
		{
			process_win();
			m_game_chest.play_animation(GhostHuntChestAnimationType.ChestIdle);
		}, length);
	}

	/// <summary>
	/// The metric is sent before the affordability check, so failed attempts are reported too. On
	/// payment, Cost consumables are awarded under the "GhostHunt" name ahead of initiate_game,
	/// which returns early unless CanPlay holds.
	/// </summary>
	void on_buy_replay_button_clicked(int index, GameObject button)
	{
		// Make sure we can interact with our UI.
		if (!m_accepting_ui_input)
		{
			return;
		}
		
		// Make sure we aren't doing other things.
		if (m_game_running)
		{
			return;
		}
		
		on_ghost_hunt_button_pressed_event(REPLAY_BUTTON_TYPE_METRIC_KEY + CurrentRewardTier, DoublePointsActive, m_last_ghost_value_type.ToString());
		
		// We can afford to buy the replay.
		if (MonoBehaviourSingleton<DozerDollarManager>.Instance.can_spend_dozer_dollars(KeepPlayingCost))
		{
			m_accepting_ui_input = false;
			MonoBehaviourSingleton<DozerDollarManager>.Instance.spend_dozer_dollars(KeepPlayingCost, DozerDollarSpendType.MiniGameConsumable, "ReplayGhostHuntTier" + CurrentRewardTier);
			
			// Award additional consumables.
			MonoBehaviourSingleton<MiniGameManager>.Instance.award_mini_game_consumable("GhostHunt", Cost);	
			
			on_ghost_hunt_played_event(false);
			
			float animation_length = m_game_chest.play_animation(GhostHuntChestAnimationType.DisplayReplayOptions);
			GameHelper.wait_to_call(this, ()=>
			{
				if (m_resource_bar != null)
				{
					m_resource_bar.dismiss();
				}
			}, animation_length);
			
			initiate_game();
		}
		// Open up a shop dialog that can sell gems. (The default one should be fine)
		else
		{
			MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_cant_afford_replay_dialog_resource_id);
		}
	}
	
	/// <summary>
	/// Plays the building outro, hides the machine and opens the chest in view.
	/// </summary>
	void on_open_box_button_clicked_listener()
	{
		hide_game_internal();
		m_game_chest.play_animation(GhostHuntChestAnimationType.OpenChest);
	}

	/// <summary>
	/// Goes back from the claim dialog to the replay options, with a new resource bar and the UI
	/// open again.
	/// </summary>
	void on_claim_reward_back_button_clicked_listener()
	{
		on_ghost_hunt_button_pressed_event(CLAIM_BACK_BUTTON_TYPE_METRIC_KEY + CurrentRewardTier, DoublePointsActive, m_last_ghost_value_type.ToString());

		show_game_immediate();
		m_resource_bar = MonoBehaviourSingleton<ResourceManager>.Instance.create(m_resource_bar_resource_id, UICamera.mainCamera.transform, true).GetComponent<ResourceBar>();
		m_game_chest.play_animation(GhostHuntChestAnimationType.ReplayToClaim, true, true);
		m_accepting_ui_input = true;
	}

	/// <summary>
	/// StartCoroutine runs spawn_reward_coroutine up to its first yield straight away, so it copies
	/// and clears the pending rewards before the progress reset below. The reset drops the points
	/// to 0, and update_point_values then brings the display back to tier 0 and saves.
	/// </summary>
	void on_claim_rewards_button_clicked_listener()
	{
		if(on_ghost_hunt_chest_collected_event != null)
		{
			on_ghost_hunt_chest_collected_event(CurrentRewardTier);
		}
		
		// Award the rewards!
		MiniGameReward reward = get_reward_by_name(REWARD_TIER_KEY + CurrentRewardTier);
		MiniGameRewardGhostHuntBox box = reward.Reward as MiniGameRewardGhostHuntBox;
		box.give_reward(0);
		
		StartCoroutine(spawn_reward_coroutine());
		
		// Update state & send player back to the machine.
		TotalTimesCompleted++;
		TimesPlayedCurrentGame = 0;
		CurrentPointsEarned = 0;
		CurrentPointsTowardsNextTier = 0;
		DoublePointsActive = false;
		update_point_values();
		save_data();
		IsGameShowing = false;
		m_game_chest.reset_chest_position();
		
		// Ensure the doors/windows are closed.
		foreach (GhostHuntWindow window in m_game_windows)
		{
			window.play_animation(GhostHuntWindowAnimationType.WindowClose, false, true);
		}
	}

	/// <summary>
	/// Hides the resource bar while the shop is open; on_shop_dialog_closed_listener shows it
	/// again.
	/// </summary>
	void on_get_more_gems_button_clicked(int index, GameObject button)
	{
		if (m_resource_bar != null)
		{
			m_resource_bar.hide();
		}
		
	}

	/// <summary>
	/// Passes the hardware back button to the reward dialog once one has been opened.
	/// </summary>
	public void on_hardware_back_button_pressed()
	{
		if(m_reward_ui != null)
		{
			m_reward_ui.on_hardware_back_button_pressed();
		}
	}
	
#region DEBUG_ONLY_FUNCTIONS
	/// <summary>
	/// The Conditional attributes keep calls to this method only in builds that define DEBUG or
	/// UNITY_EDITOR. Raising the completed count past the scripted rows makes get_value_array_type
	/// use weighted picks from then on.
	/// </summary>
	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	public void debug_skip_ftue_ghost_values()
	{
		TotalTimesCompleted = ABVariables.GHOST_HUNT_INITIAL_GHOST_VALUES.Length;
		PlayerPrefs.SetInt(TOTAL_TIMES_COMPLETED_SAVE_KEY, TotalTimesCompleted);
	}

	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	public void debug_skip_ftue_chest_reward()
	{
		foreach (MiniGameReward reward in AvailableRewards)
		{
			MiniGameRewardGhostHuntBox box = reward.Reward as MiniGameRewardGhostHuntBox;
			if (box != null)
			{
			}
		}
	}
#endregion
}

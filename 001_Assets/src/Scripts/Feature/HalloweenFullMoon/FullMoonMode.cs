using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FullMoonMode : MonoBehaviourSingleton<FullMoonMode>
{
	/// <summary>
	/// These keys are written on the before-save event and read once in load().
	/// </summary>
	private const string FULL_MOON_MODE_TIME_REMAINING_SAVE_KEY = "FullMoonMode::FullMoonModeTimeRemaining";
	private const string TOTAL_RARE_PRIZES_SPAWNED_NEAR_MISS_SAVE_KEY = "FullMoonMode::TotalRarePrizesSpawnedNearMiss";
	private const string NEAR_MISS_TIME_PURCHASE_MADE_SAVE_KEY = "FullMoonMode::NearMissTimePurchaseMade";
	private const string NEAR_MISS_TRIGGERED_THIS_SESSION_SAVE_KEY = "FullMoonMode::NearMissTriggeredThisSession";
	private const string NEAR_MISS_SPAWNED_SOMETHING_SAVE_KEY = "FullMoonMode::NearMissSpawnedSomething";
	private const string FULL_MOON_TIME_PURCHASED_SAVE_KEY = "FullMoonMode::FullMoonTimePurchased";

	public static event System.Action on_full_moon_activated_event;
	public static event System.Action<float> on_full_moon_time_purchased_event;
	public static event System.Action<ItemTypePrize> on_near_miss_rare_prize_event;

	/// <summary>
	/// These state objects are static, so every FullMoonMode shares them and they are reused on
	/// each transition.
	/// </summary>
	public static readonly Dictionary<FullMoonStateIDs, FullMoonState> STATE_CONTAINER = new Dictionary<FullMoonStateIDs, FullMoonState>()
	{
		{ FullMoonStateIDs.Starting, new FullMoonStateStarting() },
		{ FullMoonStateIDs.Ending, new FullMoonStateEnding() },
		{ FullMoonStateIDs.Active, new FullMoonStateActive() },
		{ FullMoonStateIDs.Inactive, new FullMoonStateInactive() }
	};
	/**
	 * @name Prefab Defines
	 */
	[SerializeField]
	ResourceID m_full_moon_dialog_id;
	[SerializeField]
	ResourceID m_cannot_afford_dialog_id;

	/**
	 * @name States & State Variables
	 */
	FullMoonState m_current_state;								///< Current state of the Full Moon mode
	bool m_coin_convertion_in_progress;							///< Special conversion state of only coins - also mostly triggered by machine idle states
	bool m_prize_convertion_in_progress;						///< Special conversion state of only prizes - also mostly triggered by machine idle states
	/// <summary>
	/// Set by add_full_moon_time and consumed by the next unpaused Update.
	/// </summary>
	bool m_delayed_start_transition;							///< This bool is used for delaying the start of full moon after it was activated - done to create more desynced (better) start times for play-sync.
	GameObject m_conversion_target_silver_prefab;				///< Target prefab of silver coins that this will convert into during Full Moon Mode
	GameObject m_conversion_target_gold_prefab;					///< Target prefab of gold coins that this will convert into during Full Moon Mode
	GameObject m_conversion_target_ghost_prefab;				///< Target prefab of ghost coins that this will convert into during Full Moon Mode

	/**
	 * @name Timer Variables
	 */
	[SerializeField]
	private float m_coin_transform_speed = 0.01f;				///< How often to perform transforms on start/end coin usage
	[SerializeField]
	private float m_time_between_prize_transforms = 0.5f;		///< How long to wait between each transform during  during start/end when triggering prize transforms
	[SerializeField]
	private float m_drop_distance_after_transform = 0.2f;		///< Once a new prize is spawned this is how far above the previous one it is
	public float m_low_time_warning_hud = 5.0f; 				///< This is a time in seconds that determines when the low time hud will display.

	public bool m_impulse_offer_made { get; set; }
	public bool m_rare_prize_on_field { get; private set; }		///< Track if there are any rare rarenesses of prizes on field at the moment. Used to block some of the near-miss spawn cases

	public bool m_near_miss_display_result { get; set; }		///< This bool exists to be toggled to set whether near miss results should display a status message.
	/// <summary>
	/// Persisted across sessions. Spawns raise it, and every near miss that spawns nothing lowers
	/// it, never below zero.
	/// </summary>
	int m_total_rare_prizes_spawned_near_miss = 0;				///< Track total near-miss rare prizes spawned - used to prevent too many and lags/hitches
	public NamedValueString m_full_moon_mode_time_remaining { get; set; }			///< Up to date text representation of the time remaining in full moon mode.
	public NamedValueFloat m_full_moon_mode_time_remaining_seconds { get; set; }	///< Up to date float time remaining value of how many seconds remain in full moon mode.
	public NamedValueFloat m_full_moon_mode_dialog_fill_bar { get; set; }			///< UI fill bar percentile (how full would the bar be) for the monster energy fill bar
	public NamedValueBool m_full_moon_mode_is_active { get; set; }					///< Boolean that specifies whether full moon mode is currently active
	public NamedValueBool m_full_moon_mode_max_time_is_active { get; set; }			///< Boolean that specifies if the max is currently active - max meaning previous time purchase still has another 1h+ left that would overflow HALLOWEEN_FULL_MOON_MODE_MAX_CAP_TIME
	public NamedValueBool m_full_moon_mode_badge_is_active {get; set;}				///< Boolean flag for the Full Moon HUD alert to enable the low time badge when flashing.
	public bool NearMissTriggeredThisSession { get; set; }								///< Boolean flag if it was first triggered already this session
	public bool NearMissSpawnedSomething { get; set; }									///< Boolean flag to track whether the player spawned a rare prize from the near miss previously or not
	public bool ShouldAttemptMoreTimeTutorial { get; set; }							///< This boolean triggers whether the "buy more time" dialog should throw the dialog still - It tracks whether tutorial was played or not for the feature.
	public float FullMoonModeTimeRemaining { get; set; }								///< Float representation of the time remaining in Full Moon Mode

	private List<ItemCollectable> m_sorted_list_of_coins_converted = new List<ItemCollectable>();
	private List<ItemCollectable> m_sorted_list_of_prizes_converted = new List<ItemCollectable>();
	/// <summary>
	/// Persisted. Set only when time is bought after a near miss has spawned something.
	/// </summary>
	private bool m_near_miss_time_purchase_made = false;

	/// <summary>
	/// The keys are constants, so declaring them below this dictionary still gives it the right
	/// keys when the static initializer runs.
	/// </summary>
	public static readonly Dictionary<string, bool> NEAR_MISS_DEBUG_TOGGLES = new Dictionary<string, bool>()
	{
		{ RARE_ON_FIELD_TEXT, true },
		{ NEAR_MISS_TWO_TIMES_TEXT, true },
		{ ENOUGH_GEMS_TEXT, true },
		{ NEVER_GOTTEN_RARE_TEXT, true },
		{ NO_RARES_LATELY_TEXT, true },
		{ PURCHASED_TIME_BEFORE_TEXT, true },
		{ EVER_MADE_IAP_TEXT, true },
		{ RECENT_IAP_TEXT, true }
	};
	private const string RARE_ON_FIELD_TEXT = "RareOnField";
	private const string NEAR_MISS_TWO_TIMES_TEXT = "NearMissTwoTimes";
	private const string ENOUGH_GEMS_TEXT = "EnoughGems";
	private const string NEVER_GOTTEN_RARE_TEXT = "NeverGottenRare";
	private const string NO_RARES_LATELY_TEXT = "NoRaresLately";
	private const string PURCHASED_TIME_BEFORE_TEXT = "PurchasedTimeBefore";
	private const string EVER_MADE_IAP_TEXT = "EverMadeIAP";
	private const string RECENT_IAP_TEXT = "RecentIAP";

	/**
	 * @name Utility/HUD Variables
	 */
	bool m_full_moon_mode_time_purchased = false;					///< Track if the player has purchased time anytime before
	bool m_automation_disable_active = false;						///< When toggled on programmatically via runtime command, this will block Full Moon Mode from collecting more time

	#region Initialization

	/**
	 * True while coins or prizes on the field are still being converted.
	 */
	public bool IsConversionInProgress
	{
		get
		{
			return m_coin_convertion_in_progress || m_prize_convertion_in_progress;
		}
	}

	/**
	 * Flag representing if the player has ever purchased Full Moon time.
	 * This is saved and loaded with the player prefs. Needed for the time
	 * purchase HUD appearing condition.
	 */
	public bool HasPurchasedFullMoonTime
	{
		get
		{
			return m_full_moon_mode_time_purchased;
		}
	}

	/**
	 * Registers this object as the singleton instance.
	 */
	void Awake()
	{
		// Only registers the instance. Setup waits for an external init() call.
		Instance = this;
	}

	/**
	 * This function is called externally to set up the mode in the inactive
	 * state, cache prefabs, named values and callbacks, and load saved data.
	 */
	public void init()
	{
		// Start the machine with the power off
		STATE_CONTAINER.TryGetValue(FullMoonStateIDs.Inactive, out m_current_state);

		// .. cache machine prefabs for Full Moon Mode transformation
		m_conversion_target_silver_prefab = MachineProxy.CurrentMachine.get_coin_prefab_from_type("Silver", "FullMoon");
		m_conversion_target_gold_prefab = MachineProxy.CurrentMachine.get_coin_prefab_from_type("Gold", null);
		m_conversion_target_ghost_prefab = MachineProxy.CurrentMachine.get_coin_prefab_from_type("Ghost", "FullMoon");
		
		// .. add listener for before save callback
		Main.on_before_save_event += on_before_save_listener;

		// cache up named values and values that don't need hooking up editor side
		m_full_moon_mode_is_active = NamedValueRegistry.Root.set_bool("FullMoonMode.IsModeActive", false);
		m_full_moon_mode_max_time_is_active = NamedValueRegistry.Root.set_bool("FullMoonMode.IsMaxTimeActive", false);
		m_full_moon_mode_badge_is_active = NamedValueRegistry.Root.set_bool("FullMoonMode.IsTimeLowActive", false);
		m_full_moon_mode_time_remaining = NamedValueRegistry.Root.set_string("FullMoonMode.TimeRemaining", string.Empty);
		m_full_moon_mode_time_remaining_seconds = NamedValueRegistry.Root.set_float("FullMoonMode.TimeRemainingSeconds", 0.0f);
		m_full_moon_mode_dialog_fill_bar = NamedValueRegistry.Root.set_float("FullMoonMode.DialogFillBar", 0.0f);
		NamedValueRegistry.Root.set_string("FullMoonMode.PurchasePrice", ABVariables.FULL_MOON_MODE_PREMIUM_COST.Value.ToString());
		NamedValueRegistry.Root.set_string("Haunted.FullMoon.PurchasedFullMoonModeTimeText", ABVariables.FULL_MOON_PURCHASE_TIME_TEXT.Value);

		DefaultCallbackRegistry.Instance.register_callback("FullMoonMode.on_full_moon_dialog_receiver", on_full_moon_dialog_receiver);
		DefaultCallbackRegistry.Instance.register_callback("FullMoonMode.on_click_full_moon_more_time_receiver", on_click_full_moon_more_time_receiver);
		DefaultCallbackRegistry.Instance.register_callback("FullMoonMode.on_new_coin_full_moon_check_receiver", on_new_coin_full_moon_check_receiver);
		DefaultCallbackRegistry.Instance.register_callback("FullMoonMode.on_new_prize_full_moon_check_receiver", on_new_prize_full_moon_check_receiver);

		// Loading runs last, so a state entered from here finds the prefabs, named values and
		// callbacks already set.
		load();
	}

	#endregion

	#region State Machine

	/**
	 * This function is used to search coins in the ItemStorage that are attached 
	 * to the field and put them in a list that can be used for later logic access
	 */
	public void get_items_to_convert()
	{
		m_sorted_list_of_coins_converted.Clear();
		m_sorted_list_of_prizes_converted.Clear();
		// Lists are filled only in Starting or Ending. In any other state they stay empty and both
		// coroutines finish at once.
		if (m_current_state.get_state_name() == FullMoonStateIDs.Starting)
		{
			// The rare-on-field flag is recomputed only by the Starting scan and keeps its value
			// until the next one.
			m_rare_prize_on_field = false;
			// forward conversion - collect all coins on field
			foreach (ItemCollectable item in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
			{
				if (null == item)
				{
					continue;
				}

				if (item.SystemId == "Coin" && item.GroupId == "Basic")
				{
					m_sorted_list_of_coins_converted.Add(item);
				}
				else if(item.SystemId == "Prize")
				{
					ItemTypePrize prize = item as ItemTypePrize;
					if (null != prize)
					{
						if (!prize.IsRare)
						{
							m_sorted_list_of_prizes_converted.Add(item);
						}
						else
						{
							m_rare_prize_on_field = true;
						}
					}
				}
			}
		}
		else if (m_current_state.get_state_name() == FullMoonStateIDs.Ending)
		{
			// reverse conversion - collect all coins on field
			foreach (ItemCollectable item in MonoBehaviourSingleton<ItemStorage>.Instance.CollectablesOnField)
			{
				if (null == item)
				{
					continue;
				}

				// First handle haunted halloween coins
				HauntedFullMoonCoin halloween_coin = item.GetComponent<HauntedFullMoonCoin>();
				if(null != halloween_coin)
				{
					// Ghost coins stay ghosts after the mode ends unless
					// FULL_MOON_UNTRANSFORM_GHOST_COIN is true.
					if("Ghost" == halloween_coin.GroupId && true != ABVariables.FULL_MOON_UNTRANSFORM_GHOST_COIN.Value)
					{
						continue;
					}

					m_sorted_list_of_coins_converted.Add(item);
				}
				
				HauntedItemTypePrize halloween_item = item.GetComponent<HauntedItemTypePrize>();
				// Only prizes marked by a forward conversion are reverted. Rares that were on the
				// field before Full Moon keep their rarity.
				if (null != halloween_item && halloween_item.IsFullMoonPrize)
				{
					m_sorted_list_of_prizes_converted.Add(item);
				}
			}
		}

		// Both lists are ordered by ascending z, so the coroutines sweep the field in position
		// order rather than in storage order.
		m_sorted_list_of_coins_converted.Sort((x, y) => x.transform.position.z.CompareTo(y.transform.position.z));
		m_sorted_list_of_prizes_converted.Sort((x, y) => x.transform.position.z.CompareTo(y.transform.position.z));
	}

	/**
	 * This coroutine method is ran during when the mode is starting, active
	 * and ending. The time it ticks is dependent on the state function called
	 * and all state functions delcared in the state machine use this method
	 * for their transitive animations where the screen gets darker and towards
	 * a time set by the server. Each time this functions ticks, it defines
	 * all coins on field and proceeds to convert coins on field from 
	 * Gold to Silver and back if the coins are transformed.
	 */
	public IEnumerator full_moon_coin_transform_coroutine()
	{
		// The flag is cleared only when the loop runs to its end. A coroutine that is stopped
		// early leaves IsConversionInProgress true.
		m_coin_convertion_in_progress = true;
		foreach (ItemCollectable each_coin in m_sorted_list_of_coins_converted)
		{
			// Items can be destroyed between the scan and this tick because the loop yields, so
			// stale entries are skipped.
			if (null == each_coin)
			{
				continue;
			}

			if (should_coin_convert(true))
			{
				CoinConverter.convert_coin_to_special(each_coin.gameObject, get_coin_convert_target(), true, Coin.CoinSpawnType.FullMoonTransform);
			}

			// The wait happens even when the roll fails, so the sweep always takes at least count
			// × speed. Example: 200 coins at 0.01 s take at least 2 s and never less than one
			// frame per coin.
			yield return new WaitForSeconds(m_coin_transform_speed);
		}
		m_coin_convertion_in_progress = false;
	}

	/**
	 * This coroutine method is ran during when the mode is starting, active
	 * and ending. The time it ticks is dependent on the state function called
	 * and all state functions delcared in the state machine use this method
	 * for their transitive animations where the screen gets darker and towards
	 * a time set by the server. Each time this functions ticks, it defines
	 * all prizes on field and proceeds to convert prizes on field from
	 * normal to rare and back if the prizes are transformed.
	 */
	public IEnumerator full_moon_prize_transform_coroutine()
	{
		m_prize_convertion_in_progress = true;
		foreach (ItemCollectable each_prize in m_sorted_list_of_prizes_converted)
		{
			if (null == each_prize)
			{
				continue;
			}

			if (should_prize_convert())
			{
				ItemTypePrize item_prize = each_prize as ItemTypePrize;
				if (null != item_prize)
				{
					// Bools for parameters to this conversion
					bool back_to_common = FullMoonStateIDs.Ending == m_current_state.get_state_name();

					// The forward path of convert_prize_rareness reads m_transformation_target
					// when the effect calls back. The target has to be in place before that
					// callback runs, and here it is assigned right after the effect is started.
					item_prize.play_effect_then_activate_method(PrizeEventEffectType.Transform, convert_prize_rareness, each_prize, back_to_common);

					// Only for full rare transformations we need a target set-up - back to common is taken over by halloween functions for back-conversion.
					if (!back_to_common)
					{
						// set-up the new prize that we are transforming into
						item_prize.m_transformation_target = MonoBehaviourSingleton<CollectionsManager>.Instance.get_rare_prize_prefab_for_group(item_prize.GroupId, CollectionsManager.PrizeSpawnType.FullMoonTransform);
					}
				}
			}

			yield return new WaitForSeconds(m_time_between_prize_transforms);
		}
		m_prize_convertion_in_progress = false;
	}

    /**
	 * Callback entry point for the prize effect: expects the prize to convert
	 * and whether it should be converted back to common.
	 */
	 public void convert_prize_rareness(object[] parameters)
	 {
		// The callback payload must be exactly [prize, bool]. Any other shape is ignored.
		if (2 != parameters.Length)
		{
			return;
		}

		ItemCollectable to_convert = parameters[0] as ItemCollectable;
		bool convert_to_common = System.Convert.ToBoolean(parameters[1]);
		if (null != to_convert)
		{
			convert_prize_rareness(to_convert, convert_to_common);
		}
	 }

	void convert_prize_rareness(ItemCollectable transform_this_prize, bool back_to_common)
	{
		GameObject new_prize = null;
		HauntedItemTypePrize converted = null;
		ItemTypePrize spawn_prefab = null;
		if(back_to_common)
		{
			// Only a HauntedItemTypePrize carries item_id_before_transform. Any other prize gets
			// no spawn prefab and stays as it is.
			converted = transform_this_prize as HauntedItemTypePrize;
			if(null != converted)
			{
				spawn_prefab = MonoBehaviourSingleton<CollectionsManager>.Instance.create_item(transform_this_prize.GroupId, converted.item_id_before_transform, true);
			}
		}
		else
		{
			ItemTypePrize transformed_prize = transform_this_prize as ItemTypePrize;
			if (null != transformed_prize)
			{
				if(null != transformed_prize.m_transformation_target)
				{
					spawn_prefab = transformed_prize.m_transformation_target;
					// The target is consumed so a second callback on the same prize cannot spawn
					// another copy.
					transformed_prize.m_transformation_target = null;
				}
			}
			else
			{
				spawn_prefab = MonoBehaviourSingleton<CollectionsManager>.Instance.get_rare_prize_prefab_for_group(transform_this_prize.GroupId, CollectionsManager.PrizeSpawnType.FullMoonTransform);
			}
		}
		// Play effect to signify new prize or coin show up then spawn new prize
		// they are now a HauntedItemTypePrize.cs
		if (null != spawn_prefab)
		{
			ItemCollectable spawned = spawn_specific_prize_no_announcement(spawn_prefab);
			if (null != spawned)
			{
				new_prize = spawned.gameObject;
			}
		}

		if (!back_to_common && null != new_prize)
		{
			converted = new_prize.GetComponent<HauntedItemTypePrize>();
			if (null != converted)
			{
				// Storing the original id lets the Ending scan find this prize through
				// IsFullMoonPrize and rebuild the common item from item_id_before_transform.
				converted.item_id_before_transform = transform_this_prize.ItemId;
				converted.IsFullMoonPrize = true;
			}
		}

		if (null != new_prize)
		{
			// The replacement is dropped slightly above the old position, e.g. an old y of 1.0
			// with the default 0.2 gives 1.2.
			Vector3 new_position = transform_this_prize.transform.position;
			new_position.y += m_drop_distance_after_transform;
			new_prize.transform.position = new_position;

			// now remove the old prize to make room for the new prize
			MonoBehaviourSingleton<CollectionsManager>.Instance.remove_prize_from_play(transform_this_prize, false);

			// Activate a necessary activation for this prize
			ItemTypePrize prize_just_spawned = new_prize.GetComponent<ItemTypePrize>();
			if (null != prize_just_spawned)
			{
				if (back_to_common)
				{
					Activator.activate_all_activators(prize_just_spawned, Activator.TriggerType.OnRevert);
				}
				else
				{
					Activator.activate_all_activators(prize_just_spawned, Activator.TriggerType.OnTransform);
				}
			}
		}
	}

	private ItemCollectable spawn_specific_prize_no_announcement(ItemCollectable prize_prefab)
	{
		ItemCollectable spawned_prize = null;
		// Spawned directly from the prefab's id and added to storage without going through the
		// prize announcement.
		spawned_prize = Singleton<ItemCollector>.Instance.create_item(prize_prefab.ItemCollectableID, false);
		// After create and pinned down output from the reward is gained, attempt to add it to storage
		if (null != spawned_prize)
		{
			MonoBehaviourSingleton<ItemStorage>.Instance.add_item_collectable(spawned_prize);
		}

		return spawned_prize;
	}

	bool should_coin_convert(bool currently_on_field)
	{
		float chance = ABVariables.FULL_MOON_COIN_DROP_TRANSFORM_CHANCE.Value;
		if (currently_on_field)
		{
			chance = ABVariables.FULL_MOON_COIN_FIELD_TRANSFORM_CHANCE.Value;
		}
		// In Ending every coin converts back. Otherwise coins already on the field use the field
		// chance, and new drops use the drop chance.
		return m_current_state.get_state_name() == FullMoonStateIDs.Ending || GameHelper.chance_check(chance);
	}

	bool should_prize_convert()
	{
		// The base chance and the bonus are summed before the roll, e.g. 0.10 and 0.05 roll
		// against 0.15.
		return m_current_state.get_state_name() == FullMoonStateIDs.Ending 
			|| GameHelper.chance_check(ABVariables.FULL_MOON_PRIZE_TRANSFORM_CHANCE.Value + MonoBehaviourSingleton<BonusSystem>.Instance.FullMoonRareChance.Value);
	}

	GameObject get_coin_convert_target()
	{
		// Ending always reverts to gold. Otherwise a coin becomes a ghost only if the ghost
		// prefab's prerequisites are met and its roll succeeds, and silver in every other case.
		if (m_current_state.get_state_name() == FullMoonStateIDs.Ending)
		{
			return m_conversion_target_gold_prefab;
		}
		else if(FeaturePrerequisite.are_feature_prerequisites_met(m_conversion_target_ghost_prefab.gameObject) && GameHelper.chance_check(ABVariables.FULL_MOON_COIN_TRANSFORM_TO_GHOST_CHANCE.Value))
		{
			return m_conversion_target_ghost_prefab;
		}
		return m_conversion_target_silver_prefab;
	}

	/**
	 * Called to change the current state of the mode to the parameters
	 * of the FullMoonStateIDs enums that is going to be transitioned
	 * to.
	 */
	public void transition_to_state(FullMoonStateIDs next_state)
	{
		// An unknown id is ignored and the current state stays. A transition to the same id still
		// runs end_state and begin_state again.
		if (!STATE_CONTAINER.ContainsKey(next_state))
		{
			return;
		}
		// m_current_state must already be set, which is why init picks Inactive before load can
		// transition.
		m_current_state.end_state();
		m_current_state = STATE_CONTAINER[next_state];
		m_current_state.begin_state();
	}

	/**
	 * This function is called when Full Moon Mode is triggered and its coins
	 * are attempting the Full Moon Mode conversion. This function handles
	 * all conditions for whether a rare prize could spawn INSTEAD of finishing
	 * the conversion rate. When near miss is rolled will only spawn a prize if
	 * the rare prize is still spawned before the whole transformation rate
	 * which would give it seconds of time to live. Also counterbalances some bad
	 * luck of Full Moon Mode by lessening the odds of near miss.
	 */
	public bool near_miss_prize_spawn()
	{
		// This block of code is specific toa  tutorial env - it would either spawn a rare prize or not spawn one based on an abvariable ran at select times during tutorials
		// Secondary HIVE triggered variable allows for last minute changes to whether tutorial needs to take precendece over other cases.
		if (MonoBehaviourSingleton<HauntedTutorialManager>.Instance.check_force_near_miss_tutorial())
		{
			// The tutorial force skips every blocker below, including the cap and a rare prize
			// already on the field.
			near_miss_spawn_rare_prize();

			if (Debug.isDebugBuild && m_near_miss_display_result)
			{
				StatusMessage.show_message("FMNM SUCCEEDED: tutorial force near miss abvariable true (DEBUG)");
			}
			return true;
		}

		// This block of code is to not let near miss spawn new prizes when the player has locally accumulated too many "new" prizes - possible lag source (last anniv)
		if (m_rare_prize_on_field)
		{
			// In debug builds a case runs only while its toggle is true. Release builds ignore the
			// toggles and always evaluate every case.
			if(!Debug.isDebugBuild || NEAR_MISS_DEBUG_TOGGLES[RARE_ON_FIELD_TEXT])
			{
				near_miss_spawn_nothing();
				if (Debug.isDebugBuild && m_near_miss_display_result)
				{
					StatusMessage.show_message("FMNM FAILED: too many rare prizes on the field (DEBUG)");
				}
				return false;
			}
		}
		if (m_total_rare_prizes_spawned_near_miss >= ABVariables.FULL_MOON_NEAR_MISS_SPAWN_SKIP_CAP.Value)
		{
			if(!Debug.isDebugBuild || NEAR_MISS_DEBUG_TOGGLES[NEAR_MISS_TWO_TIMES_TEXT])
			{
				near_miss_spawn_nothing();
				if (Debug.isDebugBuild && m_near_miss_display_result)
				{
					StatusMessage.show_message("FMNM FAILED: near miss spawned prizes twice before (DEBUG)");
				}
				return false;
			}
		}

		if (MonoBehaviourSingleton<DozerDollarManager>.Instance.can_spend_dozer_dollars(ABVariables.FULL_MOON_MODE_PREMIUM_COST.Value))
		{
			// Affected by variable % chance - this is the cases where the player has enough gems that we want to sometimes spawn rare prizes for their money
			if(!Debug.isDebugBuild || NEAR_MISS_DEBUG_TOGGLES[ENOUGH_GEMS_TEXT])
			{
				if (GameHelper.chance_check(ABVariables.FULL_MOON_NEAR_MISS_ENOUGH_CURRENCY.Value))
				{
					near_miss_spawn_rare_prize();
					if (Debug.isDebugBuild && m_near_miss_display_result)
					{
						StatusMessage.show_message("FMNM SUCCEEDED: has enough premium currency to buy time (DEBUG)");
					}
					return true;
				}
			}
		}
		if (0 >= Statistics.RarePrizesEverCollected)
		{
			// This case is specific to 1 day players mostly - In case the player never sees these cool prizes we will convert the other prizes here and try to hook them.
			if(!Debug.isDebugBuild || NEAR_MISS_DEBUG_TOGGLES[NEVER_GOTTEN_RARE_TEXT])
			{
				if (GameHelper.chance_check(ABVariables.FULL_MOON_NEAR_MISS_NEVER_COLLECT_CHANCE.Value))
				{
					near_miss_spawn_rare_prize();
					if (Debug.isDebugBuild && m_near_miss_display_result)
					{
						StatusMessage.show_message("FMNM SUCCEEDED: never collected a rare prize (DEBUG)");
					}
					return true;
				}
			}
		}
		if (Statistics.CoinsDroppedSinceLastRarePrize >= ABVariables.FULL_MOON_MODE_NEAR_MISS_COLLECT_DROUGHT.Value)
		{
			// This case is specific to non-one day players and is more of a convert-all case for Full Moon instead of driving to purchasing time - Tracks drought of rare prizes
			if(!Debug.isDebugBuild || NEAR_MISS_DEBUG_TOGGLES[NO_RARES_LATELY_TEXT])
			{
				if (GameHelper.chance_check(ABVariables.FULL_MOON_NEAR_MISS_COLLECT_DROUGHT_CHANCE.Value))
				{
					near_miss_spawn_rare_prize();
					if (Debug.isDebugBuild && m_near_miss_display_result)
					{
						StatusMessage.show_message("FMNM SUCCEEDED: rare prize collection drought (DEBUG)");
					}
					return true;
				}
			}
		}
		if (m_full_moon_mode_time_purchased)
		{
			// This case a is pseudo tutorial mechanic to try to convert instead of appealing to purchasing recently - something that has a tutorial that is already -> This amount of time spent mechanic
			if(!Debug.isDebugBuild || NEAR_MISS_DEBUG_TOGGLES[PURCHASED_TIME_BEFORE_TEXT])
			{
				if (GameHelper.chance_check(ABVariables.FULL_MOON_NEAR_MISS_PREMIUM_CONVERT_CHANCE.Value))
				{
					near_miss_spawn_rare_prize();
					if (Debug.isDebugBuild && m_near_miss_display_result)
					{
						StatusMessage.show_message("FMNM SUCCEEDED: purchased Full Moon time before (DEBUG)");
					}
					return true;
				}
			}
		}

		// Case where the player has made an in-app purchase further back in time than recently - appeal to play a purchased event now.
		if (0 < Statistics.PurchasesCompletedLifetime)
		{
			if(!Debug.isDebugBuild || NEAR_MISS_DEBUG_TOGGLES[EVER_MADE_IAP_TEXT])
			{
				if (GameHelper.chance_check(ABVariables.FULL_MOON_NEAR_MISS_IAP_CONVERT_CHANCE.Value))
				{
					near_miss_spawn_rare_prize();
					if (Debug.isDebugBuild && m_near_miss_display_result)
					{
						StatusMessage.show_message("FMNM SUCCEEDED: made an IAP before (DEBUG)");
					}
					return true;
				}
			}
		}

		// Case where the player has made an in-app purchase recently - appeal to play a purchased event now.
		if ((DateTime.Now - Statistics.TimeLastIAPWasMade).TotalSeconds < ABVariables.FULL_MOON_NEAR_MISS_LAST_IAP_MADE_TIME.Value)
		{
			if(!Debug.isDebugBuild || NEAR_MISS_DEBUG_TOGGLES[RECENT_IAP_TEXT])
			{
				if (GameHelper.chance_check(ABVariables.FULL_MOON_NEAR_MISS_IAP_RECENT_CONVERT_CHANCE.Value))
				{
					near_miss_spawn_rare_prize();
					if (Debug.isDebugBuild && m_near_miss_display_result)
					{
						StatusMessage.show_message("FMNM SUCCEEDED: recently made an IAP (DEBUG)");
					}
					return true;
				}
			}
		}

		if (Debug.isDebugBuild && m_near_miss_display_result)
		{
			StatusMessage.show_message("FMNM FAILED: bad random number luck (DEBUG)");
		}

		near_miss_spawn_nothing();
		return false;
	}

	/**
	 * This function is called to spawn a rare prize during near miss spawn behavior
	 */
	private void near_miss_spawn_rare_prize()
	{
		// Spawn a modified reward for the machine to emit during the near miss
		GameObject prize_object = MonoBehaviourSingleton<CollectionsManager>.Instance.spawn_random_prize(
			MachineProxy.CurrentMachineIdentifier,
			CollectionsManager.PrizeSpawnType.FullMoonTransformNearMiss);

		// The counters move only when a prize object was spawned. NearMissSpawnedSomething is set
		// even if the object lacks a prize component.
		if (null != prize_object)
		{
			ItemCollectable item_component = prize_object.GetComponent<ItemCollectable>();
			if (null != item_component)
			{
				ItemTypePrize new_prize = item_component as ItemTypePrize;
				if (null != new_prize)
				{
					new_prize.play_effect_then_activate_method(PrizeEventEffectType.Transform, convert_prize_rareness, item_component, false);

					// ping an event that can be heard by other parts of the game to signal this additional event has occurred and update things like science events
					if (null != on_near_miss_rare_prize_event)
					{
						on_near_miss_rare_prize_event(new_prize);
					}

					new_prize.m_transformation_target = MonoBehaviourSingleton<CollectionsManager>.Instance.get_rare_prize_prefab_for_group(new_prize.GroupId, CollectionsManager.PrizeSpawnType.FullMoonTransformNearMiss);
				}
			}
			NearMissSpawnedSomething = true;
			// Math.Max of n + 1 and n saturates the counter: at int.MaxValue the unchecked n + 1
			// wraps negative, so Max keeps n instead of letting the count go negative.
			m_total_rare_prizes_spawned_near_miss = Math.Max(m_total_rare_prizes_spawned_near_miss + 1, m_total_rare_prizes_spawned_near_miss);
		}
	}

	/**
	 * This function is called when near-miss has decided a rare prize should not spawn
	 */
	private void near_miss_spawn_nothing()
	{
		m_total_rare_prizes_spawned_near_miss = Math.Max(m_total_rare_prizes_spawned_near_miss - 1, 0);  // Makes sure total rare prizes near-miss spawned doesn't drop below zero
	}

	#endregion

	#region Timer Functionality

	/**
	 * This function is added to be called from the BonusSystem.cs in
	 * order to add to the FMM timer. The parameter of how much
	 * time should be directly added to the end of FMM which is then
	 * displayed in the shop when that portion of the mode opens.
	 * Non-positive amounts are ignored.
	 */
	public void add_full_moon_time(float how_much_time)
	{
		// Automation block - avoid doing anything
		if (MachineProxy.CurrentMachine.IsAutodropOn && m_automation_disable_active)
		{
			return;
		}

		// Guard block - avoid doing anything for non-positive time
		if (0.0f >= how_much_time)
		{
			return;
		}

		// Event block - reset near miss and impulse offer tracking
		NearMissTriggeredThisSession = false;
		m_impulse_offer_made = false;

		// Timer block - either initiate Full Moon Mode or add more time
		FullMoonModeTimeRemaining += how_much_time;

		// Utilities block - update HUD
		m_full_moon_mode_time_remaining_seconds.Value = FullMoonModeTimeRemaining;
		m_full_moon_mode_time_remaining.Value = build_timer(FullMoonModeTimeRemaining);

		// This case is called when we are deadfooting into a module "intro" state to kickstart the start of the module.
		if (m_current_state.get_state_name() == FullMoonStateIDs.Inactive || m_current_state.get_state_name() == FullMoonStateIDs.Ending)
		{
			m_delayed_start_transition = true;
		}

		// Utility block - HUD that appears and disappears depending on purchase or not
		if (how_much_time == ABVariables.PURCHASED_FULL_MOON_MODE_TIME.Value)
		{
			m_full_moon_mode_time_purchased = true;
		}
	}

	void Update()
	{
		float delta_time = 0.0f;
		if (null != MachineProxy.CurrentMachine)
		{
			if (!MachineProxy.CurrentMachine.IsPaused)
			{
				delta_time = Time.deltaTime;
							
				// The deferred start waits for an unpaused machine, and the activated event fires
				// right after the transition to Starting.
				if(m_delayed_start_transition)
				{
					m_delayed_start_transition = false;
					// Start the machine with the power on
					transition_to_state(FullMoonStateIDs.Starting);

					if (null != on_full_moon_activated_event)
					{
						on_full_moon_activated_event();
					}
				}
			}

			// The state still updates while paused, with a delta of zero.
			m_current_state.update(delta_time);
		}
	}

	#endregion

	#region Callback Receiver Functions

	public void on_full_moon_dialog_receiver(int index_in, GameObject object_in = null)
	{
		MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_full_moon_dialog_id, null);
	}

	private void on_click_full_moon_more_time_receiver(int index_in, GameObject object_in)
	{
		// When the max-time flag is set, nothing is spent and no dialog opens.
		if (m_full_moon_mode_max_time_is_active.Value == true)
		{
			return;
		}

		int premium_cost = 0;
		float add_time = 0.0f;

		premium_cost = ABVariables.FULL_MOON_MODE_PREMIUM_COST.Value;
		add_time = ABVariables.PURCHASED_FULL_MOON_MODE_TIME.Value;

		// Attempt to purchase if we are able - if purchase fails - then no-op
		if (MonoBehaviourSingleton<DozerDollarManager>.Instance.can_spend_dozer_dollars(premium_cost))
		{
			// Handle the spending event and other events related to useful triggers / meters in this function
			MonoBehaviourSingleton<DozerDollarManager>.Instance.spend_dozer_dollars(premium_cost, DozerDollarSpendType.FullMoonModeTime, "BuyFullMoonModeTime", null);

			// ping any clients who care to know that this happened
			if (null != on_full_moon_time_purchased_event)
			{
				// Listeners receive the remaining time from before the purchased time is added.
				on_full_moon_time_purchased_event(FullMoonModeTimeRemaining);
			}

			// And finally actually assign the result of the purchase
			add_full_moon_time(add_time);
			// This is recorded only when an earlier near miss spawned a prize, linking the
			// purchase to it.
			if (NearMissSpawnedSomething)
			{
				m_near_miss_time_purchase_made = true;
			}
		}
		else
		{
			MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(m_cannot_afford_dialog_id, null);
		}
	}

	private void on_new_coin_full_moon_check_receiver (int index_in, GameObject object_in)
	{
		// under human operation - this should never break because this is state + object dependent
		// but the activator triggers on all events - so we need to put this condition here to only transform coins while in FMM
		if(!m_full_moon_mode_is_active)
		{
			return;
		}

		// If we received a new coin b/c of a machine state transition back to normal, we need to make sure to use our new rules
		// to convert this new coin appropriately
		if(null != object_in)
		{
			Coin newly_spawned_coin = object_in.GetComponent<Coin>();
			if(null != newly_spawned_coin)
			{
				// limits to only spawning gold coin new ones when at full moon mode
				if ("Gold" == newly_spawned_coin.CoinType
					&& Coin.CoinSpawnType.Normal == newly_spawned_coin.SpawnType
					&& m_current_state.get_state_name() != FullMoonStateIDs.Ending
					&& should_coin_convert(false))
				{
					CoinConverter.convert_coin_to_special(object_in, get_coin_convert_target(), true, Coin.CoinSpawnType.FullMoonTransform);
				}
			}
		}
	}

	private void on_new_prize_full_moon_check_receiver(int index_in, GameObject object_in)
	{
        // under human operation - this should never break because this is state + object dependent
        // but the activator triggers on all events - so we need to put this condition here to only transform prizes while in FMM
        if (!m_full_moon_mode_is_active)
        {
            return;
        }

		// If we received a new prize b/c of a machine state transition back to normal, we need to make sure to use our new rules
		// to convert this new prize appropriately.
        if (null != object_in)
		{
            ItemTypePrize newly_spawned_prize = object_in.GetComponent<ItemTypePrize>();
            if (null != newly_spawned_prize)
            {
                // Rare prizes and prizes arriving during Ending are left alone.
                if(!newly_spawned_prize.IsRare 
					&& m_current_state.get_state_name() != FullMoonStateIDs.Ending
					&& should_prize_convert())
				{
					newly_spawned_prize.play_effect_then_activate_method(PrizeEventEffectType.Transform, convert_prize_rareness, newly_spawned_prize, false);
                    newly_spawned_prize.m_transformation_target = MonoBehaviourSingleton<CollectionsManager>.Instance.get_rare_prize_prefab_for_group(newly_spawned_prize.GroupId, CollectionsManager.PrizeSpawnType.FullMoonTransform);
				}
            }
		}
	}

	#endregion

	#region Utility

	void on_before_save_listener()
	{
		// Negative remaining time is saved as zero.
		PlayerPrefs.SetFloat(FULL_MOON_MODE_TIME_REMAINING_SAVE_KEY, Math.Max(FullMoonModeTimeRemaining, 0.0f));
		PlayerPrefs.SetInt(TOTAL_RARE_PRIZES_SPAWNED_NEAR_MISS_SAVE_KEY, m_total_rare_prizes_spawned_near_miss);
		PlayerPrefHelper.save_bool(NEAR_MISS_TIME_PURCHASE_MADE_SAVE_KEY, m_near_miss_time_purchase_made);
		PlayerPrefHelper.save_bool(NEAR_MISS_TRIGGERED_THIS_SESSION_SAVE_KEY, NearMissTriggeredThisSession);
		PlayerPrefHelper.save_bool(NEAR_MISS_SPAWNED_SOMETHING_SAVE_KEY, NearMissSpawnedSomething);
		PlayerPrefHelper.save_bool(FULL_MOON_TIME_PURCHASED_SAVE_KEY, m_full_moon_mode_time_purchased);
	}

	protected virtual void load()
	{
		m_total_rare_prizes_spawned_near_miss = PlayerPrefs.GetInt(TOTAL_RARE_PRIZES_SPAWNED_NEAR_MISS_SAVE_KEY, 0);
		m_near_miss_time_purchase_made = PlayerPrefHelper.load_bool(NEAR_MISS_TIME_PURCHASE_MADE_SAVE_KEY, false);
		NearMissTriggeredThisSession = PlayerPrefHelper.load_bool(NEAR_MISS_TRIGGERED_THIS_SESSION_SAVE_KEY, false);
		NearMissSpawnedSomething = PlayerPrefHelper.load_bool(NEAR_MISS_SPAWNED_SOMETHING_SAVE_KEY, false);
		m_full_moon_mode_time_purchased = PlayerPrefHelper.load_bool(FULL_MOON_TIME_PURCHASED_SAVE_KEY, false);

		FullMoonModeTimeRemaining = PlayerPrefs.GetFloat(FULL_MOON_MODE_TIME_REMAINING_SAVE_KEY, 0.0f);

		// handle loading from previous if we had leftover time after we left last session - that is not active but the active variable should be active
		// because some time was left over and we want it to work.
		if (FullMoonModeTimeRemaining > 0.0f)
		{
			transition_to_state(FullMoonStateIDs.Active);
		}
	}

	/**
	 * This utility function is used to build a time HH:MM:SS or
	 * MM:SS where the : is the seperator between an hour, minute, second or
	 * a minute, second pair. It also takes differences of days and
	 * gives more specific things like 10 Days or 1 years.
	 */
	public static string build_timer(float seconds)
	{
		// Negative input shows as zero. Days are rounded up, so any non-zero time counts as at
		// least one day. Examples: 3000 s gives "50:00", 90000 s (2 days rounded) gives
		// "25:00:00", 7 days plus 1 s gives "8 Days", 400 days gives "1 years", and more than 1000
		// days gives an empty string.
		TimeSpan span = TimeSpan.FromSeconds(Mathf.Max(0, seconds));
		int num_days = Mathf.CeilToInt((float)span.TotalDays);
		// If the time is extremely long we just don't draw it on screen.
		if (num_days > 1000)
		{
			return string.Empty;
		}

		if (num_days > 365)
		{
			return string.Format("{0} years", num_days / 365);
		}
		else if (num_days > 7)
		{
			return string.Format("{0} Days", num_days);
		}
		else
		{
			return build_timer(span);
		}
	}

	/**
	 * This utility function is used to build a time HH:MM:SS or
	 * MM:SS where the : is the seperator between an hour, minute, second or
	 * a minute, second pair.
	 */
	private static string build_timer(TimeSpan span)
	{
		// Hours include whole days, e.g. 2 days 3 h gives "51:00:00". The test is strictly greater
		// than one hour, so exactly 3600 s gives "60:00".
		return (span.TotalHours > 1)
				? string.Format("{0:D1}:{1:D2}:{2:D2}", span.Days * 24 + span.Hours, span.Minutes, span.Seconds)
				: string.Format("{0:D1}:{1:D2}", span.Minutes, span.Seconds);
	}

	#endregion

	/**
	 * This debug function toggles on whether or not automation controls the
	 * streaming of Full Moon Mode time by blocking full moon mode automatically
	 * from setting off. This function is programmatically bound via an exposed
	 * debug command and should be able to be called programmatically via command
	 * line and activated on runtime.
	 */
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[System.Diagnostics.Conditional("DEBUG")]
	public void debug_disable_full_moon_mode()
	{
		m_automation_disable_active = true;
	}
}

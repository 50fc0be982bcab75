using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each game's consumable count lives in the root NamedValueRegistry under
/// "&lt;Name&gt;.ConsumableCount". Per-game values go through the local CDNamedValueRegistry.
/// </summary>
public abstract class MiniGame : MonoBehaviour, ICDNamedValueRegistry
{
	[SerializeField] bool m_start_game_on_consumable_award;

	// the name of the hud loader screen we should load
	[SerializeField] protected string m_hud_loader_name;

	// the name of the minigame
	[SerializeField] private string m_game_name;

	// We need a custom metrics identifier, because the names above can change.
	[SerializeField] string m_metrics_identifier;

	protected Machine m_machine;
	protected Sound   m_sound_manager;
	protected BonusSystem m_bonus_system;

	public NamedValueInt m_consumable_count;

	// the game and the number of consumables awarded to it
	public static event System.Action<MiniGame, int> on_consumable_awarded_event;

	public abstract void shutdown();

    // handle saving and loading data
	protected abstract void load_data();
	protected abstract void save_data();

	// displays the game
	protected abstract void display_game();

	// update stuff like animations
	protected abstract void initiate_game();

	// this will be called once we get the reward
	protected abstract void end_game();

	// This must be overridden and IsGameShowing must
	// be set to false in this function.
	protected abstract void hide_game_internal();

	protected CDNamedValueRegistry m_named_values = new CDNamedValueRegistry();
	protected Queue<string> m_forced_reward_result_queue = new Queue<string>();

/// ICDNamedValueRegistry
	void ICDNamedValueRegistry.register_value(string name, CDNamedValue value_in) { m_named_values.register_value(name, value_in); }
	CDNamedValue ICDNamedValueRegistry.get_named_value(string name) { return m_named_values.get_named_value(name); }
	T ICDNamedValueRegistry.get_named_value<T>(string name) { return m_named_values.get_named_value<T>(name); }
	void ICDNamedValueRegistry.output_debug_info() { m_named_values.output_debug_info(); }

	public MiniGameReward[] Rewards { get; private set; }

	public List<MiniGameReward> AvailableRewards { get; protected set; }
	public bool              IsGameShowing { get; protected set; }

	public string Name { get { return m_game_name; } }
	public string MetricsIdentifier { get { return m_metrics_identifier; } }

	public int ConsumableCount
	{
		get { return m_consumable_count.Value; }
		protected set { m_consumable_count.Value = value; }
	}

	// initialize the minigame
	protected virtual void Awake()
	{
		// The key is built from Name, so two games with the same name share one count.
		// ConsumableCount is unusable until Awake has run.
		m_consumable_count = NamedValueRegistry.Root.set_int(Name + ".ConsumableCount", 0);
		Rewards = GetComponentsInChildren<MiniGameReward>();
		validity_checks();
	}

	public virtual void validity_checks()
	{
		// These checks only log; Awake carries on with empty or null entries.
		if (Rewards.Length == 0)
		{
			Debug.LogError("Rewards is empty!", this);
		}
		for (int i = 0; i < Rewards.Length; ++i)
		{
			if (Rewards[i] == null)
			{
				Debug.LogError("Rewards[" + i + "] is null!", this);
			}
		}
	}

	// Finish initialization of the mini game, this lets us
	// set an external reference to a loaded screen for this
	// game
	public virtual void init(Machine machine, Sound sound_manager, BonusSystem bonus_system)
	{
		m_machine       = machine;
		m_sound_manager = sound_manager;
		m_bonus_system  = bonus_system;
		update_available_rewards();
	}

	public virtual void enable_game()
	{
        update_available_rewards();
	}

	// hide the mini game
	public virtual void hide_game()
	{
	}

	// This should only be called to award the game with the given reward
	public virtual void award_consumable(int num_awarded)
	{
		// The count is changed and saved before listeners run, so handlers of
		// on_consumable_awarded_event already see the new total.
		ConsumableCount += num_awarded;
		save_data();
		if (on_consumable_awarded_event != null)
		{
			on_consumable_awarded_event(this, num_awarded);
		}
		if(m_start_game_on_consumable_award)
		{
			enable_game();
		}
	}

	// This should only be called to award the game with the given reward
	public virtual void enqueue_forced_reward(int num_to_enqueue, string winning_reward)
	{
		// A null or empty reward enqueues nothing and skips the save. A count of zero or less
		// enqueues nothing but still saves.
		if(!string.IsNullOrEmpty(winning_reward))
		{
			for(int i = 0; i < num_to_enqueue; ++i)
			{
				m_forced_reward_result_queue.Enqueue(winning_reward);
			}
			save_data();
		}
	}

	public MiniGameReward get_reward_by_name(string reward_name)
	{
		// This searches only AvailableRewards, so a reward whose prerequisites failed is not
		// found. AvailableRewards stays null until update_available_rewards has run.
		foreach(MiniGameReward reward in AvailableRewards)
		{
			if (reward.Reward.Identifier == reward_name)
			{
				return reward;
			}
		}
		return null;
	}
	
	protected int get_reward_index(string reward_name)
	{
		for (int i = 0; i < Rewards.Length; i++)
		{
			if (Rewards[i].Reward.Identifier == reward_name)
			{
				return i;
			}
		}
		// An unknown name returns 0, the same result as a match on the first reward.
		return 0;
	}

	protected int get_available_reward_index(string reward_name)
	{
		for (int i = 0; i < AvailableRewards.Count; i++)
		{
			if (AvailableRewards[i].Reward.Identifier == reward_name)
			{
				return i;
			}
		}
		// An unknown name returns 0, the same result as a match on the first available reward.
		return 0;
	}

	// Updates m_available_rewards list, which is a list
	// of rewards that are available should the player hit one during this game
	protected virtual void update_available_rewards()
	{
		// A fresh list is built and swapped in, so a list a caller already holds is never changed.
		List<MiniGameReward> new_available_rewards = new List<MiniGameReward>();
		// check each reward to see if it's a valid one that the user can hit in this game
		foreach(MiniGameReward current_reward in Rewards)
		{
			if (FeaturePrerequisite.are_feature_prerequisites_met(current_reward.gameObject))
			{	
				new_available_rewards.Add(current_reward);
			}
			else
			{
				Debug.Log(current_reward.name + " prereqs not met", this);
			}
		}
		AvailableRewards = new_available_rewards;
	}

	// calculates the reward the user will win.
	protected string determine_reward()
	{
		// Refresh first so prerequisite changes since init are honoured.
		update_available_rewards();
		// determines which reward the user wins, based on reward weightings
		float total_weight = 0f;
		foreach(MiniGameReward reward in AvailableRewards)
		{
			total_weight += reward.WeightedChance;
		}
		
		// Picks a point on the summed weights and walks the rewards. With weights 1 and 3, total
		// is 4. A roll of 2.5 fails the first (2.5 >= 1), leaves 1.5, then hits the second (1.5 <
		// 3).
		float series_of_weights = Random.Range(0, total_weight);
		// figure out what to subtract so the next range is what we want
		foreach(MiniGameReward reward in AvailableRewards)
		{
			if (series_of_weights < reward.WeightedChance)
			{
				return reward.Reward.Identifier;
			}
			series_of_weights -= reward.WeightedChance;
		}

		// there were no available rewards, or they all had weight 0, return no reward
		return string.Empty;
	}

	// activates the given reward type
	protected void activate_reward(string reward_type)
	{
		// get the reward object and tell it to give up the rewards
		if (!string.IsNullOrEmpty(reward_type))
		{
			// Only available rewards resolve here; an unavailable name does nothing.
			MiniGameReward mgr = get_reward_by_name(reward_type);
			if(mgr != null)
			{
				mgr.Reward.give_reward(0);
			}
		}
	}

	/// <summary>
	/// Calls to this are compiled out unless DEBUG is defined, and so is the save.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	public void force_set_consumable_count(int num_consumables)
	{
		ConsumableCount = num_consumables;
		save_data();
	}
}

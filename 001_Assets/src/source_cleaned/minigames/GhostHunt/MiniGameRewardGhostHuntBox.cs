/*
 * Builds the list of rewards a Ghost Hunt box grants and keeps a per-box count of how many times
 * it has been collected. Awake reads the reward count per box from AB variables, gathers the
 * GhostHuntBoxReward children as the pool, and loads the collect count from PlayerPrefs.
 * initialize then replaces each pool entry's weight with an AB value. While the count is 0,
 * calculate_rewards returns a configured first-time list if one exists. Otherwise it returns the
 * guaranteed rewards plus weighted random draws, sorted by display priority. RewardInfo holds one
 * chosen reward and can save it to PlayerPrefs and load it back by slot index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

/// <summary>
/// Ghost Hunt reward which grants random rewards
/// </summary>
public class MiniGameRewardGhostHuntBox : RewardBase
{
	/// <summary>
	/// Identifier is appended to this key, so each box type keeps its own count.
	/// </summary>
	private const string TIMES_AWARDED_SAVE_KEY_PREFIX = "MiniGameRewardGhostHuntBox::TimesAwarded_";
	
	[SerializeField] private int m_coin_reward_amount_min = 1;
	[SerializeField] private int m_coin_reward_amount_max = 1;

	[SerializeField] private string m_rare_chance_text = "Low";

	private GhostHuntBoxReward[] m_possible_rewards;
	private int m_num_rewards = 1; // number per box overall (let's default to 1)
	/// <summary>
	/// calculate_rewards returns this same instance, so a later call clears and refills the list an
	/// earlier caller holds.
	/// </summary>
	private List<RewardInfo> m_current_rewards = new List<RewardInfo>();

	public int TimesCollected { get; private set; }

	/// <summary>
	/// Gets the minimum coin amount that can be awarded for this reward.
	/// </summary>
	public virtual int CoinRewardMinAmount { get { return m_coin_reward_amount_min; } }
	
	public virtual int CoinRewardMaxAmount { get { return m_coin_reward_amount_max; } }

	/// <summary>
	/// Each read rolls a new value. On the first collection, an AB override above -1 wins.
	/// Random.Range with ints excludes the upper bound, so the +1 makes min 1, max 3 yield 1, 2 or
	/// 3.
	/// </summary>
	public virtual int CoinRewardAmount
	{ 
		get 
		{
			// F2P v12 - This is for the FTUE.
			// We must force give coinage when the game is fully playable.
			if (TimesCollected == 0)
			{
				int override_amount = ABVariables.get_int("Haunted.Tutorial.GhostHunt.CoinReward." + Identifier);
				if (override_amount > -1)
				{
					return override_amount;
				}
			}
			return UnityEngine.Random.Range(m_coin_reward_amount_min, m_coin_reward_amount_max + 1); // inc right bound
		} 
	}
	public virtual int NumRewards { get { return m_num_rewards; } }

	public virtual string RareChanceText
	{
		get
		{
			return m_rare_chance_text;
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// The field's current value, 1 by default, is passed as the fallback.
		m_num_rewards = ABVariables.get_int("Haunted.GhostHunt.ChestNumRewards." + Identifier, (int)m_num_rewards);

		// find possible rewards (not including the chest type)
		m_possible_rewards = this.GetComponentsInChildren<GhostHuntBoxReward>();

		TimesCollected = PlayerPrefs.GetInt(TIMES_AWARDED_SAVE_KEY_PREFIX + Identifier, 0);
	}
	
	public void initialize()
	{
		foreach (GhostHuntBoxReward reward in m_possible_rewards)
		{
			// The current weight is passed as the fallback, so entries without an AB value keep
			// their serialized weight.
			reward.Weight = ABVariables.get_float("Haunted.GhostHunt.PrizeWeights." + Identifier + "." + reward.VariableIdentifier, reward.Weight);
		}
	}

	public List<RewardInfo> calculate_rewards()
	{
		// A null first-time list falls through to the normal roll.
		if (TimesCollected == 0)
		{
			List<RewardInfo> new_player_rewards = generate_first_time_experience_reward();
			if (new_player_rewards != null)
			{
				return new_player_rewards;
			}
		}
		
		m_current_rewards.Clear();
		
		List<GhostHuntBoxReward> non_guaranteed_rewards = new List<GhostHuntBoxReward>();
		
		foreach (GhostHuntBoxReward reward in m_possible_rewards)
		{
			if (!reward.IsAvailable)
			{
				continue;
			}
			
			if (reward.GuaranteedSpawn)
			{
				m_current_rewards.Add(new RewardInfo(reward.Reward, reward.NumToSpawn, reward.DisplayOrderPriority));
				continue;
			}
			
			non_guaranteed_rewards.Add(reward);
		}
		
		// Guaranteed rewards count toward the total, so with 5 per box and 2 guaranteed, 3 draws
		// follow; with none left to fill, nothing is drawn. Only exclusive entries are removed
		// after a pick; others can be drawn again.
		for (int i = m_current_rewards.Count; i < m_num_rewards; i++)
		{
			GhostHuntBoxReward chosen_reward = WeightedObjectHelper.get_random_weighted_entry(non_guaranteed_rewards);
			// Only drawn entries are regenerated before Reward and NumToSpawn are read; guaranteed
			// entries use their current values.
			chosen_reward.generate_new_reward();
			m_current_rewards.Add(new RewardInfo(chosen_reward.Reward, chosen_reward.NumToSpawn, chosen_reward.DisplayOrderPriority));
			
			if (chosen_reward.ExclusiveSpawn)
			{
				non_guaranteed_rewards.Remove(chosen_reward);
			}
		}
		
		// Sorted ascending, so lower priorities show first.
		m_current_rewards.Sort((RewardInfo x, RewardInfo y) => x.DisplayOrderPriority.CompareTo(y.DisplayOrderPriority));

		return m_current_rewards;
	}
	
	private List<RewardInfo> generate_first_time_experience_reward()
	{
		// Each entry is "id" or "id:count", where id is matched against VariableIdentifier.
		string[] new_player_rewards = ABVariables.get_string_array("Haunted.Tutorial.GhostHunt.Rewards." + Identifier);
		if (new_player_rewards == null)
		{
			return null;
		}
		
		Dictionary<string, int> reward_to_value_to_award = new Dictionary<string, int>();
		
		foreach (string reward in new_player_rewards)
		{
			string split_string = reward;
			string[] reward_value_pair = split_string.Split(new char[] {':'});

			if (reward_value_pair.Length == 1)
			{
				// A bare id awards 1. With "id:count", a count that fails to parse becomes 0,
				// because TryParse writes 0 on failure. A repeated id throws from Dictionary.Add.
				reward_to_value_to_award.Add(reward_value_pair[0], 1);
			}
			else
			{
				int value = 1;
				int.TryParse(reward_value_pair[1], out value);
				reward_to_value_to_award.Add(reward_value_pair[0], value);
			}
		}

		m_current_rewards.Clear();
		
		List<GhostHuntBoxReward> possible_rewards = new List<GhostHuntBoxReward>();
		
		foreach (GhostHuntBoxReward poss_reward in m_possible_rewards)
		{
			if (!poss_reward.IsAvailable)
			{
				continue;
			}
			possible_rewards.Add(poss_reward);
		}

		foreach (KeyValuePair<string, int> reward_value_pair in reward_to_value_to_award)
		{
			// Configured ids with no available pool entry are skipped. The configured count
			// replaces NumToSpawn, and this list is not sorted by priority.
			GhostHuntBoxReward reward = possible_rewards.FirstOrDefault(x => x.VariableIdentifier == reward_value_pair.Key);
			if (reward == null)
			{
				continue;
			}
			reward.generate_new_reward();
			m_current_rewards.Add(new RewardInfo(reward.Reward, reward_value_pair.Value, reward.DisplayOrderPriority));
		}
		
		return m_current_rewards;
	}
	
	/// <summary>
	/// Give the rewards for this reward.
	/// </summary>
	public override void give_reward(int reward_level = 0)
	{
		// Only the count changes and is saved; this override grants no items itself.
		TimesCollected++;
		
		PlayerPrefs.SetInt(TIMES_AWARDED_SAVE_KEY_PREFIX + Identifier, TimesCollected);
	}
	
	/// <summary>
	/// F2P v12 - This changes the behaviour of the ftue chest.
	/// Relies on pre-existing behaviour to handle opening, awarding the reward etc.
	/// Sneakily increments the TimesCollected number without showing anything.
	/// </summary>
	[Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
	public void debug_skip_ftue_chest_reward()
	{
		// The Conditional attributes remove calls to this method from builds that define neither
		// UNITY_EDITOR nor DEBUG.
		TimesCollected++;
		
		PlayerPrefs.SetInt(TIMES_AWARDED_SAVE_KEY_PREFIX + Identifier, TimesCollected);
	}
	
	/// <summary>
	/// Class containing information about a reward to simulate awarding
	/// </summary>
	public class RewardInfo
	{
		private const string REWARD_SAVE_KEY = "GhostHuntReward::Reward";
		private const string REWARD_AMOUNT_SAVE_KEY = "GhostHuntReward::RewardAmount_";
		private const string DISPLAY_PRIORITY_SAVE_KEY = "GhostHuntReward::DisplayPriority_";
		
		/// <summary>
		/// Every puzzle item shows as "Puzzle Piece". IsRare is read only from prizes and stays
		/// false for any other item type.
		/// </summary>
		public RewardInfo(ItemCollectable item, int num_to_spawn, float display_order_priority)
		{
			Reward = item;
			NumToSpawn = num_to_spawn;
			DisplayOrderPriority = display_order_priority;
			
			DisplayName = Reward is ItemTypePuzzle ? "Puzzle Piece" : Reward.DisplayName;
			
			ItemTypePrize prize_reward = Reward as ItemTypePrize;
			if (prize_reward != null)
			{
				IsRare = prize_reward.IsRare;
			}
		}
		
		public float DisplayOrderPriority { get; private set; }
		
		public ItemCollectable Reward { get; private set; }
		
		public bool IsRare { get; private set; }
		
		public int NumToSpawn { get; private set; }

		public string DisplayName { get; private set; }

		public void save_reward_data(int index)
		{
			// Each save key gets the index as a suffix, so load_from_save_data must be given the
			// same index.
			Reward.save_from_index(REWARD_SAVE_KEY, index, false);
			PlayerPrefs.SetInt(REWARD_AMOUNT_SAVE_KEY + index, NumToSpawn);
			PlayerPrefs.SetFloat(DISPLAY_PRIORITY_SAVE_KEY + index, DisplayOrderPriority);
		}
		
		public static RewardInfo load_from_save_data(int index)
		{
			// Returns null when no id is stored or the item can't be created. A missing amount
			// loads as 1, and a missing priority as 1.0.
			ItemCollectableID id = ItemCollectable.get_item_collectable_id_from_save_key(REWARD_SAVE_KEY, index);
			
			if (id == null)
			{
				return null;
			}
			
			ItemCollectable reward = Singleton<ItemCollector>.Instance.create_item(id, true);
			
			if (reward == null)
			{
				return null;
			}
			
			int num_to_spawn = PlayerPrefs.GetInt(REWARD_AMOUNT_SAVE_KEY + index, 1);
			
			float display_order_priority = PlayerPrefs.GetFloat(DISPLAY_PRIORITY_SAVE_KEY + index, 1.0f);

			return new RewardInfo(reward, num_to_spawn, display_order_priority);
		}
	}
}

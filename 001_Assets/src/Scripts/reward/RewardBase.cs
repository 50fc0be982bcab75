/*
 * Defines the base for reward components attached to a GameObject. Each reward keeps an amount per
 * level and a weight, and subclasses implement give_reward. The static helpers gather every
 * RewardBase on an object and can grant all of them, grant all except listed types, or find one by
 * identifier or exact type. get_reward_amount clamps out-of-range levels, and get_reward_text
 * builds its label from that clamped amount.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class RewardBase : MonoBehaviour, IWeightedObject
{
	// -------------------------------------------------------------------------------
	// Data
	// -------------------------------------------------------------------------------
	[SerializeField] private string		m_identifier = string.Empty;
	[SerializeField] protected float	m_weight = 1.0f;
	/// <summary>
	/// Index is the reward level; the array needs at least one entry so the clamp below yields a
	/// usable index.
	/// </summary>
	[SerializeField] protected int[]	m_amount_per_level = new int[1];
	
	// Used for localization
	private string						m_name_singular = string.Empty;
	private string						m_name_plural = string.Empty;
	
	// -------------------------------------------------------------------------------
	// Properties
	// -------------------------------------------------------------------------------
	public string			Identifier		{ get { return this.m_identifier; } }
	public virtual string	NameSingular	{ get { return this.m_name_singular; } }
	public virtual string	NamePlural		{ get { return this.m_name_plural; } }
	
	// Weighted Object
	public virtual float	Weight			{ set { this.m_weight = value; } get { return m_weight; } }
	public int[]	AmountPerLevel			{ set { this.m_amount_per_level = value; } get { return m_amount_per_level; } }
	
	// -------------------------------------------------------------------------------
	// Public
	// -------------------------------------------------------------------------------
	// Virtual 
	public abstract void give_reward(int reward_level = 0);	
	public virtual int get_reward_amount(int reward_level = 0)
	{
		// clamp reward and return it's corresponding amount
		if (this.m_amount_per_level.is_index_valid(reward_level) == false)
		{
			// Out-of-range levels snap to the nearest end, e.g. with three entries level 5 reads
			// index 2 and level -1 reads index 0.
			reward_level = Mathf.Clamp(reward_level, 0, this.m_amount_per_level.Length - 1);
		}
		
		return this.m_amount_per_level[reward_level];
	}
	
	public void set_reward_amounts(int[] rewards)
	{
		this.m_amount_per_level = rewards;
	}
	
	// static helpers
	public static RewardBase[] get_all_rewards(GameObject game_object)
	{
		if (game_object == null)
			return new RewardBase[0];
		// A null object yields an empty array, so the helpers below loop zero times instead of
		// failing.
		return game_object.GetComponents<RewardBase>();
	}
	
	public static void give_all_rewards(GameObject game_object, int reward_level)
	{
		RewardBase[] rewards = RewardBase.get_all_rewards(game_object);
		foreach (RewardBase reward in rewards)
		{
			reward.give_reward(reward_level);
		}
	}
	
	public static void give_all_rewards_excluding(GameObject game_object, HashSet<Type> rewards_to_exclude, int reward_level)
	{
		RewardBase[] rewards = RewardBase.get_all_rewards(game_object);
		foreach (RewardBase reward in rewards)
		{
			// Types are matched exactly, so a subclass of an excluded type is still given its
			// reward.
			if (rewards_to_exclude.Contains(reward.GetType()) == false)
				reward.give_reward(reward_level);
		}
	}
	
	public static RewardBase find_reward(GameObject game_object, string identifier)
	{
		RewardBase[] rewards = RewardBase.get_all_rewards(game_object);
		foreach (RewardBase reward in rewards)
		{
			// Returns the first match in GetComponents order when several rewards share an
			// identifier.
			if (reward.Identifier == identifier)
				return reward;
		}
		
		return null;
	}
	
	public static RewardBase find_reward(GameObject game_object, Type reward_type)
	{
		RewardBase[] rewards = RewardBase.get_all_rewards(game_object);
		foreach (RewardBase reward in rewards)
		{
			// The comparison is on the exact runtime type, so a subclass instance does not match
			// its base type.
			if (reward.GetType() == reward_type)
				return reward;
		}
		
		return null;
	}
	
	public string get_reward_text(int reward_level = 0)
	{
		int amount = this.get_reward_amount(reward_level);
		// Only amounts above one take the plural name, so 0 and 1 use the singular; an amount of 3
		// gives "3 " followed by NamePlural.
		return amount + " " + (amount > 1 ? this.NamePlural : this.NameSingular);
	}
} // RewardBase

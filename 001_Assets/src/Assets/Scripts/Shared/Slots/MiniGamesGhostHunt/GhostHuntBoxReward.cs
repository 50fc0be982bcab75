/*
 * Base for ghost hunt box rewards: serialized weight, guarantee, exclusivity and display priority,
 * with subclasses choosing the actual item in generate_new_reward and exposing it through Reward.
 */
using UnityEngine;

public abstract class GhostHuntBoxReward : MonoBehaviour, IWeightedObject
{
	[SerializeField]
	protected bool m_guaranteed;

	[SerializeField]
	protected float m_weight;

	[SerializeField]
	protected int m_display_order_priority;

	[SerializeField]
	protected bool m_exclusive = true;

	/// <summary>
	/// Null until generate_new_reward assigns it.
	/// </summary>
	protected ItemCollectable m_current_reward_item;

	/// <summary>
	/// By default a reward is always available and spawns once; subclasses override these.
	/// </summary>
	public virtual bool IsAvailable
	{
		get
		{
			return true;
		}
	}

	public virtual int NumToSpawn
	{
		get
		{
			return 1;
		}
	}

	public virtual bool GuaranteedSpawn
	{
		get
		{
			return m_guaranteed;
		}
	}

	public virtual bool ExclusiveSpawn
	{
		get
		{
			return m_exclusive;
		}
	}

	public abstract string VariableIdentifier { get; }

	public ItemCollectable Reward
	{
		get
		{
			return m_current_reward_item;
		}
	}

	public virtual float Weight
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

	public float DisplayOrderPriority
	{
		get
		{
			return m_display_order_priority;
		}
	}

	public abstract void generate_new_reward();
}

/*
 * Defines one reward segment of the wheel: a rotation target, and a weight for the weighted random
 * pick. init reads the segment's type, amount and weight from configuration keyed by
 * m_leanplum_id. It then adds a matching reward component and publishes the amount and type flags
 * as named values under m_named_value_key. give_reward passes the reward on to that component and
 * raises on_give_reward_event with this segment.
 */
using UnityEngine;
using System;

public class SpinWheelReward : MonoBehaviour, IWeightedObject 
{
	/// <summary>
	/// Invalid stands for a missing or unrecognised configured type.
	/// </summary>
	public enum RewardType
	{
		Invalid,
		PrimaryCurrency,
		PremiumCurrency,
		WheelToken,
	}

	public static event Action<SpinWheelReward> on_give_reward_event;

	#region LEANPLUM_FORMAT
	/// <summary>
	/// Each format is filled with m_named_value_key. For example, a key "Slot1" gives
	/// "Slot1.Value".
	/// </summary>
	private const string VALUE_NAMED_VALUE = "{0}.Value";
	private const string IS_PRIMARY_CURRENCY_NAMED_VALUE = "{0}.IsPrimaryCurrency";
	private const string IS_PREMIUM_CURRENCY_NAMED_VALUE = "{0}.IsPremiumCurrency";
	private const string IS_SPIN_WHEEL_SPIN_NAMED_VALUE = "{0}.IsWheelToken";
	#endregion LEANPLUM_FORMAT

	#region Inspecter Fields
	[SerializeField] private float m_rotation_adjustment_target;
	/// <summary>
	/// Only applies until init. init overwrites it with the configured weight, or with 0 for an
	/// invalid type.
	/// </summary>
	[SerializeField] private float m_weight = 1.0f; // Default to 1.0
	[SerializeField] private string m_named_value_key;
	[SerializeField] private bool m_should_show_fireworks = true;
	[SerializeField] private string m_leanplum_id;
	#endregion Inspecter Fields

	#region Internal State
	private RewardBase m_reward;
	private RewardType m_reward_type;
	#endregion Internal State

	#region Public Properties
	public float Weight { get { return m_weight; } }
	public float RotationAdjustmentTarget { get { return m_rotation_adjustment_target; } }
	
	public string RewardName 
	{ 
		// Shows "Invalid" when init has not created a reward component.
		get { return m_reward != null ? m_reward.get_reward_text() : "Invalid"; } 
	}

	public string LeanplumID
	{
		get { return m_leanplum_id; }
	}

	public bool ShouldShowFireworks
	{
		get { return m_should_show_fireworks; }
	}
	
	public RewardBase Reward
	{
		get { return m_reward; }
	}
	#endregion

	public void init()
	{
		// For an id of "Coins", the type is read from "FortuneWheel.Rewards.Coins.Type".
		m_reward_type = convert_to_reward_type(ABVariables.get_string(string.Format("FortuneWheel.Rewards.{0}.Type", m_leanplum_id), null));

		if (m_reward_type == RewardType.PrimaryCurrency)
		{
			RewardCoin reward_coin = gameObject.AddComponent<RewardCoin>();
			reward_coin.ChangeSource = PlayerResourceChangeSource.SpinWheel;
			m_reward = reward_coin;
		}
		else if (m_reward_type == RewardType.PremiumCurrency)
		{
			RewardDozerDollar reward_coin_dozer = gameObject.AddComponent<RewardDozerDollar>();
			reward_coin_dozer.DozerDollarEarnType = DozerDollarEarnType.SpinWheel;
			m_reward = reward_coin_dozer;
		}
		else if (m_reward_type == RewardType.WheelToken)
		{
			RewardPlayerResource reward_player_resource = gameObject.AddComponent<RewardPlayerResource>();
			reward_player_resource.PlayerResourceType = PlayerResourceType.SpinWheelSpins;
			m_reward = reward_player_resource;
		}

		// An unknown type gets weight 0 and returns early, so no amount, weight or named values
		// are set for it.
		if (m_reward == null)
		{
			m_weight = 0.0f;
			return;
		}

		// The amount table holds one entry, so the amount stays the same at every level.
		m_reward.AmountPerLevel = new int[] { ABVariables.get_int(string.Format("FortuneWheel.Rewards.{0}.Value", m_leanplum_id), null) };
		m_weight = ABVariables.get_float(string.Format("FortuneWheel.Rewards.{0}.Weight", m_leanplum_id), null);

		// Publishes the amount and one true flag for this segment's type, for UI bindings.
		NamedValueRegistry.Root.set_int(string.Format(VALUE_NAMED_VALUE, m_named_value_key), m_reward.get_reward_amount());
		NamedValueRegistry.Root.set_bool(string.Format(IS_PRIMARY_CURRENCY_NAMED_VALUE, m_named_value_key), m_reward_type == RewardType.PrimaryCurrency);
		NamedValueRegistry.Root.set_bool(string.Format(IS_PREMIUM_CURRENCY_NAMED_VALUE, m_named_value_key), m_reward_type == RewardType.PremiumCurrency);
		NamedValueRegistry.Root.set_bool(string.Format(IS_SPIN_WHEEL_SPIN_NAMED_VALUE, m_named_value_key), m_reward_type == RewardType.WheelToken);
	}

	public void give_reward()
	{
		// Needs a successful init, since an invalid type leaves m_reward null.
		m_reward.give_reward();
		if (on_give_reward_event != null)
			on_give_reward_event(this);
	}

	private RewardType convert_to_reward_type(string s)
	{
		// Matching ignores case, so "wheeltoken" gives WheelToken. Null, or any other text, gives
		// Invalid.
		if (string.Equals(s, RewardType.PrimaryCurrency.ToString(), StringComparison.OrdinalIgnoreCase))
		{
			return RewardType.PrimaryCurrency;
		}
		else if (string.Equals(s, RewardType.PremiumCurrency.ToString(), StringComparison.OrdinalIgnoreCase))
		{
			return RewardType.PremiumCurrency;
		}
		else if (string.Equals(s, RewardType.WheelToken.ToString(), StringComparison.OrdinalIgnoreCase))
		{
			return RewardType.WheelToken;
		}
		return RewardType.Invalid;
	}
}

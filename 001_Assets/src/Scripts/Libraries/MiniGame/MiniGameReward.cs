using UnityEngine;
using System;

public class MiniGameReward : MonoBehaviour
{
	// feature from the RewardBase object
	[SerializeField] private RewardBase        m_reward;

	// the actual sprite object
	[SerializeField] private UISprite          m_sprite;

	[SerializeField] private GameObject        m_reward_icon_prefab;

	// how likely this reward will hit -- combine this with the weightings of the others
	[SerializeField] private float             m_reward_weight = 1f;

	// for any difference in probability due to luxury state
	[SerializeField] private string 		   m_additional_weight_bonus_identifier = string.Empty;

	// the description of the reward
	[SerializeField] private string			   m_reward_description = string.Empty;

	// We need a custom metrics identifier, because the names above can change.
	[SerializeField] private string m_metrics_identifier = string.Empty;

	public RewardBase Reward  { get { return m_reward; } }
	/// <summary>
	/// The base weight plus any bonus, e.g. 1 + 0.5 gives 1.5 against the other rewards' weights.
	/// </summary>
	public float WeightedChance { get { return m_reward_weight + AdditionalWeightBonus; } }
	public float AdditionalWeightBonus
	{
		get
		{
			if (string.IsNullOrEmpty(m_additional_weight_bonus_identifier))
			{
				return 0.0f;
			}
			// When an identifier is set, the static handler must already be set through
			// set_handlers. It is shared by every reward.
			return Convert.ToSingle(s_bonus_system.get_bonus_value(m_additional_weight_bonus_identifier));
		}
	}
	public UISprite Graphic { get { return m_sprite; } }
	public string Description { get { return m_reward_description; } }
	public GameObject RewardIconPrefab { get { return m_reward_icon_prefab; } }
	public string MetricsIdentifier { get { return m_metrics_identifier; } }

	void Awake()
	{
	}

	/// <summary>
	/// Calls to this are compiled out outside the Unity editor.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		// Reward Information
		if (m_reward == null)
		{
			Debug.LogError("Reward is null", this);
		}
		
		// Graphic Information
		if (m_sprite == null && m_reward_icon_prefab == null)
		{
			Debug.LogError("Sprite and reward icon prefab are null", this);
		}
	}

	// Sets the bonus system handler
	private static BonusSystem s_bonus_system = null;
	/// <summary>
	/// Static, so one BonusSystem serves all MiniGameReward instances.
	/// </summary>
	public static void set_handlers(BonusSystem bonus_system)	{ s_bonus_system = bonus_system; }
}

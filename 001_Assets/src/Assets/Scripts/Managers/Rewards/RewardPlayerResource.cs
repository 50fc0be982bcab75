using UnityEngine;

public class RewardPlayerResource : RewardBase
{
	[SerializeField] private PlayerResourceType m_player_resource_type;


	public override string NameSingular
	{
		get { return MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_name_singular(m_player_resource_type); }
	}

	public override string NamePlural
	{
		get { return MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_name_plural(m_player_resource_type); }
	}

	public PlayerResourceType PlayerResourceType
	{
		get { return m_player_resource_type; }
		set { m_player_resource_type = value; }
	}

	/// <summary>
	/// A zero weight keeps spin prizes out of weighted picks until the wheel is unlocked.
	/// </summary>
	public override float Weight
	{
		get
		{
			// If this is a spin wheel spin prize and the feature is not unlocked, return 0 so rewards won't give away prizes that cannot be used by the player
			if (m_player_resource_type == PlayerResourceType.SpinWheelSpins && !MonoBehaviourSingleton<SpinWheelManager>.Instance.IsUnlocked)
			{
				return 0f;
			}
		
			return base.Weight;
		}

		// Writes are dropped while the wheel is locked, so the zero weight cannot be overridden. A
		// value set during that time is lost; it is not deferred.
		set
		{
			// Once certain that this is a spin wheel spin prize and the feature is not unlocked, do not allow overrides of the weight of 0 above
			if (m_player_resource_type == PlayerResourceType.SpinWheelSpins && !MonoBehaviourSingleton<SpinWheelManager>.Instance.IsUnlocked)
			{
				return;
			}

			base.Weight = value;
		}
	}


	public override void give_reward(int reward_level = 0)
	{
		int amount = get_reward_amount(reward_level);

		// Zero or negative amounts grant nothing.
		if (amount > 0)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(m_player_resource_type, amount);
		}
	}

#region MonoBehaviour

	private void Awake()
	{
		// For spin rewards, the serialized weight and amounts are replaced by AB values. The
		// amount table then has a single entry.
		if (m_player_resource_type == PlayerResourceType.SpinWheelSpins)
		{
			m_weight = ABVariables.MYSTERY_BOX_WEIGHTS_WHEEL_SPINS.Value;
			AmountPerLevel = new int[] { ABVariables.MYSTERY_BOX_AMOUNTS_WHEEL_SPINS.Value };
		}
	}
#endregion
}

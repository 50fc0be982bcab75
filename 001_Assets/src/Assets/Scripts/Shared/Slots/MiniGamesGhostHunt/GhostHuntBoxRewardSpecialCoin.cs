/*
 * Special coin reward that uses the current machine's coin prefab for the configured group and
 * spawns a random count of it.
 */
using UnityEngine;

public class GhostHuntBoxRewardSpecialCoin : GhostHuntBoxReward
{
	private string LEANPLUM_VARIABLE_IDENTIFIER = "Coin_";

	[SerializeField]
	private string m_coin_group_id = string.Empty;

	[SerializeField]
	private int m_spawn_num_range_min = 1;

	[SerializeField]
	private int m_spawn_num_range_max = 5;

	public override string VariableIdentifier
	{
		get
		{
			return LEANPLUM_VARIABLE_IDENTIFIER + m_coin_group_id;
		}
	}

	public override bool IsAvailable
	{
		get
		{
			// Only groups whose id contains XP check the prefab's feature prerequisites; all
			// others are available.
			if (m_coin_group_id.Contains("XP"))
			{
				return FeaturePrerequisite.are_feature_prerequisites_met(MachineProxy.CurrentMachine.get_coin_prefab_from_type(m_coin_group_id, null));
			}
			return true;
		}
	}

	public override int NumToSpawn
	{
		get
		{
			// Random.Range with ints excludes the maximum, so the +1 makes the range inclusive:
			// the defaults give 1 to 5.
			return Random.Range(m_spawn_num_range_min, m_spawn_num_range_max + 1);
		}
	}

	public override void generate_new_reward()
	{
		GameObject gameObject = MachineProxy.CurrentMachine.get_coin_prefab_from_type(m_coin_group_id, null);
		if (gameObject == null)
		{
			m_current_reward_item = null;
			return;
		}
		m_current_reward_item = gameObject.GetComponent<ItemCollectable>();
	}
}

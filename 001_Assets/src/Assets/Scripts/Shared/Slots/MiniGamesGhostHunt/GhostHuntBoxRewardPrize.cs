/*
 * Prize reward that asks the collections manager for a random prize of the configured type for the
 * current machine.
 */
using UnityEngine;

public class GhostHuntBoxRewardPrize : GhostHuntBoxReward
{
	private string LEANPLUM_VARIABLE_IDENTIFIER_NORMAL = "Prize_Normal";

	private string LEANPLUM_VARIABLE_IDENTIFIER_RARE = "Prize_Rare";

	private string LEANPLUM_VARIABLE_IDENTIFIER_BOTH = "Prize_Both";

	[SerializeField]
	private CollectionsManager.RandomPrizeType m_prize_type;

	/// <summary>
	/// NormalOnly and RareOnly have their own identifiers; any other prize type maps to the Both
	/// identifier.
	/// </summary>
	public override string VariableIdentifier
	{
		get
		{
			if (m_prize_type == CollectionsManager.RandomPrizeType.NormalOnly)
			{
				return LEANPLUM_VARIABLE_IDENTIFIER_NORMAL;
			}
			if (m_prize_type == CollectionsManager.RandomPrizeType.RareOnly)
			{
				return LEANPLUM_VARIABLE_IDENTIFIER_RARE;
			}
			return LEANPLUM_VARIABLE_IDENTIFIER_BOTH;
		}
	}

	/// <summary>
	/// Rare-only prizes scale their weight by the bonus system's rare chance, so weight 10 with
	/// chance 0.5 gives 5; other types use the raw weight.
	/// </summary>
	public override float Weight
	{
		get
		{
			if (m_prize_type == CollectionsManager.RandomPrizeType.RareOnly)
			{
				return m_weight * MonoBehaviourSingleton<BonusSystem>.Instance.GhostHuntRareChance.Value;
			}
			return m_weight;
		}
	}

	public override void generate_new_reward()
	{
		m_current_reward_item = MonoBehaviourSingleton<CollectionsManager>.Instance.get_random_prize(MachineProxy.CurrentMachineIdentifier, m_prize_type);
	}
}

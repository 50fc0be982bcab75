/*
 * Reward that adds its level's amount of spin wheel spins, skipping amounts of zero or less.
 */
using UnityEngine;

public class RewardWheelToken : RewardBase
{
	public override void give_reward(int reward_level = 0)
	{
		int amount = get_reward_amount(reward_level);

		if (amount > 0)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.SpinWheelSpins, amount);
		}
	}
}

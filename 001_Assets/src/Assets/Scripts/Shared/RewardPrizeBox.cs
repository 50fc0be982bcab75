/*
 * Runs the prize box coin effects when granted, ignoring the reward level.
 */
using UnityEngine;

public class RewardPrizeBox : RewardBase
{
    public RewardPrizeBox()
    {
    }

    public override void give_reward(int reward_level = 0)
    {
        CoinEffectPrizeBox.Instance.apply_effects();
    }
}

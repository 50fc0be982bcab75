/*
 * Applies the giant coin effect once per reward unit, all in the same frame, through the effect's
 * singleton; a count of zero or less applies none.
 */
using UnityEngine;

public class RewardEffectGiant : RewardBase
{
    public override string NameSingular
    { get { return "Giant Coin Effect"; } }

    public override string NamePlural
    { get { return "Giant Coin Effects"; } }

    public override void give_reward(int reward_level = 0)
    {
        int count = get_reward_amount(reward_level);
        for (int i = 0; i < count; ++i)
        {
            MonoBehaviourSingleton<CoinEffectGiant>.Instance.apply();
        }
    }
}

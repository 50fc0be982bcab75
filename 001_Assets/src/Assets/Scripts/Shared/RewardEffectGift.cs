/*
 * Applies the gift coin effect once per reward unit in a single loop with no delay; a count of
 * zero or less applies nothing.
 */
using UnityEngine;

public class RewardEffectGift : RewardBase
{
    public override string NameSingular
    { get { return "Gift Coin"; } }

    public override string NamePlural
    { get { return "Gift Coins"; } }

    public override void give_reward(int reward_level = 0)
    {
        int count = get_reward_amount(reward_level);
        for (int i = 0; i < count; ++i)
        {
            Singleton<CoinEffectGift>.Instance.apply();
        }
    }
}

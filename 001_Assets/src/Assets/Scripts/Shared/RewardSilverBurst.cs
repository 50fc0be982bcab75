using UnityEngine;

/// <summary>
/// Applies the silver burst effect once per reward unit. Its display name switches to chip wording
/// on the jackpot platform, and the plural reuses the singular.
/// </summary>
public class RewardSilverBurst : RewardBase
{
    public override string NameSingular
    {
        get
        {
            if (Platforms.IsJackpot) return "Chip Burst";
            else return "Silver Burst";
        }
    }

    public override string NamePlural
    { get { return NameSingular; } }

    public override void give_reward(int reward_level = 0)
    {
        int count = get_reward_amount(reward_level);
        for (int i = 0; i < count; ++i)
        {
            Singleton<CoinEffectSilverBurst>.Instance.apply();
        }
    }
}

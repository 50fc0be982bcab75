/*
 * Triggers the coin shower effect once per reward unit, either all at once or staggered in time.
 */
using UnityEngine;

public class RewardCoinShower : RewardBase
{
    [SerializeField] float m_delay_between_rewards = 0f;

    public override string NameSingular
    { get { return "Coin Shower"; } }

    public override string NamePlural
    { get { return "Coin Showers"; } }

    public override void give_reward(int reward_level = 0)
    {
        int count = get_reward_amount(reward_level);
        for (int i = 0; i < count; ++i)
        {
            // With a positive delay, shower i is scheduled at delay times i, so a delay of 0.5
            // fires showers at 0, 0.5 and 1.0 seconds.
            if (m_delay_between_rewards > 0f)
            {
                GameHelper.wait_to_call(this, () => { Singleton<CoinEffectShower>.Instance.apply(); }, m_delay_between_rewards * i);
            }
            else
            {
                Singleton<CoinEffectShower>.Instance.apply();
            }
        }
    }
}

/*
 * Reward that asks get_reward_amount how many items to give and passes that count, with a coin
 * pool, to the CoinEffectSlots apply coroutine. With m_ignore_prerequisites set, the whole
 * serialized pool is used; otherwise only coins whose feature prerequisites are met. An empty
 * usable pool gives nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardSlotsItems : RewardBase
{
    [SerializeField] protected List<Coin> m_coin_pool = new List<Coin>();
    [SerializeField] protected bool m_ignore_prerequisites = true;
    
    public override void give_reward(int reward_level = 0)
    {
        int count = get_reward_amount(reward_level);

        List<Coin> usable_coins_pool = new List<Coin>();
        
        if (m_ignore_prerequisites)
        {
            // This reuses the serialized list itself, so the fresh list created above is
            // discarded.
            usable_coins_pool = m_coin_pool;
        }
        else
        {
            foreach (Coin coin in m_coin_pool)
            {
                if (FeaturePrerequisite.are_feature_prerequisites_met(coin.gameObject))
                {
                    usable_coins_pool.Add(coin);
                }
            }
        }

        // give count amount of random items
        if (usable_coins_pool.Count > 0)
        {
            StartCoroutine(CoinEffectSlots.Instance.apply(count, usable_coins_pool));
        }
    }
}

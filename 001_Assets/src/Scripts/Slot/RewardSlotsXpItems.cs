/*
 * Gives the reward count through CoinEffectSlots as a single XP coin: the last pool entry whose
 * feature prerequisites are met, or the first entry when none are.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardSlotsXpItems : RewardBase
{
	[SerializeField] List<Coin> m_xp_coin_pool = new List<Coin>();
	
    public override void give_reward(int reward_level = 0)
    {
        int count = get_reward_amount(reward_level);
        
        Coin coin = m_xp_coin_pool[0];
        
        // Each match overwrites the choice, so later entries win; if entries 0 and 2 pass, entry 2
        // is used.
        for (int i = 0; i < m_xp_coin_pool.Count; ++i)
        {
            if (FeaturePrerequisite.are_feature_prerequisites_met(m_xp_coin_pool[i].gameObject))
            {
                coin = m_xp_coin_pool[i];
            }
        }

        StartCoroutine(CoinEffectSlots.Instance.apply(count, new List<Coin> { coin }));
    }
}

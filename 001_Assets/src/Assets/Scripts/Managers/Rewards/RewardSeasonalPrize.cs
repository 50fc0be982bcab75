/*
 * Reward that spawns the seasonal prize for the configured theme id, ignoring reward_level.
 */
using UnityEngine;

public class RewardSeasonalPrize : RewardBase
{
    [SerializeField] private string m_theme_id;


    public override void give_reward(int reward_level = 0)
    {
        MonoBehaviourSingleton<SeasonalPrizeManager>.Instance.spawn_seasonal_prize(m_theme_id);
    }
}

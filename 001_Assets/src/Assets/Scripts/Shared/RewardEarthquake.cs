/*
 * Reward whose give_reward has an empty body, so granting it changes nothing.
 */
using UnityEngine;

public class RewardEarthquake : RewardBase
{
    public RewardEarthquake ()
    {
    }

    public override void give_reward(int reward_level = 0)
    {
    }
}

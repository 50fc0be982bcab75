/*
 * Extends full moon mode by the AB-configured duration times the reward amount; for example, a
 * duration of 30 and an amount of 2 add 60.
 */
using UnityEngine;

public class RewardFullMoonEffect : RewardBase
{

    public override string NameSingular
    { get { return "Full Moon"; } }

    public override string NamePlural
    { get { return "Full Moon"; } }
	
    public override void give_reward(int reward_level = 0)
    {
        int mult = get_reward_amount(reward_level);

        MonoBehaviourSingleton<FullMoonMode>.Instance.add_full_moon_time(ABVariables.COIN_FULL_MOON_MODE_TIME.Value * mult);
    }
}

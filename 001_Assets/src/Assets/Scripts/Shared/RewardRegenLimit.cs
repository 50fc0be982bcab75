/*
 * Raises the regen limit bonus by the per-level reward amount through a level bonus manager stored
 * by init; zero or negative amounts change nothing.
 */
using UnityEngine;

public class RewardRegenLimit : RewardBase
{
    public override string NameSingular
    { get { return "Regen Limit"; } }

    public override string NamePlural
    { get { return "Regen Limit"; } }

    private static LevelBonusManager s_level_bonus_manager = null;

    public static void init(LevelBonusManager level_bonus_manager)
    {
        s_level_bonus_manager = level_bonus_manager;
    }

    public override void give_reward(int reward_level = 0)
    {
        int reward_amount = get_reward_amount(reward_level);

        if (reward_amount > 0)
        {
            s_level_bonus_manager.increment_regen_limit_bonus(reward_amount);
        }
    }
}

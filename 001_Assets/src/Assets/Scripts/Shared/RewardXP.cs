/*
 * Awards experience through a shared progression object and can add a bonus from the shared bonus
 * system; init must supply both before the first grant.
 */
using System;
using UnityEngine;

public class RewardXP : RewardBase
{
    public override string NameSingular
    { get { return "XP"; } }

    public override string NamePlural
    { get { return "XP"; } }

    private static Progression s_progression = null;
    private static BonusSystem s_bonus_system;

    [SerializeField]
    private bool m_apply_xp_cap;

    [SerializeField]
    private bool m_apply_xp_bonus;

    [SerializeField]
    private bool m_disable_xp_bonus_above_bonus_version_1;

    public static void init(Progression progression, BonusSystem bonus_system)
    {
        s_progression = progression;
        s_bonus_system = bonus_system;
    }

    public override void give_reward(int reward_level = 0)
    {
        int xp_reward_amount = get_reward_amount(reward_level);

		// The bonus applies only when it is enabled, the bonus value is positive, and either the
		// version restriction is off or the bonus system is version 1. The bonus value plus one
		// passes through the early-level cap before it is added: a base of 100 with a bonus of 4
		// adds the capped form of 5.
		if(m_apply_xp_bonus)
		{
			if(s_bonus_system.XpBonus.Value > 0)
			{
                if (!m_disable_xp_bonus_above_bonus_version_1 || s_bonus_system.Version == 1)
				{
					xp_reward_amount = xp_reward_amount + s_progression.apply_xp_cap_for_early_levels(s_bonus_system.XpBonus.Value + 1);
				}
			}
		}

        // Only positive totals reach add_xp, which also receives the cap flag.
        if (xp_reward_amount > 0)
        {
            s_progression.add_xp(xp_reward_amount, m_apply_xp_cap);
        }
    }
}

/*
 * Speeds up the current machine's plow once per grant, ignoring both the reward level and the
 * reward amount.
 */
using UnityEngine;

public class RewardPlowSpeed : RewardBase
{
    public override string NameSingular
    { get { return "Speed Up Plow"; } }

    public override string NamePlural
    { get { return "Speed Up Plow"; } }

    public override void give_reward(int reward_level = 0)
    {
        MachineProxy.CurrentMachine.speed_up_plow();
    }
}

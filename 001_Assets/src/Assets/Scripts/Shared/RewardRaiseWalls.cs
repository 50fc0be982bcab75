/*
 * Raises the current machine's walls once per grant, regardless of the reward level or amount.
 */
using UnityEngine;

public class RewardRaiseWalls : RewardBase
{
    public override string NameSingular
    { get { return "Raise Wall"; } }

    public override string NamePlural
    { get { return "Raise Wall"; } }

    public override void give_reward(int reward_level = 0)
    {
        MachineProxy.CurrentMachine.raise_walls();
    }
}

/*
 * Raises the current machine's walls once per reward unit and expects a current machine to exist;
 * a count of zero or less raises nothing.
 */
using UnityEngine;

public class RewardCoinWallEffect : RewardBase
{
    public override string NameSingular
    { get { return "Coin Walls"; } }

    public override string NamePlural
    { get { return "Coin Walls"; } }

    public override void give_reward(int reward_level = 0)
    {
        int count = get_reward_amount(reward_level);
        for (int i = 0; i < count; ++i)
        {
            MachineProxy.CurrentMachine.raise_walls();
        }
    }
}

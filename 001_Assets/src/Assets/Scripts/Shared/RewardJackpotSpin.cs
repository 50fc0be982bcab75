/*
 * Adds the reward amount as jackpot spins, then plays the camera move from the main screen to the
 * slot machine.
 */
using UnityEngine;

public class RewardJackpotSpin : RewardBase
{
    public override void give_reward(int reward_level = 0)
    {
        int spins = get_reward_amount(reward_level);
        MonoBehaviourSingleton<JackpotSlotMachine>.Instance.add_spins(spins);
        MonoBehaviourSingleton<JackpotCameraAnimation>.Instance.
            play_main_screen_to_slot_machine(false);
    }
}

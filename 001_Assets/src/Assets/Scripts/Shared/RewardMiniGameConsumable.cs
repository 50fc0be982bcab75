/*
 * Awards the reward amount of a consumable to the mini game named in the inspector, through a
 * manager stored by init; zero or negative amounts are passed on as they are.
 */
using UnityEngine;

public class RewardMiniGameConsumable : RewardBase
{
    [SerializeField] string m_target_mini_game = string.Empty;

    private static MiniGameManager s_mini_game_manager = null;

    public static void init(MiniGameManager mini_game_manager)
    {
        s_mini_game_manager = mini_game_manager;
    }

    public override void give_reward(int reward_level = 0)
    {
        int reward_amount = get_reward_amount(reward_level);

        s_mini_game_manager.award_mini_game_consumable(m_target_mini_game, reward_amount);
    }
}

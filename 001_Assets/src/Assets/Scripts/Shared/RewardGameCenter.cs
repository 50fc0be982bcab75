/*
 * Notifies a shared game center item handler when granted and ignores the reward level. init must
 * store the handler before any instance gives its reward.
 */
using UnityEngine;

public class RewardGameCenter : RewardBase
{
    public override string NameSingular
    { get { return "Game Center"; } }

    public override string NamePlural
    { get { return "Game Center"; } }

    private static GameCenterItemHandler s_game_center_item_handler = null;

    public static void init(GameCenterItemHandler game_center_item_handler)
    {
        s_game_center_item_handler = game_center_item_handler;
    }

    public override void give_reward(int reward_level = 0)
    {
        s_game_center_item_handler.game_center_object_recieved();
    }
}

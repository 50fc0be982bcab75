/*
 * Adds gift coins through a shared coin manager that init sets. It passes the per-level amount and
 * skips amounts of zero or less, so init must run before the first grant.
 */
using UnityEngine;

public class RewardGiftCoin : RewardBase
{
    public override string NameSingular
    { get { return "Gift Coin"; } }

    public override string NamePlural
    { get { return "Gift Coins"; } }

    private static CoinManager s_coin_manager = null;

    public static void init(CoinManager coin_manager)
    {
        s_coin_manager = coin_manager;
    }

    public override void give_reward(int reward_level = 0)
    {
        int reward_amount = get_reward_amount(reward_level);
        
        if (reward_amount > 0)
        {
            s_coin_manager.add_gift_coin_to_player(reward_amount);
        }
    }
}

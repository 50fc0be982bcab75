/*
 * Rewards a watched video with coins: the reward string is parsed as a count, added to the
 * player's coins and raised as an event, and a failure opens the offer wall instead. DefaultReward
 * supplies 6 when no amount is set.
 */
using System;

public class IncentiveRewardCoins : IncentiveReward
{
    public static event Action<int> on_coins_earned_event;

    private const int COINS_PER_VIDEO_AD = 6;
    
    public override IncentiveRewardType Identifier
    {
        get { return IncentiveRewardType.Coins; }
    }

    public override string DefaultReward
    {
        get { return COINS_PER_VIDEO_AD.ToString(); }
    }
    
    private static IncentiveRewardCoins s_instance = null;
    public static IncentiveRewardCoins Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new IncentiveRewardCoins();
            }
            return s_instance;
        }
    }

    public override void on_success(string reward)
    {
        int coins = 0;
        // A string that is not an integer grants nothing and raises no event; "6" adds 6 coins
        // tagged as coming from an incentive ad.
        if (int.TryParse(reward, out coins))
        {
            MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(coins, PlayerResourceChangeSource.IncentiveAd);
            
            if (on_coins_earned_event != null)
            {
                on_coins_earned_event(coins);
            }
        }
    }
    
    public override void on_failure()
    {
        // show offerwall here if there are no video ads when player clicks watch and earn
        MonoBehaviourSingleton<OfferWallManagerCoinDozer>.Instance.show_offerwall(true);
    }
}

/*
 * Queues an offer-wall request and opens it on the next Update through AdSystem's incentivized
 * flow, adding a snapshot of the player's progression. It also reports a one-time level-6
 * milestone to Tapjoy and credits coins for Tapjoy rewards, minus any amount still stored under
 * the legacy PlayerPrefs key. init must be called to hook up both listeners, and show_offerwall
 * only sets flags that Update consumes.
 */
using UnityEngine;

public class OfferWallManagerCoinDozer : MonoBehaviourSingleton<OfferWallManagerCoinDozer>
{
    #region MonoBehaviourSingleton methods
    
    void Awake ()
    {
        OfferWallManagerCoinDozer.Instance = this;
    }
    #endregion
    
    #region Initialization

    public void init ()
    {
        Progression.on_level_change_event += on_level_change_listener;

        AdSystem.OnRewardGrantedEvent += reward_granted_listener;
    }
    #endregion
    
    #region OfferWall

    private const string OLD_TAPJOY_PLAYER_PREF_KEY = "tj_coins_rec";
    private bool m_show_offerwall = false;
    private bool m_is_video_fallback = false;

    public void show_offerwall (bool is_video_fallback = false)
    {
        m_show_offerwall = true;
        m_is_video_fallback = is_video_fallback;
    }

    private void on_level_change_listener (int current_level, int previous_level)
    {
        // Returning here keeps the subscription, so on pro builds or while offline every later
        // level change is checked again.
        if (CoinDozerPlatforms.IsPro || !NetworkStateManager.isConnected)
            return;

        string action = "level_6_complete";
        if (current_level == 6)
        {
            TapjoyAdapter.action_complete(action);
            // The listener removes itself after reporting, so the milestone is sent at most once
            // per subscription.
            Progression.on_level_change_event -= on_level_change_listener;
        }
    }

    void Update ()
    {
        if (m_show_offerwall)
        {
            // The flag is cleared before the checks, so a request made in the editor or while
            // offline is dropped, not retried.
            m_show_offerwall = false;

            if (Application.isEditor)
                return;

            if (!NetworkStateManager.isConnected)
            {
                StatusMessage.show_message(MultipleLanguageDatabaseAssets.InternetConnectionRequiredLocKey, Constants.STATUS_MESSAGE_SHORT_TIME);
                return;
            }

            if (m_is_video_fallback)
            {
                AdSystem.IsBusy = false;
            }

            var dict = MonoBehaviourSingleton<CoinDozerMetricsHandler>.Instance.build_progression_snapshot();
            AdSystem.show_incentivized("OfferWall", dict);
        }
    }

    private void reward_granted_listener (ref RewardInfo info)
    {
        int reward_amount = info.m_reward_amount;
        if (info.m_provider_name == "Tapjoy")
        {
            // Example: a reward of 100 with 30 stored credits 70 and resets the key to 0; with 150
            // stored the full 100 is kept, but the key is still reset.
            int old_tapjoy_rewarded_amount = PlayerPrefs.GetInt(OLD_TAPJOY_PLAYER_PREF_KEY, 0);
            if (old_tapjoy_rewarded_amount > 0)
            {
                if (reward_amount - old_tapjoy_rewarded_amount >= 0)
                {
                    reward_amount -= old_tapjoy_rewarded_amount;
                }
                PlayerPrefs.SetInt(OLD_TAPJOY_PLAYER_PREF_KEY, 0);
            }
        }
        else
        {
            // Rewards from any other provider add no coins here.
            return;
        }

        // A reward of zero, or a negative one, adds nothing.
        if (reward_amount < 1)
        {
            return;            
        }

        MonoBehaviourSingleton<CoinManager>.Instance.add_coin_to_player(reward_amount,
                                                                        PlayerResourceChangeSource.OfferWall);
    }

    #endregion
}

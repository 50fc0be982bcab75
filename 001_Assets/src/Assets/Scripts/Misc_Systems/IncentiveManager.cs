/*
 * Connects rewarded-video results from AdSystem to the IncentiveReward components found among this
 * object's children. show_incentivized records the pending reward type and value, saves them to
 * PlayerPrefs and asks AdSystemCoinDozer to play the video. A grant calls the matching reward's
 * on_success with the stored value; a failed grant or display calls its on_failure. Both paths
 * then clear the pending values. Awake must run before init, since the reward list it gathers is
 * searched by every handler.
 */
using UnityEngine;
using System.Linq;
using System;

public class IncentiveManager : MonoBehaviourSingleton<IncentiveManager>
{
    /// <summary>
    /// Raised after a successful grant has been passed to its reward, before the pending values are
    /// cleared.
    /// </summary>
    public static event Action on_video_complete_event;
    
    private const string REWARD_TYPE_SAVE_KEY = "Incentive.Type";
    private const string REWARD_SAVE_KEY = "Incentive.Reward";
    
    /// <summary>
    /// Filled once in Awake from child components; get_reward returns the first one whose
    /// Identifier matches.
    /// </summary>
    private IncentiveReward[] m_list_rewards;
    private IncentiveRewardType m_reward_type;
    private string m_reward;
    
    /// <summary>
    /// Subscribes to the AdSystem events, then restores any pending reward saved before the last
    /// exit.
    /// </summary>
    public void init()
    {
        AdSystem.OnRewardGrantedEvent += on_video_success;
        AdSystem.OnRewardFailedToGrantEvent += on_reward_failure;
        AdSystem.OnIncentivizedFailedEvent += on_display_failure;

        load();
    }

    // No limit across the rewards: rewarded videos may always be watched again
    public DateTime GlobalVideoLimitResetDate
    {
        get { return DateTime.MinValue; }
    }

    // A rewarded video is ready to show for one of the rewards
    public bool IsCachedVideoAvailable
    {
        get { return m_list_rewards.Any(reward => AdSystem.Instance.has_cached_incentivized(get_placement(reward.Identifier))); }
    }

    // Shows a rewarded video for the reward; a video that cannot start counts as failed
    public void show_incentivized(IncentiveRewardType incentive_reward_type)
    {
        // The pending reward is set and saved first so a result, even an immediate failure,
        // resolves to this reward type.
        set_current_incentive(incentive_reward_type);

        string placement = get_placement(incentive_reward_type);
        if (!MonoBehaviourSingleton<AdSystemCoinDozer>.Instance.show_incentivized(placement))
        {
            // A refused request is handled as a display failure with an empty provider, so the
            // reward's on_failure runs and the pending values are cleared.
            on_display_failure(string.Empty, placement);
        }
    }

    // The ad profile's placement of each reward's videos
    private static string get_placement(IncentiveRewardType incentive_reward_type)
    {
        switch (incentive_reward_type)
        {
            case IncentiveRewardType.Coins:
                return "FreeCoins";
            case IncentiveRewardType.DozerDollars:
                return "FreeDozerDollars";
            default:
                return incentive_reward_type.ToString();
        }
    }

    public void set_current_incentive(IncentiveRewardType incentive_reward_type, string incentive_reward = null)
    {
        m_reward_type = incentive_reward_type;
        m_reward = incentive_reward;

        // A null or empty reward falls back to the matching component's DefaultReward, for example
        // "6" for coins.
        if (string.IsNullOrEmpty(m_reward))
        {
            IncentiveReward reward = get_reward();
            if (reward != null)
            {
                m_reward = reward.DefaultReward;
            }
        }

        save();
    }

    public void on_video_success(ref RewardInfo info)
    {
        // Grants from the provider matched by this name string return before anything else, so the
        // pending reward is left in place.
        if(info.m_provider_name == "Tapjoy")
        {
            return;
        }

        // A zero or negative amount is handled as a failed grant through a stand-alone RewardInfo
        // marked non-rewardable.
        if (info.m_reward_amount <= 0)
        {
            RewardInfo dummy = new RewardInfo(info.m_provider_name, info.m_placement_alias, info.m_placement_id, false,
                                              0, "Amount non-rewardable.", string.Empty);

            on_reward_failure(ref dummy);
            return;
        }

        IncentiveReward reward = get_reward();
        if (reward != null)
        {
            // The stored reward string, not the amount from the provider, is handed to the reward.
            reward.on_success(m_reward);
        }

        if (on_video_complete_event != null)
        {
            on_video_complete_event();
        }
        
        clear_values();
    }
    
    public void on_reward_failure(ref RewardInfo info)
    {
        IncentiveReward reward = get_reward();
        if (reward != null)
        {
            reward.on_failure();
        }

        clear_values();
    }

    public void on_display_failure(string provider, string placement)
    {
        IncentiveReward reward = get_reward();
        if (reward != null)
        {
            reward.on_failure();
        }

        clear_values();
    }

    private IncentiveReward get_reward()
    {
        foreach (IncentiveReward p in m_list_rewards)
        {
            if (p.Identifier == m_reward_type)
            {
                return p;
            }
        }

        return null;
    }

    /// <summary>
    /// Resets the pending reward to Invalid and empty and saves that, so a later grant finds no
    /// matching reward.
    /// </summary>
    private void clear_values()
    {
        m_reward_type = IncentiveRewardType.Invalid;
        m_reward = string.Empty;
        save();

    }

    private void load()
    {
        // legacy_load runs first so the enum read below sees the converted value.
        legacy_load();

        m_reward_type = PlayerPrefHelper.get_enum<IncentiveRewardType>(REWARD_TYPE_SAVE_KEY, IncentiveRewardType.Invalid);
        m_reward = PlayerPrefs.GetString(REWARD_SAVE_KEY, string.Empty);
    }

    private void save()
    {
        PlayerPrefHelper.set_enum<IncentiveRewardType>(REWARD_TYPE_SAVE_KEY, m_reward_type);
        PlayerPrefs.SetString(REWARD_SAVE_KEY, m_reward);
    }

    private void Awake()
    {
        Instance = this;
        // The reward list is taken here from children, so rewards must be child components of this
        // object at wake time.
        m_list_rewards = GetComponentsInChildren<IncentiveReward>();
    }

    private void legacy_load()
    {
        // Reads the type stored under this key as a member name string, deletes the key, and
        // writes it back through set_enum. A name that matches no member becomes
        // default(IncentiveRewardType), the member whose value is 0.
        if (PlayerPrefs.HasKey(REWARD_TYPE_SAVE_KEY))
        {
            string string_value = PlayerPrefs.GetString(REWARD_TYPE_SAVE_KEY, string.Empty);
            PlayerPrefs.DeleteKey(REWARD_TYPE_SAVE_KEY);
            PlayerPrefHelper.set_enum<IncentiveRewardType>(REWARD_TYPE_SAVE_KEY, ((IncentiveRewardType[])Enum.GetValues(typeof(IncentiveRewardType))).FirstOrDefault(x => x.ToString() == string_value));
        }
    }
}

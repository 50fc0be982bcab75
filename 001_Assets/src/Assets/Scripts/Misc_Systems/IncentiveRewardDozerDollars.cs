/*
 * Rewards a watched video with dozer dollars and keeps a per-day count of rewarded videos in
 * PlayerPrefs; a failure opens the video-not-ready dialog.
 */
using UnityEngine;
using Legacy;

public class IncentiveRewardDozerDollars : IncentiveReward
{
    private const int DOZER_DOLLARS_REWARDED_PER_VIDEO_AD = 1;

    public override IncentiveRewardType Identifier
    {
        get { return IncentiveRewardType.DozerDollars; }
    }

    public override string DefaultReward
    {
        get { return DOZER_DOLLARS_REWARDED_PER_VIDEO_AD.ToString(); }
    }
    
    private static IncentiveRewardDozerDollars s_instance = null;
    public static IncentiveRewardDozerDollars Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new IncentiveRewardDozerDollars();
            }
            return s_instance;
        }
    }

    public override void on_success(string reward)
    {
        int dozerdollars = 0;
        if (int.TryParse(reward, out dozerdollars))
        {
            // A reward string that parses as an integer adds the amount held in the AB variable
            // and updates the daily count.
            MonoBehaviourSingleton<DozerDollarManager>.Instance.add_dozer_dollars(ABVariables.DOZER_DOLLAR_VIDEO_ADS_REWARD.Value, DozerDollarEarnType.VideoAd);
            update_videos_watched_for_current_date();
        }
    }
    
    public override void on_failure()
    {
        MonoBehaviourSingleton<DialogManager>.Instance.open_from_id(Legacy.ResourceManager.ResourceId.VideoNotReady);
    }

    /// <summary>
    /// Compares the saved last display time with today's local date: on the same date the stored
    /// count goes up by one, and on another date the count starts over. Either way, the current
    /// time is then saved as the new last display time.
    /// </summary>
    private void update_videos_watched_for_current_date()
    {
        System.DateTime lastDisplayTime = TimeUtility.get_date_from_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.VideoAdLastDisplayTime), System.DateTime.MinValue);
        int videos_watched_today = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.VideoAdsWatchedToday), 0);
        
        if ((lastDisplayTime.Date == System.DateTime.Now.Date))
        {
            videos_watched_today++;
        }
        else
        {
            videos_watched_today = 0;
        }
        
        TimeUtility.save_date_with_key(GameSaveKeys.get_save_key(GameSaveKeys.Ids.VideoAdLastDisplayTime), System.DateTime.Now);
        PlayerPrefs.SetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.VideoAdsWatchedToday), videos_watched_today);
    }

    /// <summary>
    /// Returns the stored count as saved, without comparing dates.
    /// </summary>
    public static int num_videos_watched_for_current_date()
    {
        int videos_watched_today = PlayerPrefs.GetInt(GameSaveKeys.get_save_key(GameSaveKeys.Ids.VideoAdsWatchedToday), 0);
        return videos_watched_today;
    }
}

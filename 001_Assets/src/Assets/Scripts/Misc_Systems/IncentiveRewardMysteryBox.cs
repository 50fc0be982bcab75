/*
 * Mystery box reward whose success and failure only raise static events for listeners; it has no
 * default reward.
 */
using System;

public class IncentiveRewardMysteryBox : IncentiveReward
{
    public static event Action on_video_complete_event;
    public static event Action on_video_failed_event;

    public override IncentiveRewardType Identifier
    {
        get { return IncentiveRewardType.MysteryBox; }
    }

    public override string DefaultReward
    {
        get { return null; }
    }

    /// <summary>
    /// The reward string is ignored; listeners decide what the box gives.
    /// </summary>
    public override void on_success(string reward)
    {
        if (on_video_complete_event != null)
        {
            on_video_complete_event();
        }
    }

    public override void on_failure()
    {
        if (on_video_failed_event != null)
        {
            on_video_failed_event();
        }
    }
}

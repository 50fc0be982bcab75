/*
 * Base for the rewards that IncentiveManager matches by Identifier and calls with the stored
 * reward string when a rewarded video succeeds or fails.
 */
using UnityEngine;

public abstract class IncentiveReward : MonoBehaviour
{
    public abstract IncentiveRewardType Identifier { get; }
    public abstract string DefaultReward { get; }
    public string Reward { get; protected set; }
    
    public abstract void on_success(string reward);
    public abstract void on_failure();
}

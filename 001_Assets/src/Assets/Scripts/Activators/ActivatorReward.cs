using UnityEngine;

/// <summary>
/// Gives a reward to the player.
/// </summary>
public class ActivatorReward : Activator
{
    [SerializeField] RewardBase[] m_rewards;

    /// <summary>
    /// Verifies that the required fields are not null for this class to function.
    /// </summary>
    protected override void validity_checks()
    {
        for (int i = 0; i < m_rewards.Length; i++)
        {
            if (m_rewards[i] == null)
            {
                // Passing this as the log context lets the editor highlight the object when the
                // log entry is selected.
                Debug.LogError(string.Format("{0}: m_rewards[{1}] is null!", name, i), this);
            }
        }
    }

    /// <summary>
    /// Gives a reward to the player.
    /// </summary>
    protected override void activate()
    {
        // Gives every reward in array order. Entries are expected to be non-null, which the editor
        // check logs.
        foreach (var reward in m_rewards)
        {
            reward.give_reward();
        }
    }
}

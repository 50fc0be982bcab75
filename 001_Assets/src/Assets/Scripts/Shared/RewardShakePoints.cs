/*
 * Grants shake points through the shake system. The per-level amounts can be replaced in Awake by
 * platform-specific values before any grant reads them.
 */
using UnityEngine;

// class used to give away ShakePoints as rewards.
public class RewardShakePoints : RewardBase
{
    [SerializeField] ShakeSystem.ShakePointsTransactionType m_shake_points_type =
        ShakeSystem.ShakePointsTransactionType.Debug;
    [SerializeField] PlatformInt[] m_shake_points_per_level;

    public override string NameSingular
    { get { return "ShakePoint"; } }

    public override string NamePlural
    { get { return "ShakePoints"; } }

    private void Awake()
    {
        // When platform values are present, they replace the base class's per-level array entry by
        // entry, so get_reward_amount reads them; an empty array keeps the inspector values.
        if (m_shake_points_per_level.Length > 0)
            apply_platform_specific_values();
    }

    private void apply_platform_specific_values()
    {
        m_amount_per_level = new int[m_shake_points_per_level.Length];
        for (int i = 0; i < m_amount_per_level.Length; ++i)
        {
            m_amount_per_level[i] = m_shake_points_per_level[i].Value;
        }
    }

    public override void give_reward(int reward_level = 0)
    {
        int shake_points_to_give = get_reward_amount(reward_level);
        // The amount is passed on even when it is zero, together with the configured transaction
        // type and no extra context.
        MonoBehaviourSingleton<ShakeSystem>.Instance.add_shake_points(shake_points_to_give, 
            m_shake_points_type, null);
    }
}

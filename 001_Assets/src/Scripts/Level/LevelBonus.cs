/*
 * Gives the RewardBase found on the same GameObject when give_bonus is called with
 * should_give_unconditionally true, or on every call when m_respond_to_bulk_level_up is set;
 * SpriteName exposes the serialized sprite name.
 */
using UnityEngine;

public class LevelBonus : MonoBehaviour
{
    [SerializeField] private string m_sprite_name;
    [SerializeField] private bool m_respond_to_bulk_level_up;

    RewardBase m_reward;

    public string SpriteName
    {
        get
        {
            return m_sprite_name;
        }
    }

    void Awake()
    {
        m_reward = GetComponent<RewardBase>();
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void validity_checks()
    {
        if (string.IsNullOrEmpty(m_sprite_name))
        {
            Debug.LogError("m_sprite_name is null or empty", this);
        }
    }

    public void give_bonus(bool should_give_unconditionally)
    {
        if (should_give_unconditionally || m_respond_to_bulk_level_up)
        {
            m_reward.give_reward();
        }
    }
}

/*
 * On Awake, keeps this object active only when the current daily gift reward's identifier equals
 * m_reward_id; with no reward, nothing changes.
 */
using UnityEngine;

public class DailyGiftGameObjectEnable : MonoBehaviour
{
    [SerializeField] private string m_reward_id = null;

    void Awake()
    {
        if (MonoBehaviourSingleton<DailyGiftSystem>.Instance.CurrentReward == null)
        {
            return;
        }

        gameObject.SetActive(MonoBehaviourSingleton<DailyGiftSystem>.Instance.CurrentReward.Identifier == m_reward_id);
    }
}

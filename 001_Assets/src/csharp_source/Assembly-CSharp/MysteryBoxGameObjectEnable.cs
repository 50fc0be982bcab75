/*
 * Shows this object only when the current mystery box reward matches m_reward_id; with no current
 * reward it is left as is.
 */
using UnityEngine;

public class MysteryBoxGameObjectEnable : MonoBehaviour 
{
	[SerializeField] private string m_reward_id;
	
	private void Awake ()
	{
		if (MonoBehaviourSingleton<MysteryBoxManager>.Instance.CurrentReward == null)
		{
			return;
		}
		
		gameObject.SetActive(MonoBehaviourSingleton<MysteryBoxManager>.Instance.CurrentReward.Identifier == m_reward_id);
	}
}

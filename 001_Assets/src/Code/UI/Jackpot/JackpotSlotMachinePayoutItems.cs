/// <summary>
/// A payout variant that also carries item rewards, exposed through RewardObjects.
/// </summary>
public class JackpotSlotMachinePayoutItems : JackpotSlotMachinePayout
{
	[UnityEngine.SerializeField]
	private ItemCollectable[] m_reward_objects;

	public ItemCollectable[] RewardObjects
	{
		get
		{
			return m_reward_objects;
		}
	}
}

/*
 * Raises the static slot event for each GamblersBoxSlot collider the needle's trigger enters,
 * unless it is the slot last hit, so lingering on one slot reports it once.
 */
using UnityEngine;

public class GamblersBoxNeedleCollision : MonoBehaviour
{
	private GamblersBoxSlot m_last_slot_hit;
	
	public static event System.Action<GamblersBoxSlot> on_gamblers_box_slot_trigger_event;
	
	private void OnTriggerEnter(Collider other_collider)
	{
		GamblersBoxSlot component = other_collider.GetComponent<GamblersBoxSlot>();
		if (component == null)
		{
			return;
		}
		if (component != m_last_slot_hit && GamblersBoxNeedleCollision.on_gamblers_box_slot_trigger_event != null)
		{
			GamblersBoxNeedleCollision.on_gamblers_box_slot_trigger_event(component);
		}
		m_last_slot_hit = component;
	}
}

/*
 * Marks a prize as full-moon by appending a suffix to its metrics ID, and hides rare prizes while
 * their spawn effect plays. IsFullMoonPrize caches its flag, but also derives it from the metrics
 * ID, so a prize whose suffixed ID came back from a save reports true without the setter running.
 * On spawn, the registered callback turns gravity off, makes the rigidbody kinematic and disables
 * the renderer, then reverses all three once the Spawn effect finishes.
 */
using UnityEngine;
using System;

public class HauntedItemTypePrize : ItemTypePrize
{
	protected const string FULL_MOON_METRICS_ID_SUFFIX	= "FullMoon";
	
	[HideInInspector]
	public string item_id_before_transform;
	private bool m_is_full_moon_mode;
	
	public bool IsFullMoonPrize
	{
		get
		{
			if (m_is_full_moon_mode)
			{
				return true;
			}
			
			// Picks up IDs that already carry the suffix, such as one restored by load_from_index,
			// and caches the result so later reads return early.
			if (MetricsId.Contains(FULL_MOON_METRICS_ID_SUFFIX))
			{
				m_is_full_moon_mode = true;
			}
			return m_is_full_moon_mode;
		}
		set
		{
			// The early return stops the suffix being appended twice when true is assigned
			// repeatedly.
			if (value == m_is_full_moon_mode)
			{
				return;
			}
			
			if (value)
			{
				MetricsId += FULL_MOON_METRICS_ID_SUFFIX;
			}
			m_is_full_moon_mode = value;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		// The spawn system reaches this instance only through the callback registered under this
		// string key.
		DefaultCallbackRegistry.Instance.register_callback("HauntedItemTypePrize.SpawnPrizeHidden", spawn_prize_hidden);
	}
	
	void spawn_prize_hidden(int index_in, GameObject object_in)
	{
		if (IsRare == false) // only rare prizes spawn hidden
		{
			return;
		}
		
		toggle_collision_and_visbility(false); // hide the item
		
		// wait for the spawn effect to do its work
		play_effect_then_activate_method(PrizeEventEffectType.Spawn, new Action<object[]>(toggle_collision_and_visbility), new object[] { true });
	}
	
	public void toggle_collision_and_visbility(object[] parameters)
	{
		// Arrays of any other length are ignored, so the prize stays as it is.
		if (parameters.Length != 1) { return; }
		
		bool toggle_state = Convert.ToBoolean(parameters[0]);
		toggle_collision_and_visbility(toggle_state);
	}
	
	void toggle_collision_and_visbility(bool toggle_state)
	{
		Rigidbody rb = this.gameObject.GetComponent<Rigidbody>();
		
		if (rb)
		{
			rb.useGravity = toggle_state;
			// Making the rigidbody kinematic freezes the hidden prize, so it neither falls nor
			// gets pushed while invisible.
			rb.isKinematic = !toggle_state;
		}
		
		Renderer rend = gameObject.GetComponent<Renderer>();
		
		if (rend)
		{
			rend.enabled = toggle_state;
		}
	}
}

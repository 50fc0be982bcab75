/*
 * Turns touches on this object into drop positions. Between init and shutdown it listens to
 * InputManager touch results and takes the raycast hit of each touch that begins on its own game
 * object. It clamps that hit's z into the band between two drop-zone objects cached in Awake, then
 * raises on_button_down_event with the point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class CoinDropButton : MonoBehaviour
{
	[SerializeField] private GameObject m_drop_zone_front = null;
	[SerializeField] private GameObject m_drop_zone_back = null;
	
	public Action<Vector3> on_button_down_event; // Parameter is World Position of Intersecion Point

	private const float DROP_POINT_Z_ADJUST = 0.0f;

	private float m_drop_zone_front_z = 0f;
	private float m_drop_zone_back_z = 0f;

	private void Awake()
	{		
		// The zone depths are read only once, so moving the zone objects afterwards does not
		// change the clamp.
		m_drop_zone_front_z = m_drop_zone_front.transform.position.z;
		m_drop_zone_back_z = m_drop_zone_back.transform.position.z;
	}

	[Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (m_drop_zone_front == null)
		{
		    UnityEngine.Debug.LogError("m_drop_zone_front is not hooked up!", this);
		}

		if (m_drop_zone_back == null)
		{
			UnityEngine.Debug.LogError("m_drop_zone_back is not hooked up!", this);
		}
	}

    public void init()
    {
	    InputManager.OnTouchResultEvent += on_touched_event_listener;
    }

    public void shutdown()
    {
        InputManager.OnTouchResultEvent -= on_touched_event_listener;
    }

	private void on_touched_event_listener(List<TouchResult> touch_results)
	{	
		int count = touch_results.Count;
		for(var index = 0; index < count; index++)
		{
			if(touch_results[index].TouchedObject == gameObject && touch_results[index].Phase == TouchPhase.Began)
			{
				button_down(touch_results[index].RaycastIntersectionPosition);
			}
		}
	}

	private void button_down(Vector3 intersection_point_vector3)
	{		
		// For example, with the front at z 0 and the back at z 2, a hit at z 3.5 is sent as 2,
		// while x and y pass through unchanged.
		intersection_point_vector3.z = Mathf.Clamp(intersection_point_vector3.z, m_drop_zone_front_z, m_drop_zone_back_z);
		if(on_button_down_event != null)
		{
			on_button_down_event.Invoke(intersection_point_vector3);
		}
	}
}

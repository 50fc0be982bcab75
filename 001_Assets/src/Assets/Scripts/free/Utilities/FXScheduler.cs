using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class FXScheduler : MonoBehaviour
{
	[SerializeField] private float[] m_fx_initial_delays = null;	// last value will always persist thru the lifetime of this game object
	[SerializeField] private float m_fx_repeat_interval = 0.0f;		// short durration effects need to specify a repeat time or they'll only play once
	[SerializeField] private GameObject m_fx_prefab = null;

	private GameObject m_instatiated_fx_object = null;
	private Transform m_cached_transform = null;	// PERFORMANCE: cache the transform of the game object
	private Timer m_fx_delay_timer = null;
	private int m_current_delay_index = 0;


	// INITIALIZATION
	[Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (m_fx_prefab == null)
		{
#if UNITY_EDITOR
			Debug.LogWarning("FXScheduler (" + gameObject + "): No FX Prefab to instantiate!", this);
#endif
		}
		
		// NOTE: This just makes sure all delays beyond the initial are clamped to atleast the minimum interval
		for (int i = 1; i < m_fx_initial_delays.Length; i++)
		{
			if (m_fx_initial_delays[i] <= 0.0f)
				m_fx_initial_delays[i] = 0.0f;
		}

		if (m_fx_repeat_interval <= 0.0f)
			m_fx_repeat_interval = 0.0f;
	}

	private void Awake()
	{
		m_cached_transform = gameObject.transform;
		m_fx_delay_timer = new Timer(null, null);

		start_next_timer();
	}

	private void Update()
	{
		m_fx_delay_timer.update();
	}


	// IMPLEMENTATION
	private void start_next_timer()
	{
		if (m_current_delay_index < m_fx_initial_delays.Length)
		{
			m_fx_delay_timer.init_one_shot_timer(m_fx_initial_delays[m_current_delay_index], new Action(delayed_effect_creation_listener));
			m_current_delay_index++;
		}
		else
			m_fx_delay_timer.init_repeating_timer(m_fx_repeat_interval, new Action(create_effect));
	}

	private void delayed_effect_creation_listener()
	{
		create_effect();
		start_next_timer();
	}

	private void create_effect()
	{
		if (m_instatiated_fx_object != null)
			return;
		
		m_instatiated_fx_object = GameObject.Instantiate(m_fx_prefab) as GameObject;
		
		if (m_instatiated_fx_object != null)
		{
			// child the FX prefab to this GameObject and reset it's position
			m_instatiated_fx_object.transform.parent = m_cached_transform;
			m_instatiated_fx_object.transform.localPosition = MathHelper.VECTOR3_ZERO;
		}
	}
}

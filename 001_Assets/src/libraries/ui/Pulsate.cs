/*
 * Scales the object between m_min_size and m_max_size times its starting scale in a repeating
 * triangle wave.
 */
using System.Diagnostics;
using UnityEngine;

public class Pulsate : MonoBehaviour
{
	[SerializeField] private float m_pulse_interval = 1.75f;
	[SerializeField] private float m_min_size = 1f;
	[SerializeField] private float m_max_size = 1.5f;

	private Transform m_cached_transform;

	private Vector3 m_original_scale = MathHelper.VECTOR3_ONE;

	private void Awake()
	{
		m_cached_transform = transform;
		m_original_scale = m_cached_transform.localScale;
	}

	[Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if (m_pulse_interval <= 0)
			UnityEngine.Debug.LogError("m_pulse_interval is invalid!", this);
	}

	private void Update()
	{
		// Phase p = (time mod interval) / interval, and progress = |(p - 0.5) * 2|, so p 0 gives 1
		// (max size), p 0.5 gives 0 (min size), and p 0.75 gives 0.5.
		float scale_progress = Mathf.Abs(((Time.time % m_pulse_interval) / m_pulse_interval - 0.5f) * 2.0f);
		float current_scale = Mathf.Lerp(m_min_size, m_max_size, scale_progress);

		m_cached_transform.localScale = m_original_scale * current_scale;
	}
}

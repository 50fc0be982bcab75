/*
 * Slides the texture offset of a shine material across its renderer for a short window once per
 * interval while the component is enabled. OnEnable starts the loop, OnDisable stops it and
 * restores the initial offset, and OnDestroy destroys the material instance taken in Awake.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Renderer))]
public class LockedShine : MonoBehaviour
{
	[SerializeField] private float m_shine_interval = 5.0f;
	[SerializeField] private float m_shine_speed = 1.0f;
	[SerializeField] private float m_shine_duration = 1.0f;
	[SerializeField] private Material m_shine_material = null;
	[SerializeField] private Vector2 m_initial_offset = MathHelper.VECTOR2_ZERO;

	private float m_shine_timer = 0;
	private Renderer m_renderer = null;
	private Material m_renderer_material = null;

	private void Awake()
	{
		m_renderer = GetComponent<Renderer>();
		// Reading material after assigning it gives this renderer its own material instance.
		// Offset changes therefore stay on this object, and free_material destroys that instance.
		m_renderer.material = m_shine_material;
		m_renderer_material = m_renderer.material;
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	private void validity_checks()
	{
		if( m_shine_material == null )
		{
			UnityUtil.create_asset_not_hooked_up_message_within_parent(this, "m_shine_material");
		}
	}

	private void OnEnable()
	{
		StartCoroutine( shine_coroutine() );
	}

	private void OnDisable()
	{
		StopAllCoroutines();
		m_renderer_material.mainTextureOffset = m_initial_offset;
	}

	private void OnDestroy()
	{
		free_material();
	}
	
	private void free_material()
	{
		m_renderer = null;
		if (m_renderer_material != null)
		{
			Destroy(m_renderer_material);
			m_renderer_material = null;
		}
	}

	/// <summary>
	/// Flash a white shine over the object every x seconds
	/// </summary>
	/// <returns>The coroutine.</returns>
	private IEnumerator shine_coroutine()
	{
		Vector2 new_offset = m_initial_offset;
		
		do
		{		
			// The timer is a field, so after a disable and re-enable the cycle resumes where it
			// stopped instead of at zero.
			m_shine_timer += Time.deltaTime;
			
			if(m_shine_timer >= m_shine_interval)
			{
				m_shine_timer = 0;
				new_offset = m_initial_offset;
			}
			
			if(m_shine_timer < m_shine_duration)
			{
				if (m_renderer != null && m_renderer.enabled && m_renderer_material != null)
				{
					// With the defaults (speed 1, duration 1, interval 5), at 0.5s the x offset is
					// the initial value minus 0.5. From 1s until 5s it is held at the initial
					// value.
					new_offset.x = m_initial_offset.x - (m_shine_timer * m_shine_speed);
					m_renderer_material.mainTextureOffset = new_offset;
				}
			}
			else if (new_offset != m_initial_offset)
			{
				new_offset = m_initial_offset;
				m_renderer_material.mainTextureOffset = new_offset;
			}
			yield return new WaitForEndOfFrame();
		} while(true);
	}
}

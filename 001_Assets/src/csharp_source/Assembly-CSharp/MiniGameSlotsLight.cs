/*
 * Switches a light's renderer and optional child glow sprite on and off by reference count, so
 * several sources can hold it on at once. Trigger colliders tagged LightTrigger add and remove
 * anonymous references, while callers passing a positive source id are tracked so each id counts
 * at most once.
 */
using static Utility;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameSlotsLight : MonoBehaviour
{
	private const string LIGHT_TRIGGER_TAG = "LightTrigger";

	private UISprite m_glow_sprite;
	private Renderer m_cached_renderer;

	/// <summary>
	/// Number of active enable requests; the light shows while this is above zero.
	/// </summary>
	private int m_light_enabled_counter;
	private List<Pair<int, bool>> m_trigger_ids = new List<Pair<int, bool>>(2);

	private Renderer CachedRenderer
	{
		get
		{
			if (m_cached_renderer == null)
			{
				m_cached_renderer = GetComponent<Renderer>();
			}

			return m_cached_renderer;
		}
	}

	public void Awake()
	{
		CachedRenderer.enabled = false;

		m_glow_sprite = gameObject.GetComponentInChildren<UISprite>();
		if (m_glow_sprite != null)
		{
			m_glow_sprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// For a positive unique_source, repeating the same state returns early and a first-time
	/// disable is ignored. Example: id 5 on, id 5 on again, then trigger enter gives a count of 2;
	/// id 5 off brings it to 1 and the light stays on.
	/// </summary>
	public void set_light_enabled(bool is_enabled, int unique_source = 0)
	{
		if (unique_source > 0)
		{
			bool id_found = false;
			for(int i = 0; i < m_trigger_ids.Count; i++)
			{
				if (m_trigger_ids[i].First == unique_source)
				{
					if (m_trigger_ids[i].Second != is_enabled)
					{
						m_trigger_ids[i].Second = is_enabled;
					}
					else
					{
						return;
					}

					id_found = true;
					break;
				}
			}

			if (!id_found)
			{
				if (!is_enabled)
				{
					return;
				}

				m_trigger_ids.Add(new Pair<int, bool>(unique_source, is_enabled));
			}
		}

		m_light_enabled_counter = m_light_enabled_counter + (is_enabled == true ? 1 : -1);

		CachedRenderer.enabled = (m_light_enabled_counter > 0);

		if (m_glow_sprite != null)
		{
			m_glow_sprite.gameObject.SetActive(m_light_enabled_counter > 0);
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(LIGHT_TRIGGER_TAG))
		{
			set_light_enabled(true);
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(LIGHT_TRIGGER_TAG))
		{
			set_light_enabled(false);
		}
	}
}

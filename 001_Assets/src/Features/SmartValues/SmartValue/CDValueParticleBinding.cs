/*
 * Plays the particle systems on this GameObject when the inherited bool state is true, and stops
 * them when it is false.
 */
using UnityEngine;

// a toggle binding to play/pause particles on the gameObject
public class CDValueParticleBinding : CDValueBoolBinding
{
	private ParticleSystem[] m_particle_systems;

	public override void Awake()
	{
		base.Awake();
		// Only ParticleSystem components on this same GameObject are collected, not those on its
		// children.
		m_particle_systems = GetComponents<ParticleSystem>();
	}

	protected override void trigger_binding(GameObject game_object, bool new_value)
	{
		if (m_particle_systems == null)
		{
			Debug.LogWarning("m_particle_systems is null", this);
			return;
		}
		
		for(int i = 0; i < m_particle_systems.Length; ++i)
		{
			if (new_value)
			{
				m_particle_systems[i].Play();
			}
			else
			{
				m_particle_systems[i].Stop();
			}
		}
	}
}

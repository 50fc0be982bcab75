// Engine stand-in (not Unity): ParticleSystem with no particles drawn; it keeps its play state in game time. With
// Unity's default settings (looping, no start delay, a start lifetime of 5 s; nothing here changes them) a played
// system is playing until stopped; after Stop it is no longer playing but IsAlive stays true for the start lifetime (its
// last particles). Children are played/stopped too. As with playOnAwake (on), it starts when its object becomes active
// (e.g. an instantiated prefab); deactivating stops it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0,
		StopEmitting = 1
	}

	public sealed class ParticleSystem : Component
	{
		// module views onto their system, as Unity's
		public struct EmissionModule
		{
			internal ParticleSystem m_system;

			internal EmissionModule(ParticleSystem system)
			{
				m_system = system;
			}

			public bool enabled { get { return m_system.m_emission_enabled; } set { m_system.m_emission_enabled = value; } }
		}

		// the start lifetime of its particles (Unity's default: nothing here changes it)
		const float k_start_lifetime = 5f;

		internal bool m_emission_enabled = true;

		// play state: playing since game time m_clock_base
		private bool m_playing;
		private float m_clock_base;
		private float m_alive_until = float.NegativeInfinity;

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public bool isPlaying
		{
			get
			{
				return m_playing;
			}
		}

		public void Play()
		{
			Play(true);
		}

		// Unity's playOnAwake (always on here): the system starts when its object becomes active; deactivating stops and
		// clears it
		private void OnEnable()
		{
			play_self();
		}

		private void OnDisable()
		{
			stop_self(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in systems(withChildren))
			{
				system.play_self();
			}
		}

		public void Stop()
		{
			Stop(true, ParticleSystemStopBehavior.StopEmitting);
		}

		public void Stop(bool withChildren)
		{
			Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
		}

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem system in systems(withChildren))
			{
				system.stop_self(stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear);
			}
		}

		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem system in systems(withChildren))
			{
				if (system.m_playing || system.alive_particles())
				{
					return true;
				}
			}
			return false;
		}

		private void play_self()
		{
			if (!m_playing)
			{
				m_clock_base = Time.time;
				m_playing = true;
			}
		}

		private void stop_self(bool clear)
		{
			// particles emitted while it played live on for their lifetime
			if (m_playing && m_emission_enabled && Time.time - m_clock_base > 0f)
			{
				m_alive_until = Math.Max(m_alive_until, Time.time + k_start_lifetime);
			}
			m_playing = false;
			m_clock_base = Time.time;
			if (clear)
			{
				m_alive_until = float.NegativeInfinity;
			}
		}

		private bool alive_particles()
		{
			return Time.time < m_alive_until;
		}

		// this system, and with children every ParticleSystem below it (inactive ones too, as Unity's)
		private List<ParticleSystem> systems(bool with_children)
		{
			List<ParticleSystem> result = new List<ParticleSystem>();
			result.Add(this);
			if (with_children)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
				{
					if (!ReferenceEquals(child, this))
					{
						result.Add(child);
					}
				}
			}
			return result;
		}
	}
}

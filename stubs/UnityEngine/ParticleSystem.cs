// Engine stand-in (not Unity): ParticleSystem with no particles drawn; it keeps its settings and play state in game time.
// A played system is playing until stopped, or (not looping) for startDelay + duration + startLifetime; after Stop it is
// no longer playing but IsAlive stays true for startLifetime (its last particles). Children are played/stopped too.
// playOnAwake (default true) starts it when its object becomes active (e.g. an instantiated prefab); deactivating stops it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemCurveMode
	{
		Constant = 0,
		Curve = 1,
		TwoConstants = 3
	}

	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0,
		StopEmitting = 1
	}

	[Serializable]
	public struct MinMaxCurve
	{
		private ParticleSystemCurveMode m_mode;
		private float m_constant_min;
		private float m_constant_max;
		private float m_curve_multiplier;
		private AnimationCurve m_curve_min;
		private AnimationCurve m_curve_max;

		public MinMaxCurve(float constant)
		{
			m_mode = ParticleSystemCurveMode.Constant;
			m_constant_min = constant;
			m_constant_max = constant;
			m_curve_multiplier = 1f;
			m_curve_min = null;
			m_curve_max = null;
		}

		public float Evaluate(float time, float lerpFactor)
		{
			switch (m_mode)
			{
				case ParticleSystemCurveMode.Constant:
					return m_constant_max;
				case ParticleSystemCurveMode.TwoConstants:
					return Mathf.Lerp(m_constant_min, m_constant_max, lerpFactor);
				case ParticleSystemCurveMode.Curve:
					return m_curve_max != null ? m_curve_max.Evaluate(time) * m_curve_multiplier : 0f;
				default:
					float low = m_curve_min != null ? m_curve_min.Evaluate(time) : 0f;
					float high = m_curve_max != null ? m_curve_max.Evaluate(time) : 0f;
					return Mathf.Lerp(low, high, lerpFactor) * m_curve_multiplier;
			}
		}

		// the longest value (for lifetimes and delays)
		internal float max_value
		{
			get
			{
				if (m_mode == ParticleSystemCurveMode.Constant || m_mode == ParticleSystemCurveMode.TwoConstants)
				{
					return Math.Max(m_constant_min, m_constant_max);
				}
				return Math.Max(Evaluate(0f, 1f), Evaluate(1f, 1f));
			}
		}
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

		internal bool m_emission_enabled = true;
		internal float m_duration = 5f;
		internal bool m_loop = true;
		internal bool m_play_on_awake = true;
		internal MinMaxCurve m_start_delay = new MinMaxCurve(0f);
		internal MinMaxCurve m_start_lifetime = new MinMaxCurve(5f);
		internal float m_simulation_speed = 1f;
		internal bool m_use_unscaled_time;

		// play state: m_elapsed_base seconds of system time at clock m_clock_base (running while playing and not paused)
		private bool m_playing;
		private bool m_paused;
		private float m_elapsed_base;
		private float m_clock_base;
		private float m_alive_until = float.NegativeInfinity;

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public bool isPlaying
		{
			get
			{
				update();
				return m_playing && !m_paused;
			}
		}

		public void Play()
		{
			Play(true);
		}

		// Unity's playOnAwake: the system starts when its object becomes active; deactivating stops and clears it
		private void OnEnable()
		{
			if (m_play_on_awake)
			{
				play_self();
			}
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
				system.update();
				if ((system.m_playing && !system.m_paused) || system.m_paused || system.alive_particles())
				{
					return true;
				}
			}
			return false;
		}

		private void play_self()
		{
			update();
			if (m_paused)
			{
				m_paused = false;
				m_clock_base = now();
				return;
			}
			if (!m_playing)
			{
				m_elapsed_base = 0f;
				m_clock_base = now();
				m_playing = true;
			}
		}

		private void stop_self(bool clear)
		{
			update();
			if (m_playing && m_emission_enabled)
			{
				float emitted_for = Math.Min(elapsed(), emit_end()) - m_start_delay.max_value;
				if (emitted_for > 0f)
				{
					m_alive_until = Math.Max(m_alive_until, now() + m_start_lifetime.max_value);
				}
			}
			m_playing = false;
			m_paused = false;
			m_elapsed_base = 0f;
			m_clock_base = now();
			if (clear)
			{
				m_alive_until = float.NegativeInfinity;
			}
		}

		// a system that is not looping finishes after its delay, duration and the last particles' lifetime
		private void update()
		{
			if (!m_playing || m_paused || m_loop)
			{
				return;
			}
			float end = emit_end() + m_start_lifetime.max_value;
			if (elapsed() >= end)
			{
				m_playing = false;
				m_elapsed_base = 0f;
				m_clock_base = now();
			}
		}

		private float emit_end()
		{
			return m_loop ? float.PositiveInfinity : m_start_delay.max_value + m_duration;
		}

		private bool alive_particles()
		{
			return now() < m_alive_until;
		}

		private float elapsed()
		{
			if (!m_playing || m_paused)
			{
				return m_elapsed_base;
			}
			return m_elapsed_base + (now() - m_clock_base) * m_simulation_speed;
		}

		private float now()
		{
			return m_use_unscaled_time ? Time.unscaledTime : Time.time;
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

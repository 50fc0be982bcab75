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
		TwoCurves = 2,
		TwoConstants = 3
	}

	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0,
		StopEmitting = 1
	}

	public enum ParticleSystemSimulationSpace
	{
		Local = 0,
		World = 1,
		Custom = 2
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

		public MinMaxCurve(float min, float max)
		{
			m_mode = ParticleSystemCurveMode.TwoConstants;
			m_constant_min = min;
			m_constant_max = max;
			m_curve_multiplier = 1f;
			m_curve_min = null;
			m_curve_max = null;
		}

		public MinMaxCurve(float multiplier, AnimationCurve curve)
		{
			m_mode = ParticleSystemCurveMode.Curve;
			m_constant_min = 0f;
			m_constant_max = 0f;
			m_curve_multiplier = multiplier;
			m_curve_min = null;
			m_curve_max = curve;
		}

		public ParticleSystemCurveMode mode { get { return m_mode; } set { m_mode = value; } }
		public float constant { get { return m_constant_max; } set { m_constant_max = value; } }
		public float constantMin { get { return m_constant_min; } set { m_constant_min = value; } }
		public float constantMax { get { return m_constant_max; } set { m_constant_max = value; } }
		public float curveMultiplier { get { return m_curve_multiplier; } set { m_curve_multiplier = value; } }
		public AnimationCurve curve { get { return m_curve_max; } set { m_curve_max = value; } }
		public AnimationCurve curveMin { get { return m_curve_min; } set { m_curve_min = value; } }
		public AnimationCurve curveMax { get { return m_curve_max; } set { m_curve_max = value; } }

		public float Evaluate(float time)
		{
			return Evaluate(time, 1f);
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

		public static implicit operator MinMaxCurve(float constant)
		{
			return new MinMaxCurve(constant);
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
			public MinMaxCurve rateOverTime { get { return m_system.m_rate_over_time; } set { m_system.m_rate_over_time = value; } }
			public float rateOverTimeMultiplier { get { return m_system.m_rate_over_time.constant; } set { m_system.m_rate_over_time.constant = value; } }
			public MinMaxCurve rate { get { return m_system.m_rate_over_time; } set { m_system.m_rate_over_time = value; } }
			public MinMaxCurve rateOverDistance { get { return m_system.m_rate_over_distance; } set { m_system.m_rate_over_distance = value; } }
		}

		public struct MainModule
		{
			internal ParticleSystem m_system;

			internal MainModule(ParticleSystem system)
			{
				m_system = system;
			}

			public float duration { get { return m_system.m_duration; } set { m_system.m_duration = value; } }
			public bool loop { get { return m_system.m_loop; } set { m_system.m_loop = value; } }
			public bool playOnAwake { get { return m_system.m_play_on_awake; } set { m_system.m_play_on_awake = value; } }
			public MinMaxCurve startDelay { get { return m_system.m_start_delay; } set { m_system.m_start_delay = value; } }
			public MinMaxCurve startLifetime { get { return m_system.m_start_lifetime; } set { m_system.m_start_lifetime = value; } }
			public MinMaxCurve startSpeed { get { return m_system.m_start_speed; } set { m_system.m_start_speed = value; } }
			public MinMaxCurve startSize { get { return m_system.m_start_size; } set { m_system.m_start_size = value; } }
			public Color startColor { get { return m_system.m_start_color; } set { m_system.m_start_color = value; } }
			public float simulationSpeed { get { return m_system.m_simulation_speed; } set { m_system.m_simulation_speed = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return m_system.m_simulation_space; } set { m_system.m_simulation_space = value; } }
			public int maxParticles { get { return m_system.m_max_particles; } set { m_system.m_max_particles = value; } }
			public bool useUnscaledTime { get { return m_system.m_use_unscaled_time; } set { m_system.m_use_unscaled_time = value; } }
		}

		internal bool m_emission_enabled = true;
		internal MinMaxCurve m_rate_over_time = new MinMaxCurve(10f);
		internal MinMaxCurve m_rate_over_distance = new MinMaxCurve(0f);
		internal float m_duration = 5f;
		internal bool m_loop = true;
		internal bool m_play_on_awake = true;
		internal MinMaxCurve m_start_delay = new MinMaxCurve(0f);
		internal MinMaxCurve m_start_lifetime = new MinMaxCurve(5f);
		internal MinMaxCurve m_start_speed = new MinMaxCurve(5f);
		internal MinMaxCurve m_start_size = new MinMaxCurve(1f);
		internal Color m_start_color = Color.white;
		internal float m_simulation_speed = 1f;
		internal ParticleSystemSimulationSpace m_simulation_space = ParticleSystemSimulationSpace.Local;
		internal int m_max_particles = 1000;
		internal bool m_use_unscaled_time;

		// play state: m_elapsed_base seconds of system time at clock m_clock_base (running while playing and not paused)
		private bool m_playing;
		private bool m_paused;
		private float m_elapsed_base;
		private float m_clock_base;
		private float m_alive_until = float.NegativeInfinity;
		private int m_emitted;

		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }

		public float duration { get { return m_duration; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public bool playOnAwake { get { return m_play_on_awake; } set { m_play_on_awake = value; } }
		public float startDelay { get { return m_start_delay.constant; } set { m_start_delay = value; } }
		public float startLifetime { get { return m_start_lifetime.constant; } set { m_start_lifetime = value; } }
		public float startSpeed { get { return m_start_speed.constant; } set { m_start_speed = value; } }
		public float startSize { get { return m_start_size.constant; } set { m_start_size = value; } }
		public Color startColor { get { return m_start_color; } set { m_start_color = value; } }
		public float playbackSpeed { get { return m_simulation_speed; } set { m_simulation_speed = value; } }
		public int maxParticles { get { return m_max_particles; } set { m_max_particles = value; } }
		public bool enableEmission { get { return m_emission_enabled; } set { m_emission_enabled = value; } }
		public float emissionRate { get { return m_rate_over_time.constant; } set { m_rate_over_time = value; } }

		public bool isPlaying
		{
			get
			{
				update();
				return m_playing && !m_paused;
			}
		}

		public bool isPaused { get { return m_paused; } }
		public bool isStopped { get { update(); return !m_playing && !m_paused && !alive_particles(); } }
		public bool isEmitting { get { update(); return m_playing && !m_paused && m_emission_enabled && elapsed() < emit_end(); } }

		// particles "alive": while emitting, and for their lifetime after
		public int particleCount { get { return IsAlive(false) && m_emission_enabled ? Math.Max(1, m_emitted) : 0; } }

		// seconds since the system started (wraps by duration when looping)
		public float time
		{
			get
			{
				float t = elapsed() - m_start_delay.max_value;
				if (t < 0f)
				{
					return 0f;
				}
				if (m_loop && m_duration > 0f)
				{
					return Mathf.Repeat(t, m_duration);
				}
				return Math.Min(t, m_duration);
			}
			set
			{
				m_elapsed_base = value + m_start_delay.max_value;
				m_clock_base = now();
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

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem system in systems(withChildren))
			{
				system.pause_self();
			}
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem system in systems(withChildren))
			{
				system.m_alive_until = float.NegativeInfinity;
				system.m_emitted = 0;
			}
		}

		public bool IsAlive()
		{
			return IsAlive(true);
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

		public void Simulate(float t)
		{
			Simulate(t, true, true);
		}

		public void Simulate(float t, bool withChildren)
		{
			Simulate(t, withChildren, true);
		}

		// advances the system by t seconds and leaves it paused, as Unity's
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem system in systems(withChildren))
			{
				if (restart)
				{
					system.m_elapsed_base = 0f;
				}
				else
				{
					system.m_elapsed_base = system.elapsed();
				}
				system.m_elapsed_base += t;
				system.m_clock_base = now();
				system.m_playing = true;
				system.m_paused = true;
			}
		}

		public void Emit(int count)
		{
			m_emitted += Math.Max(0, count);
			m_alive_until = Math.Max(m_alive_until, now() + m_start_lifetime.max_value);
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
				m_emitted = 0;
			}
		}

		private void pause_self()
		{
			if (!m_playing || m_paused)
			{
				return;
			}
			m_elapsed_base = elapsed();
			m_clock_base = now();
			m_paused = true;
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

// Engine stand-in (not Unity): the legacy ParticleEmitter; keeps its settings, draws nothing.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		private bool m_emit = true;
		private float m_min_size = 0.1f;
		private float m_max_size = 0.1f;
		private float m_min_energy = 3f;
		private float m_max_energy = 3f;
		private float m_min_emission = 50f;
		private float m_max_emission = 50f;
		private float m_emitter_velocity_scale = 0.05f;
		private Vector3 m_world_velocity;
		private Vector3 m_local_velocity;
		private Vector3 m_rnd_velocity;
		private bool m_use_world_space;
		private bool m_rnd_rotation;
		private float m_angular_velocity;
		private float m_rnd_angular_velocity;
		private bool m_enabled = true;
		private int m_emitted;

		public bool emit { get { return m_emit; } set { m_emit = value; } }
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public float minSize { get { return m_min_size; } set { m_min_size = value; } }
		public float maxSize { get { return m_max_size; } set { m_max_size = value; } }
		public float minEnergy { get { return m_min_energy; } set { m_min_energy = value; } }
		public float maxEnergy { get { return m_max_energy; } set { m_max_energy = value; } }
		public float minEmission { get { return m_min_emission; } set { m_min_emission = value; } }
		public float maxEmission { get { return m_max_emission; } set { m_max_emission = value; } }
		public float emitterVelocityScale { get { return m_emitter_velocity_scale; } set { m_emitter_velocity_scale = value; } }
		public Vector3 worldVelocity { get { return m_world_velocity; } set { m_world_velocity = value; } }
		public Vector3 localVelocity { get { return m_local_velocity; } set { m_local_velocity = value; } }
		public Vector3 rndVelocity { get { return m_rnd_velocity; } set { m_rnd_velocity = value; } }
		public bool useWorldSpace { get { return m_use_world_space; } set { m_use_world_space = value; } }
		public bool rndRotation { get { return m_rnd_rotation; } set { m_rnd_rotation = value; } }
		public float angularVelocity { get { return m_angular_velocity; } set { m_angular_velocity = value; } }
		public float rndAngularVelocity { get { return m_rnd_angular_velocity; } set { m_rnd_angular_velocity = value; } }

		// no particles live here; Emit counts what was asked for
		public int particleCount { get { return m_emitted; } }

		public void ClearParticles()
		{
			m_emitted = 0;
		}

		public void Emit()
		{
			m_emitted += (int)((m_min_emission + m_max_emission) * 0.5f);
		}

		public void Emit(int count)
		{
			m_emitted += count;
		}

		public void Simulate(float deltaTime)
		{
		}
	}
}

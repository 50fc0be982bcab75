// Engine stand-in (not Unity): the legacy ParticleEmitter; keeps its settings, draws nothing.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		private bool m_emit = true;
		private float m_min_emission = 50f;
		private float m_max_emission = 50f;
		private bool m_use_world_space;

		public bool emit { get { return m_emit; } set { m_emit = value; } }
		public float minEmission { get { return m_min_emission; } set { m_min_emission = value; } }
		public float maxEmission { get { return m_max_emission; } set { m_max_emission = value; } }
		public bool useWorldSpace { get { return m_use_world_space; } set { m_use_world_space = value; } }
	}
}

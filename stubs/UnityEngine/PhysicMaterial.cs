// Engine stand-in (not Unity): PhysicMaterial (friction and bounce values kept; no solver uses them) and PhysicMaterialCombine.
namespace UnityEngine
{
	public enum PhysicMaterialCombine
	{
		/// <summary>
		/// Average is the only combine mode here; Unity's enum also has Multiply, Minimum and
		/// Maximum.
		/// </summary>
		Average = 0,
	}

	public class PhysicMaterial : Object
	{
		private float m_bounciness;
		private float m_dynamic_friction = 0.6f;
		private float m_static_friction = 0.6f;
		private PhysicMaterialCombine m_friction_combine = PhysicMaterialCombine.Average;
		private PhysicMaterialCombine m_bounce_combine = PhysicMaterialCombine.Average;

		public PhysicMaterial()
		{
		}

		public PhysicMaterial(string name)
		{
			this.name = name;
		}

		// a copy of another material's values
		internal PhysicMaterial(PhysicMaterial source)
		{
			name = source.name;
			m_bounciness = source.m_bounciness;
			m_dynamic_friction = source.m_dynamic_friction;
			m_static_friction = source.m_static_friction;
			m_friction_combine = source.m_friction_combine;
			m_bounce_combine = source.m_bounce_combine;
		}

		public float bounciness { get { return m_bounciness; } set { m_bounciness = value; } }
		public float dynamicFriction { get { return m_dynamic_friction; } set { m_dynamic_friction = value; } }
		public float staticFriction { get { return m_static_friction; } set { m_static_friction = value; } }
		public PhysicMaterialCombine frictionCombine { get { return m_friction_combine; } set { m_friction_combine = value; } }
		public PhysicMaterialCombine bounceCombine { get { return m_bounce_combine; } set { m_bounce_combine = value; } }
	}
}

// Engine stand-in (not Unity): RaycastHit, the result of a Physics or Collider ray test.
namespace UnityEngine
{
	public struct RaycastHit
	{
		private Vector3 m_Point;
		private float m_Distance;
		private Collider m_Collider;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			m_Collider = collider;
			m_Point = point;
			m_Distance = distance;
		}

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
	}
}

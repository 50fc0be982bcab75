// Engine stand-in (not Unity): RaycastHit, the result of a Physics or Collider ray test.
namespace UnityEngine
{
	public struct RaycastHit
	{
		private Vector3 m_Point;
		private Vector3 m_Normal;
		private float m_Distance;
		private Collider m_Collider;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Collider = collider;
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
		}

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Vector3 barycentricCoordinate { get { return Vector3.zero; } set { } }
		public int triangleIndex { get { return -1; } }
		public Vector2 textureCoord { get { return Vector2.zero; } }

		public Transform transform
		{
			get
			{
				Rigidbody body = rigidbody;
				if (body != null)
				{
					return body.transform;
				}
				if (m_Collider != null)
				{
					return m_Collider.transform;
				}
				return null;
			}
		}

		public Rigidbody rigidbody
		{
			get
			{
				return m_Collider != null ? m_Collider.attachedRigidbody : null;
			}
		}
	}
}

// Engine stand-in (not Unity): Collision and ContactPoint, the argument of OnCollisionEnter/Stay/Exit.
// There is no solver: the host makes one with Collision.create(...) when it decides two objects collide.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct ContactPoint
	{
		private Vector3 m_point;
		private Vector3 m_normal;
		private Collider m_this_collider;
		private Collider m_other_collider;
		private float m_separation;

		internal ContactPoint(Vector3 point, Vector3 normal, Collider this_collider, Collider other_collider, float separation)
		{
			m_point = point;
			m_normal = normal;
			m_this_collider = this_collider;
			m_other_collider = other_collider;
			m_separation = separation;
		}

		public Vector3 point { get { return m_point; } }
		public Vector3 normal { get { return m_normal; } }
		public Collider thisCollider { get { return m_this_collider; } }
		public Collider otherCollider { get { return m_other_collider; } }
		public float separation { get { return m_separation; } }
	}

	public class Collision : IEnumerable
	{
		private Collider m_collider;
		private Vector3 m_relative_velocity;
		private Vector3 m_impulse;
		private ContactPoint[] m_contacts = new ContactPoint[0];

		public Collision()
		{
		}

		// the collision as seen by the receiver of the message: `other` is the collider it hit
		public static Collision create(Collider other, Vector3 relative_velocity, Vector3 contact_point, Vector3 contact_normal, Collider own = null)
		{
			Collision result = new Collision();
			result.m_collider = other;
			result.m_relative_velocity = relative_velocity;
			Rigidbody body = other != null ? other.attachedRigidbody : null;
			result.m_impulse = body != null ? relative_velocity * body.mass : relative_velocity;
			result.m_contacts = new ContactPoint[] { new ContactPoint(contact_point, contact_normal, own, other, 0f) };
			return result;
		}

		public Collider collider { get { return m_collider; } }
		public GameObject gameObject { get { return m_collider != null ? m_collider.gameObject : null; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : (m_collider != null ? m_collider.transform : null); } }
		public Rigidbody rigidbody { get { return m_collider != null ? m_collider.attachedRigidbody : null; } }
		public Vector3 relativeVelocity { get { return m_relative_velocity; } }
		public Vector3 impulse { get { return m_impulse; } }
		public ContactPoint[] contacts { get { return m_contacts; } }

		public IEnumerator GetEnumerator()
		{
			return m_contacts.GetEnumerator();
		}
	}
}

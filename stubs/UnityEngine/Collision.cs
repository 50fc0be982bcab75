// Engine stand-in (not Unity): Collision and ContactPoint, the argument of OnCollisionEnter/Stay/Exit.
// There is no solver: the host makes one with Collision.create(...) when it decides two objects collide.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct ContactPoint
	{
	}

	public class Collision : IEnumerable
	{
		private ContactPoint[] m_contacts = new ContactPoint[0];

		public Collision()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return m_contacts.GetEnumerator();
		}
	}
}

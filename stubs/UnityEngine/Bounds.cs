// Engine stand-in (not Unity): Bounds, an axis-aligned box (center and extents) with Unity's members and a ray test
// (for Physics.Raycast).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Bounds : IEquatable<Bounds>
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		/// <summary>
		/// Only the point overload exists here; Unity also encapsulates another Bounds and offers
		/// Expand and Intersects, which this stub lacks.
		/// </summary>
		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		public bool Contains(Vector3 point)
		{
			Vector3 a_min = min, a_max = max;
			return point.x >= a_min.x && point.x <= a_max.x && point.y >= a_min.y && point.y <= a_max.y && point.z >= a_min.z && point.z <= a_max.z;
		}

		public float SqrDistance(Vector3 point)
		{
			return (ClosestPoint(point) - point).sqrMagnitude;
		}

		public Vector3 ClosestPoint(Vector3 point)
		{
			return Vector3.Min(Vector3.Max(point, min), max);
		}

		// slab test: the distance along the ray to the box entry (negative when the origin is inside)
		internal bool intersect_ray(Ray ray, out float distance)
		{
			Vector3 origin = ray.origin;
			Vector3 direction = ray.direction;
			Vector3 box_min = min;
			Vector3 box_max = max;
			float t_enter = float.NegativeInfinity;
			float t_exit = float.PositiveInfinity;
			int enter_axis = -1;
			distance = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = origin[axis];
				float d = direction[axis];
				float lo = box_min[axis];
				float hi = box_max[axis];
				if (Math.Abs(d) < 1E-12f)
				{
					if (o < lo || o > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d;
				float t2 = (hi - o) / d;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > t_enter)
				{
					t_enter = t1;
					enter_axis = axis;
				}
				if (t2 < t_exit)
				{
					t_exit = t2;
				}
				if (t_enter > t_exit)
				{
					return false;
				}
			}
			if (t_exit < 0f)
			{
				return false;
			}
			distance = enter_axis < 0 ? 0f : t_enter;
			return true;
		}

		public override bool Equals(object other)
		{
			return other is Bounds && Equals((Bounds)other);
		}

		public bool Equals(Bounds other)
		{
			return center.Equals(other.center) && extents.Equals(other.extents);
		}

		public override int GetHashCode()
		{
			return center.GetHashCode() ^ (extents.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents);
		}
	}
}

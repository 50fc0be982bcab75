// Engine stand-in (not Unity): Collider and its shapes (BoxCollider, SphereCollider, CapsuleCollider, MeshCollider).
// No solver: a collider has world bounds from its shape and transform, used by Physics.Raycast/OverlapSphere and
// Collider.Raycast. Trigger and collision messages are sent by the host, not computed here.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_enabled = true;
		private bool m_is_trigger;
		private float m_contact_offset = 0.01f;
		private PhysicMaterial m_shared_material;
		private bool m_material_is_instance;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_is_trigger; } set { m_is_trigger = value; } }
		public float contactOffset { get { return m_contact_offset; } set { m_contact_offset = value; } }

		public PhysicMaterial sharedMaterial
		{
			get
			{
				return m_shared_material;
			}
			set
			{
				m_shared_material = value;
				m_material_is_instance = false;
			}
		}

		// this collider's own copy of its material (made on first use, as Unity does)
		public PhysicMaterial material
		{
			get
			{
				if (!m_material_is_instance || m_shared_material == null)
				{
					PhysicMaterial copy = m_shared_material != null ? new PhysicMaterial(m_shared_material) : new PhysicMaterial();
					copy.name = (m_shared_material != null ? m_shared_material.name : "Default") + " (Instance)";
					m_shared_material = copy;
					m_material_is_instance = true;
				}
				return m_shared_material;
			}
			set
			{
				m_shared_material = value;
				m_material_is_instance = value != null;
			}
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				Transform current = transform;
				while (current != null)
				{
					Rigidbody body = current.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
					current = current.parent;
				}
				return null;
			}
		}

		// world-space bounds; empty (zero size at the origin) when disabled or inactive, as Unity's
		public Bounds bounds
		{
			get
			{
				if (!is_live())
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Bounds result;
				if (!try_world_bounds(out result))
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				return result;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!is_live())
			{
				return false;
			}
			return raycast_shape(ray, maxDistance, out hitInfo);
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		public Vector3 ClosestPoint(Vector3 position)
		{
			return bounds.ClosestPoint(position);
		}

		// enabled and on an active GameObject
		internal bool is_live()
		{
			return m_enabled && this != null && gameObject.activeInHierarchy;
		}

		// world bounds of the shape; false when the shape has none (a MeshCollider without mesh)
		internal virtual bool try_world_bounds(out Bounds result)
		{
			result = new Bounds(transform.position, Vector3.zero);
			return true;
		}

		// the shape's nearest entry point along the ray within max_distance; a ray starting inside misses (as PhysX)
		internal virtual bool raycast_shape(Ray ray, float max_distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds box;
			if (!try_world_bounds(out box))
			{
				return false;
			}
			float distance;
			Vector3 normal;
			if (!box.intersect_ray(ray, out distance, out normal))
			{
				return false;
			}
			if (distance < 0f || distance > max_distance)
			{
				return false;
			}
			hit = new RaycastHit(this, ray.GetPoint(distance), normal, distance);
			return true;
		}

		// whether the shape reaches within radius of a point (OverlapSphere)
		internal virtual bool overlaps_sphere(Vector3 position, float radius)
		{
			Bounds box;
			if (!try_world_bounds(out box))
			{
				return false;
			}
			return box.SqrDistance(position) <= radius * radius;
		}

		// world AABB of a local box (center, size) under this collider's transform
		internal Bounds local_box_to_world(Vector3 local_center, Vector3 local_size)
		{
			Vector3 half = local_size * 0.5f;
			Transform t = transform;
			Vector3 first = t.TransformPoint(local_center - half);
			Bounds result = new Bounds(first, Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? half.x : -half.x, (i & 2) != 0 ? half.y : -half.y, (i & 4) != 0 ? half.z : -half.z);
				result.Encapsulate(t.TransformPoint(local_center + corner));
			}
			return result;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 m_center = Vector3.zero;
		private Vector3 m_size = Vector3.one;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }

		internal override bool try_world_bounds(out Bounds result)
		{
			result = local_box_to_world(m_center, m_size);
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		private Vector3 m_center = Vector3.zero;
		private float m_radius = 0.5f;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }

		internal Vector3 world_center { get { return transform.TransformPoint(m_center); } }

		internal float world_radius
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return m_radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
			}
		}

		internal override bool try_world_bounds(out Bounds result)
		{
			float r = world_radius;
			result = new Bounds(world_center, new Vector3(r, r, r) * 2f);
			return true;
		}

		internal override bool raycast_shape(Ray ray, float max_distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c = world_center;
			float r = world_radius;
			Vector3 offset = ray.origin - c;
			float b = Vector3.Dot(offset, ray.direction);
			float cc = offset.sqrMagnitude - r * r;
			if (cc < 0f)
			{
				return false;
			}
			float discriminant = b * b - cc;
			if (discriminant < 0f)
			{
				return false;
			}
			float distance = -b - (float)Math.Sqrt(discriminant);
			if (distance < 0f || distance > max_distance)
			{
				return false;
			}
			Vector3 point = ray.GetPoint(distance);
			hit = new RaycastHit(this, point, (point - c).normalized, distance);
			return true;
		}

		internal override bool overlaps_sphere(Vector3 position, float radius)
		{
			float reach = world_radius + radius;
			return (world_center - position).sqrMagnitude <= reach * reach;
		}
	}

	public class CapsuleCollider : Collider
	{
		private Vector3 m_center = Vector3.zero;
		private float m_radius = 0.5f;
		private float m_height = 2f;
		private int m_direction = 1;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		public float height { get { return m_height; } set { m_height = value; } }

		// the axis of the capsule's length: 0 = x, 1 = y, 2 = z
		public int direction { get { return m_direction; } set { m_direction = value; } }

		internal override bool try_world_bounds(out Bounds result)
		{
			float diameter = m_radius * 2f;
			Vector3 size = new Vector3(diameter, diameter, diameter);
			if (m_direction >= 0 && m_direction < 3)
			{
				size[m_direction] = Math.Max(m_height, diameter);
			}
			result = local_box_to_world(m_center, size);
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		private Mesh m_shared_mesh;
		private bool m_convex;
		private bool m_inflate_mesh;

		public Mesh sharedMesh { get { return m_shared_mesh; } set { m_shared_mesh = value; } }
		public bool convex { get { return m_convex; } set { m_convex = value; } }
		public bool inflateMesh { get { return m_inflate_mesh; } set { m_inflate_mesh = value; } }

		internal override bool try_world_bounds(out Bounds result)
		{
			if (m_shared_mesh == null)
			{
				result = new Bounds(transform.position, Vector3.zero);
				return false;
			}
			Bounds local = m_shared_mesh.bounds;
			result = local_box_to_world(local.center, local.size);
			return true;
		}
	}
}
